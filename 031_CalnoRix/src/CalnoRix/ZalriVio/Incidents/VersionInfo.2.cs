/*
 * Exposes one fixed version number through a shared static field.
 */
namespace CalnoRix.ZalriVio.Incidents
{
    internal class VersionInfo
    {
        public VersionInfo()
        {
        }

        /// <summary>
        /// Parsed from the string during type initialization.
        /// </summary>
        public static System.Version Version = new System.Version("9.2.0.622");
    }
}
