namespace CalnoRix.Perf.Reporting
{
    /// <summary>
    /// How PerformanceCountersFactory names the counter instance a proxy writes to.
    /// </summary>
    public enum InstanceNameOptions
    {
        /// <summary>A single-instance category: no instance name.</summary>
        None,
        /// <summary>The given name (or the process name) followed by the machine's name.</summary>
        AutoAppendMachineInstance,
        /// <summary>The given name, and also the instance shared by all clients of the category.</summary>
        AllClientsAndSelf,
        /// <summary>The process name and id, followed by the given name.</summary>
        ProcessNameAddPid
    }
}
