namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// A connection record paired with the id of the machine it was made to, so connections can
    /// be grouped by machine.
    /// </summary>
    public class MachineConnection<TConnectionRecord, TMachineId>
    {
        public MachineConnection(TConnectionRecord connectionRecord, TMachineId machineId)
        {
            ConnectionRecord = connectionRecord;
            MachineId = machineId;
        }

        public TConnectionRecord ConnectionRecord { get; }

        public TMachineId MachineId { get; }
    }
}
