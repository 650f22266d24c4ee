using System;

namespace CalnoRix.RegMasterEngine
{
    /// <summary>
    /// The progress of sending an exported registry file to a machine for import, for the
    /// operation it belongs to: the bytes of the last packet sent and the file's size, or the
    /// reason the operation failed.
    /// </summary>
    public class DistributeKeyInfoEventArgs : EventArgs
    {
        public DistributeKeyInfoEventArgs(string operationId)
        {
            OperationId = operationId;
        }

        public DistributeKeyInfoEventArgs(string operationId, string failureReason)
            : this(operationId)
        {
            FailureReason = failureReason;
        }

        public string OperationId { get; private set; }

        /// <summary>
        /// Null unless the operation failed.
        /// </summary>
        public string FailureReason { get; private set; }

        public int LastBytesRead { get; set; }

        public long TotalSize { get; set; }
    }
}
