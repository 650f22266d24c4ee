/*
 * Holds a desktop pool count, a standard-connection flag and a pod name; the count starts at zero
 * and the flag starts false.
 */
namespace A
{
    internal class EES
    {
        public EES()
        {
            AvailableDesktopPools = 0;
            IsHorizonStandardConnection = false;
        }

        public bool IsHorizonStandardConnection { get; set; }

        public int AvailableDesktopPools { get; set; }

        public string PodName { get; set; }
    }
}
