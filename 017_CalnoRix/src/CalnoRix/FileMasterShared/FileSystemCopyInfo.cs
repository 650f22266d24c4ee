using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// One copy, move or distribution on one machine: its paths and options, sent to the machine
    /// with the instruction, and the progress reported back (the total size, the bytes read so far
    /// and any error).
    /// </summary>
    [Serializable]
    public class FileSystemCopyInfo
    {
        private long m_bytesRead;

        public int OperationId { get; set; }

        /// <summary>The hash code of the provider (machine) the operation runs on.</summary>
        public int ProviderId { get; set; }

        public string UniqueName { get; set; }

        public bool IsFile { get; set; }

        public bool Overwrite { get; set; }

        public bool IsIgnoreFailure { get; set; }

        /// <summary>Copies a file only when it is newer than the one at the target.</summary>
        public bool OnlyNewer { get; set; }

        public bool UseLastFolderNamePath { get; set; }

        /// <summary>The copy is held to BandwidthLimit.</summary>
        public bool IsLimited { get; set; }

        public int BandwidthLimit { get; set; }

        /// <summary>The copy runs on the console itself (a gather from the simulator).</summary>
        public bool IsConsole { get; set; }

        /// <summary>The copy brings the machine's file or folder to the console (a gather).</summary>
        public bool IsGather { get; set; }

        public CommonPathType CommonType { get; set; }

        public string RelativeSource { get; set; }

        public string RelativeTarget { get; set; }

        public string AbsouloteSourcePath { get; set; }

        public string AbsouloteTargetPath { get; set; }

        public long TotalSize { get; private set; }

        public long BytesRead { get { return System.Threading.Interlocked.Read(ref m_bytesRead); } }

        public bool IsErrorOccured { get; private set; }

        public string ErrorDescription { get; private set; }

        public void SetTotalSize(long size)
        {
            TotalSize = size;
        }

        public void NotifyDataRead(long bytesRead)
        {
            System.Threading.Interlocked.Add(ref m_bytesRead, bytesRead);
        }

        public void SetErrorOccured(string errorDescription)
        {
            ErrorDescription = errorDescription;
            IsErrorOccured = true;
        }

        /// <summary>
        /// Marks the operation as read to the end once the machine has answered, whatever it
        /// reported on the way; the id must be this operation's.
        /// </summary>
        public void FillManuallyProgreeBar(int operationId)
        {
            if (operationId != OperationId) return;
            System.Threading.Interlocked.Exchange(ref m_bytesRead, TotalSize);
        }
    }
}
