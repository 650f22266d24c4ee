/*
 * Holds a fixed four-part version number in one shared static field.
 */
namespace CalnoRix.ZalriVio.Incidents
{
    internal partial class AssemblyVersionInfo
    {
        /// <summary>
        /// Not readonly, so code in this assembly can reassign it.
        /// </summary>
        public static System.Version Version = new System.Version(9, 1, 5, 445);
    }
}
