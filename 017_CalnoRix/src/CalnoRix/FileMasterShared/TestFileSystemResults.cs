using Dashboards.Shared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The outcome of testing that a machine's file system can be worked on: whether it can, the
    /// error when not, and the tested instance.
    /// </summary>
    public class TestFileSystemResults
    {
        public bool IsValid { get; set; }

        public string ErrorMessage { get; set; }

        public ProviderDescriptor Instance { get; set; }
    }
}
