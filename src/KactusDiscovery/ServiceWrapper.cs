using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens a channel of T to the application server: valueA is its host:port, valueB the service's name.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + "/" + valueB);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
