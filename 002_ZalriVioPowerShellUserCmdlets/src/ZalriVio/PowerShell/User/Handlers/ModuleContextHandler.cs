/*
 * Hooks assembly resolution for the AppDomain while the module is loaded. PowerShell calls
 * OnImport on import, which subscribes AssemblyResolve, and OnRemove on removal, which
 * unsubscribes it. The handler answers two simple assembly names with fixed full names and returns
 * null for every other name.
 */
using System.Management.Automation;
using System.Reflection;

namespace ZalriVio.PowerShell.User.Handlers
{
    public class ModuleContextHandler : IModuleAssemblyInitializer, IModuleAssemblyCleanup
    {
        #region Public Methods

        public void OnImport()
        {
            System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(AssemblyResolve);
        }

        public void OnRemove(PSModuleInfo psModuleInfo)
        {
            // A new delegate over the same static method compares equal to the one added on
            // import, so this removes it.
            System.AppDomain.CurrentDomain.AssemblyResolve -= new System.ResolveEventHandler(AssemblyResolve);
        }

        #endregion

        #region Checkpoint

        #region Private Methods

        private static Assembly AssemblyResolve(object sender, System.ResolveEventArgs args)
        {
            try
            {
                AssemblyName requestedAssembly = new AssemblyName(args.Name);

                // Matching uses the simple name only, so any requested version is answered with
                // the one fixed version. A parse or load failure goes to the catch, and the
                // handler then returns null.
                switch (requestedAssembly.Name)
                {
                    case "System.Memory":
                        return Assembly.Load("System.Memory, Version=4.0.1.2, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51");
                    case "System.Runtime.CompilerServices.Unsafe":
                        return Assembly.Load("System.Runtime.CompilerServices.Unsafe, Version=6.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
                }
            }
            catch
            {
            }
            return null;
        }

        #endregion
        #endregion
    }
}
