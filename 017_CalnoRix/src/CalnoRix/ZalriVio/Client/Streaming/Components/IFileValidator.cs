/*
 * Checks a file against a checksum and returns any failure text through errorInfo.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public interface IFileValidator
    {
        bool IsValid(string fileName, string checkSum, out string errorInfo);
    }
}
