/*
 * Exposes one TimeSpan timeout value for callers to read.
 */
using System;

namespace FolderTreeSync
{
    internal interface ITimeoutProvider
    {
        TimeSpan Timeout { get; }
    }
}
