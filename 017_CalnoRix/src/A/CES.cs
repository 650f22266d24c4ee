/*
 * Holds a count of available farms, which starts at zero.
 */
using Newtonsoft.Json;

namespace A
{
    internal class CES
    {
        public CES()
        {
            AvailableFarms = 0;
        }

        public int AvailableFarms { get; set; }
    }
}
