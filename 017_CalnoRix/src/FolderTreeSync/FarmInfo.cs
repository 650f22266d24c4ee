/*
 * Holds a count of available farms, starting at zero.
 */
namespace FolderTreeSync
{
    internal class FarmInfo
    {
        public FarmInfo()
        {
            AvailableFarms = 0;
        }

        public int AvailableFarms { get; set; }
    }
}
