/*
 * Exposes a fixed four-part assembly version through a static field.
 */
namespace CalnoRix.ZalriVio.Incidents
{
    class VersionInfo
    {
        #region "Public Constructor"

        public VersionInfo()
        {

        }

        #endregion

        #region "Version"

        /// <summary>
        /// Parsed during type initialization into major 9, minor 1, build 5, revision 426.
        /// </summary>
        public static System.Version AssemblyVersion = new System.Version("9.1.5.426");

        #endregion

    }
}
