/*
 * Exposes one shared version value, parsed from a fixed string.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace A
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    class NRV
    {
        /// <summary>
        /// Static and not readonly, so reassignment affects all later readers.
        /// </summary>
        public static Version G = new Version("9.2.5.686");
    }
}
