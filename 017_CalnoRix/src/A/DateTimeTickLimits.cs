/*
 * Holds two tick-count limits in 100 ns units, named for the years 1753 and 9999.
 */
namespace A
{
    /// <summary>
    /// 100ns units
    /// </summary>
    internal static class DateTimeTickLimits
    {
        #region Public fields

        public const long Year1753 = 552_877_920_000_000_000;
        public const long Year9999 = 3_155_378_975_990_000_000;

        #endregion
    }
}
