/*
 * Exposes a RefreshInterval TimeSpan and a parameterless Tick method.
 */
using System;

namespace FolderTreeSync
{
    internal interface IPeriodicTask
    {
        TimeSpan RefreshInterval { get; }

        void Tick();
    }
}
