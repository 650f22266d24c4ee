/*
 * Default run actions; AskTheUser is 0, the default value.
 */
namespace ZalriVio.Common.Enums
{
    public enum DefaultRunAction
    {
        AskTheUser,
        RunTheAction,
        DefaultDrillDown
    }
}
