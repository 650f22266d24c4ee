/*
 * Exposes a single readable and writable Value typed as object.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IValueTypePair
    {
        object Value { get; set; }
    }
}
