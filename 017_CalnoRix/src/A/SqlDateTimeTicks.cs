/*
 * Declares a pair of long tick constants, a lower bound MinTicks and an upper bound MaxTicks above
 * it.
 */
namespace A
{
    internal static class SqlDateTimeTicks
    {
        public const long MinTicks = 552877920000000000L;

        public const long MaxTicks = 3155378975990000000L;
    }
}
