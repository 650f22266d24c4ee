namespace HyperVCollector
{
    /// <summary>
    /// Values of Msvm_ComputerSystem.EnabledState, a VM's power state.
    /// </summary>
    public enum VMState : ushort
    {
        Unknown = 0,
        Other = 1,
        Running = 2,
        Off = 3,
        ShuttingDown = 4,
        NotApplicable = 5,
        Saved = 6,
        InTest = 7,
        Deferred = 8,
        Paused = 9,
        Starting = 10,
        Snapshotting = 32771,
        Saving = 32773,
        Stopping = 32774,
        Pausing = 32776,
        Resuming = 32777
    }
}
