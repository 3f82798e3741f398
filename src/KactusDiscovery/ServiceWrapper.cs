using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens a channel of T to the service serviceName of the application server at serverAddress (host:port).
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string serverAddress, string serviceName)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName);
            // The binding must match the server's SecurityMode.None endpoint; the channel opens on
            // its first call.
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
