/*
 * Three-way filter result in which FilteredOut is negative, None is zero and FilteredIn is
 * positive.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum FilterStatusEnum : int
    {
        FilteredOut = -1,
        None = 0,
        FilteredIn = 1
    }
}
