/*
 * Linux DC channel state that adds nothing of its own and reuses the Linux computer handler
 * creation and state flush unchanged.
 */
using CalnoRix.ZalriVio.Client.InformationSources;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.States;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class LinuxDCSourceChannelState : LinuxComputerSourceChannelState
    {
        public LinuxDCSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine) : base(record, engine)
        {
        }
    }
}
