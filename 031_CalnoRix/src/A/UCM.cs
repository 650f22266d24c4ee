/*
 * Holds one static version value, parsed once from a string.
 */
using System;

namespace A
{
    internal class UCM
    {
        /// <summary>
        /// Not readonly, so other code can reassign it at runtime.
        /// </summary>
        public static System.Version S = new System.Version("9.2.0.600");
    }
}
