/*
 * Holds one fixed version number in a shared static field.
 */
using System;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Incidents
{
    internal partial class AssemblyVersionInfo
    {
        public AssemblyVersionInfo()
        {
        }
        /// <summary>
        /// Not readonly, so any code may reassign it at runtime.
        /// </summary>
        public static Version CurrentVersion = new Version("9.2.5.1051");
    }
}
