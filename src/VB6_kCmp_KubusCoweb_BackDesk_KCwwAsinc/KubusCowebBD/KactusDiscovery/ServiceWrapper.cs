/*
 * Creates a WCF channel for contract T over unsecured net.tcp to servidor:puerto, at a path made
 * of T's name minus its first letter, so IFoo gives /Foo.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            string nombre = typeof(T).Name.Substring(1);
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + nombre));
            Channel = factory.CreateChannel();
        }
    }
}
