using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the WCF net.tcp session channel to the Kactus application server.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="valueA">Host of the application server.</param>
        /// <param name="valueB">Port of the application server.</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
