namespace CalnoRix.ZalriVio.Stats
{
    /// <summary>
    /// The "process" statistics of this process: CPU percent, private memory in GB, the machine's
    /// memory load percent, the available thread pool threads, and the machine's total RAM.
    /// </summary>
    public class ProcessResourceStats
    {
        public double CPU { get; set; }

        public double ProcessRAM { get; set; }

        public uint ComputerRAMPercent { get; set; }

        public int TPWorkerThreads { get; set; }

        public int TPIOThreads { get; set; }

        public ulong TotalRAM { get; set; }
    }
}
