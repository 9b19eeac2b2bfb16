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

        /// <param name="pStServidor">Host of the application server.</param>
        /// <param name="pStPuerto">Port of the application server.</param>
        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            // TLS here authenticates only the server, by its certificate. The client sends no
            // certificate or Windows credentials; users log in afterwards through the service.
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/"));
            // The channel is created but not opened; WCF opens it on the first call.
            Channel = factory.CreateChannel();
        }
    }
}
