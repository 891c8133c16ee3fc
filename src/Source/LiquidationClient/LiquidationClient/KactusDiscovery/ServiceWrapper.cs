using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servidor de liquidacion Kactus
    /// valueA: nombre del servidor, valueB: puerto TCP
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            EndpointAddress address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", valueA, valueB, typeof(T).Name));
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
