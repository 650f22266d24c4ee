/*
 * Holds a pod's name, its available desktop pool count and a connection flag; the count starts at
 * zero and the flag at false.
 */
namespace FolderTreeSync
{
    internal class PodStatus
    {
        public PodStatus()
        {
            AvailableDesktopPools = 0;
            IsHorizonStandardConnection = false;
        }

        public bool IsHorizonStandardConnection { get; set; }

        public int AvailableDesktopPools { get; set; }

        public string PodName { get; set; }
    }
}
