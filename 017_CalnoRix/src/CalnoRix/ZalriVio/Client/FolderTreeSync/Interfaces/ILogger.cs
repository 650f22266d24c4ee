using System;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces
{
    /// <summary>
    /// The log that folder tree synchronization writes to.
    /// </summary>
    public interface ILogger
    {
        void Info(string message);

        void Debug(string message);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception ex);
    }
}
