/*
 * Contract that sets up an extension information source from a channel state and handles a channel
 * disconnect inside a DB transaction.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public interface IExtensionSourceEventHandler
    {
        void SetupSource(ExtensionSourceChannelState state, AgentsManagement.ExtensionInformationSource source);
        void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction);
    }
}
