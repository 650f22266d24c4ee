/*
 * Two validator kinds. Time is 0, so it is the default value.
 */
namespace CalnoRix.ZalriVio.Client.Enums
{
    public enum ValidatorType
    {
        Time,
        Size
    }
}
