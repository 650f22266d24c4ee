namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A request to gather a file or folder of one machine into a folder of this one: the source
    /// path on the machine, the target path, the name that keeps copies from different machines
    /// apart, and the copy it is followed by. It travels to the machine XML-serialized in the
    /// action's property bag ("gatherRequest").
    /// </summary>
    public class GatherRequest
    {
        public string absoluteTargetPath { get; set; }

        public string relativeSourcePath { get; set; }

        public string sourceIdentifier { get; set; }

        public FileSystemCopyInfo Info { get; set; }
    }
}
