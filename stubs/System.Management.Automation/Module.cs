// Stands in for the module hooks of System.Management.Automation: a binary module's classes
// that run when it is imported and removed.
namespace System.Management.Automation
{
    public interface IModuleAssemblyInitializer
    {
        void OnImport();
    }

    public interface IModuleAssemblyCleanup
    {
        void OnRemove(PSModuleInfo psModuleInfo);
    }

    public sealed class PSModuleInfo
    {
        internal PSModuleInfo(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
