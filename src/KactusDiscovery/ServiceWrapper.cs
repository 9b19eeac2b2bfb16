using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the WCF net.tcp session channel to the Kactus application server, under TLS: the server must show
    /// a certificate for the host name that this machine trusts.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="valueA">Host of the application server.</param>
        /// <param name="valueB">Port of the application server.</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
