/*
 * Matching style for a breakdown filter pattern; zero means unknown.
 */
namespace ObviNex.API.Settings
{
    public enum BreakdownFilterType
    {
        Unknown = 0,

        Wildcard,

        Regex
    }
}
