/*
 * Channel state for Linux computer extension connections. It creates the event handler with the
 * engine's records DB and location dispatcher, the connection record, a new Linux weight
 * calculator and the shared monitor weight service. After each state change it saves the record
 * state.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.States;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.InformationSources;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class LinuxComputerSourceChannelState : ExtensionSourceChannelState
    {
        public LinuxComputerSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine) : base(record, engine)
        {
        }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            var computerWeightCalculator = new LinuxMachineWeightCalculator();
            return new LinuxComputerSourceEventHandler(this.InformationSourceEngine.RecordsDB, this.InformationSourceEngine, this.InformationSourceEngine.LocationDispatcher, this.ExtensionConnection, computerWeightCalculator, ServiceDirector.GetService<IMonitorWeightServiceManager>());
        }

        protected override void OnStateChanged(ExtensionConnectionState state)
        {
            base.OnStateChanged(state);

            // The flush runs after the base handling and only for a paLinuxComputerRecord.
            if (this.ExtensionConnection is paLinuxComputerRecord linuxComputerRecord)
            {
                linuxComputerRecord.FlushStateToDB(this.InformationSourceEngine.RecordsDB);
            }
        }
    }
}
