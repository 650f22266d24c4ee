/*
 * Exposes one static version value, parsed when the type initializes.
 */
using System;

namespace A
{
    internal class QMP
    {
        /// <summary>
        /// Not readonly, so any code can replace it.
        /// </summary>
        public static Version N = new Version("9.2.5.657");
        public QMP() { }
    }
}
