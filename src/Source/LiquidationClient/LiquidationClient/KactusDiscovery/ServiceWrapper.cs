using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servidor de liquidacion Kactus
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            // Transport security has to match the server's binding, or the channel fails to open.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            EndpointAddress address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", pStServidor, pStPuerto, typeof(T).Name));
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
