/*
 * Resolves a display name from machine details, given a fallback name.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    internal interface IMachineNameResolver
    {
        string ResolveDisplayName(MachineDetails machineDetails, string fallbackName);
    }
}
