/*
 * Exposes a fixed four-part version as a shared static Version value.
 */
using System;

namespace CalnoRix.ZalriVio.Module
{
    internal class ModuleVersion
    {
        public ModuleVersion() { }

        /// <summary>
        /// Parsed from the string once, when the type is initialized.
        /// </summary>
        public static Version AssemblyVersion = new Version("9.2.5.776");
    }
}
