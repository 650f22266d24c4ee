/*
 * Supplies a named resource by opening the manifest resource stream of that name embedded in this
 * class's assembly.
 */
using System.IO;

using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.ElvaVelMonitor
{
    public class MonitorResourceProvider : IResourceDataProvider
    {
        #region CTor
        public MonitorResourceProvider()
        {
        }
        #endregion
        public string ResourceName => "paConsole.UI.Resources.dorveTia";

        /// <summary>
        /// Gives null when no resource of that name is embedded.
        /// </summary>
        public Stream GetStream()
        {
            return GetType().Assembly.GetManifestResourceStream( ResourceName );
        }
    }
}
