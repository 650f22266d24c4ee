/*
 * Unzips from a path, returns a string and reports progress through an event.
 */
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IZip
    {
        string UnZip(string path);
        event ProgressChangedEventHandler UnZipProgressChanged;
    }
}
