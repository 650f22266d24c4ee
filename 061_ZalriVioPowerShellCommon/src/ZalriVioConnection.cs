/*
 * Keeps an open remoting channel together with the binding and base address it used.
 * OpenConnection derives both from a process id and opens the root channel. OpenService then asks
 * that channel for a named service and connects to it under the base address.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ZalriVio.PowerShell.Common
{
    public class ZalriVioConnection
    {
        public const string VariableName = "ZalriVioConnection";

        public IZalriVioRemoting Channel { get; set; }
        public Binding Binding { get; set; }
        public Uri BaseAddress { get; set; }

        public static ZalriVioConnection OpenConnection(int processId)
        {
            var binding = ZalriVioRemoting.CreateZalriVioRemotingBinding();
            var baseUri = new Uri(ZalriVioRemoting.GetUri(binding, processId));
            var channel = ChannelFactory<IZalriVioRemoting>.CreateChannel(binding, new EndpointAddress(baseUri));
            ((ICommunicationObject)channel).Open();
            return new ZalriVioConnection(channel, binding, baseUri);
        }

        public ZalriVioConnection(IZalriVioRemoting channel, Binding b, Uri baseAddress)
        {
            this.Channel = channel;
            this.Binding = b;
            this.BaseAddress = baseAddress;
        }

        public T1 OpenService<T1>()
        {
            // Lookup uses the full type name of T1, so it must match the name the remote side
            // knows. If the returned service has Id 7, the channel targets BaseAddress followed by
            // /7.
            var newService = this.Channel.GetService(typeof (T1).FullName);
            if (newService == null)
            {
                throw new Exception("Service was not found.");
            }

            // The root channel is told to open the service before the client channel to it is
            // created.
            this.Channel.OpenService(newService);
            return ChannelFactory<T1>.CreateChannel(this.Binding, new EndpointAddress(string.Format("{0}/{1}", this.BaseAddress, newService.Id)));
        }
    }
}
