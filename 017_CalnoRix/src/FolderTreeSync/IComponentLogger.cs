/*
 * Leveled logging from trace to error; only LogError has an overload that also takes an exception.
 */
using System;

namespace FolderTreeSync
{
    internal interface IComponentLogger
    {
        void LogTrace(string message);

        void LogDebug(string message);

        void LogInfo(string message);

        void LogError(string message);

        void LogError(string message, Exception exception);
    }
}
