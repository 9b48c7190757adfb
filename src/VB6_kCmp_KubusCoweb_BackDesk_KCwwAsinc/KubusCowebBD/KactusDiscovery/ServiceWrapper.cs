using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        // valueA: host del servidor de aplicaciones, valueB: puerto TCP
        public ServiceWrapper(string valueA, string valueB)
        {
            string nombre = typeof(T).Name.Substring(1);
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + nombre));
            Channel = factory.CreateChannel();
        }
    }
}
