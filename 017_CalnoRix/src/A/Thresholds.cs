/*
 * Declares two int constants, a lower bound of 1800 below an upper bound of 5000.
 */
namespace A
{
    internal static class Thresholds
    {
        public const int Lower = 1800;

        public const int Upper = 5000;
    }
}
