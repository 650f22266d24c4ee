/*
 * Formats a machine's details into a string according to a format.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
    internal interface IMachineNameFormatter
    {
        string Format(MachineDetails machine, string format);
    }
}
