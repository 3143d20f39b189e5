using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF channel of contract T to the application server at
    /// net.tcp://{server}:{port}/{name of T}, over a sessionful net.tcp binding without security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The channel that the factory created; as every WCF channel it is also an IClientChannel.
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// server is the application server's host name and port its TCP port.
        /// </summary>
        public ServiceWrapper(string server, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
        }
    }
}
