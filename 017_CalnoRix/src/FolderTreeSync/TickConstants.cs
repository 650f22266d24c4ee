/*
 * Holds two fixed tick counts as long constants for other code to share.
 */
namespace FolderTreeSync
{
    internal static class TickConstants
    {
        public const long CutoffTicks = 552877920000000000L;

        public const long GregorianYearTicks = 3155378975990000000L;
    }
}
