using System.Resources;

namespace CalnoRix.Core.Properties
{
    /// <summary>
    /// The library's message texts, read from Resources.resx beside this file (embedded as
    /// CalnoRix.Core.Properties.Resources).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("CalnoRix.Core.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string ErrorRPCConnection { get { return ResourceManager.GetString("ErrorRPCConnection"); } }

        internal static string ErrorRemoteRegistryAccess { get { return ResourceManager.GetString("ErrorRemoteRegistryAccess"); } }

        internal static string ErrorResolve { get { return ResourceManager.GetString("ErrorResolve"); } }

        internal static string ErrorProgramFilesResolve { get { return ResourceManager.GetString("ErrorProgramFilesResolve"); } }

        internal static string ErrorSessionBinding { get { return ResourceManager.GetString("ErrorSessionBinding"); } }
    }
}
