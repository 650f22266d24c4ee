/*
 * Or and And joiners, with Or as the zero default.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum LinkEnum
    {
        Or = 0,
        And = 1
    }
}
