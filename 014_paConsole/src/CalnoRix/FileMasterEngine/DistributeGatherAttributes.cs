namespace CalnoRix.FileMasterEngine
{
    /// <summary>
    /// The options of a distribute or gather that the dialogs fill and the files engine carries out:
    /// the source, whether it is a file, overwrite, newer-only, ignore-failure and move, the bandwidth
    /// limit, and the credentials to reach the machines with.
    /// </summary>
    public class DistributeGatherAttributes
    {
        public string Source { get; set; }

        public bool IsFile { get; set; }

        public bool Overwrite { get; set; }

        public bool OnlyNewer { get; set; }

        public bool IsIgnoreFailure { get; set; }

        public bool IsMoveOperation { get; set; }

        /// <summary>True when no source path was given, so the last folder name of each path is used.</summary>
        public bool UseLastFolderNamePath { get; set; }

        /// <summary>True when the dialog was left with no machines selected.</summary>
        public bool IsInstancesEmpty { get; set; }

        public bool IsLimited { get; set; }

        public int BandwidthLimit { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }
    }
}
