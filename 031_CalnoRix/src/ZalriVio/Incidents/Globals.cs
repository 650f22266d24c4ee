/*
 * Exposes one process-wide version value parsed from a fixed string.
 */
using System;

namespace ZalriVio.Incidents
{
    internal class Globals
    {
        /// <summary>
        /// Static but not readonly, so any reassignment affects all readers.
        /// </summary>
        public static Version CurrentVersion = new Version("9.1.5.406");

        public Globals()
        {
        }
    }
}
