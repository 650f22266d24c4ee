/*
 * Holds one ChangeConfigurationRequest that several cmdlets append changes to, and later the
 * BatchResult recorded for it. The constructor gives every change list an empty list, so callers
 * can Add without null checks, and it turns on ValidateDomain.
 */
using System.Collections.Generic;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    /// <summary>
    /// a batch of configuration changes sent to the service in a single request
    /// </summary>
    public class BatchUpdate
    {
        private readonly ChangeConfigurationRequest request;
        private BatchResult result;
        internal bool WasExecuted;

        public BatchUpdate()
        {
            request = new ChangeConfigurationRequest();
            request.AddComputers = new List<AddComputerRequest>();
            request.AddFolders = new List<AddFolderRequest>();
            request.Move = new List<MoveRequest>();
            request.Remove = new List<ObjectDescriptor>();
            request.ComputerDescription = new List<UpdateDescriptionRequest>();
            request.ComputerOutboundReady = new List<UpdateOutboundReadyRequest>();
            request.ComputerAddedViaSyncByExtensionId = new List<UpdateAddedViaSyncByExtensionIdRequest>();
            request.ValidateDomain = true;
        }

        /// <summary>
        /// Returns the held request itself, so changes made through it go into this batch.
        /// </summary>
        public ChangeConfigurationRequest GetRequest()
        {
            return request;
        }

        /// <summary>
        /// Null until ApplyResult stores a result, and while it is null ShowBatchDetails writes
        /// nothing.
        /// </summary>
        internal BatchResult GetResult()
        {
            return result;
        }

        internal void ApplyResult(BatchResult result)
        {
            this.result = result;
        }
    }
}
