using System;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Security;


    namespace CalnoRix.Configuration {
    
    /// <summary>
    /// Status returned to a store describing any follow-up work and when to check in again.
    /// </summary>
    [DataContract]
    public class PendingUpdatesStatus : BaseResponseObject
    {
        #region -- Ctor --

        public PendingUpdatesStatus()
        {
        
        }
        #endregion

        #region -- API --

        /// <summary>
        /// Gets or sets HasPendingUpdates.
        /// </summary>
        [DataMember]
        public bool HasFollowUpOperation {
            get { return fHasPendingUpdates;}
            set { fHasPendingUpdates = value;}
        }

        /// <summary>
        /// Gets or sets PendingAction.
        /// </summary>
        [DataMember]
        public SyncMethod FollowUpMethod {
            get { return fPendingAction;}
            set { fPendingAction = value;}
        }

        /// <summary>
        /// Gets or sets the code which points to any kind of additional data reqiured to process
        /// folow up action
        /// </summary>
        [DataMember]
        public int RequiredDataCode {
            get { return fRequiredDataCode;}
            set { fRequiredDataCode = value;}
        }

        /// <summary>
        /// Set by the store when it holds no configuration for the instance yet.
        /// </summary>
        [DataMember]
        public bool IsConfigurationNull { get; set; }

        /// <summary>
        /// Set by the client when the store it asked about is not the one it knew.
        /// </summary>
        public bool StoreChanged { get; set; }

        [DataMember]
        public string RequiredDataArgs
        {
            get { return fRequiredDataArgs; }
            set { fRequiredDataArgs = value; }
        }

        /// <summary>
        /// Gets or sets RemoteStoreId.
        /// </summary>
        [DataMember]
        public string StoreId {
            get { return fRemoteStoreId;}
            set { fRemoteStoreId = value;}
        }

        /// <summary>
        /// Gets or sets HasNextInterval.
        /// </summary>
        [DataMember]
        public bool HasNextInterval {
            get { return fHasNextInterval;}
            set { fHasNextInterval = value;}
        }

        /// <summary>
        /// Meaningful only with HasNextInterval set; the unit is not fixed by this class.
        /// </summary>
        [DataMember]
        public int Interval {
            get { return fInverval;}
            set { fInverval = value;}
        }

        [DataMember]
        public int Revision {
            get { return fRevision;}
            set { fRevision = value;}
        }

        /// <summary>
        /// Null, empty, or the all-zero GUID (compared case-insensitively) all count as no store
        /// id.
        /// </summary>
        public bool IsEmptyStoreId() {
            if (!string.IsNullOrEmpty(StoreId)) {
                return string.Compare(StoreId, Guid.Empty.ToString(), true) == 0;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Only the aggregate All entry is checked; individual model statuses are not inspected.
        /// </summary>
        public bool HasModelsFollowUpAction()
        {
            if (ModelsStatus != null && ModelsStatus.All != null)
            {
                return ModelsStatus.All.Method != SyncMethod.None;
            }
            else
            {
                return false;
            }
        }

        private bool fHasPendingUpdates;
        private SyncMethod fPendingAction;
        private int fRequiredDataCode;
        private string fRequiredDataArgs;
        private string fRemoteStoreId;
        private bool fHasNextInterval;
        private int fInverval;
        private int fRevision;
        /// <summary>
        /// Internal and not a DataMember, so it is never sent over the wire.
        /// </summary>
        internal bool fHasCancelOrder;
        private InstanceStatus fModelStatus;

        /// <summary>
        /// Gets or sets ModelStatus.
        /// </summary>
        [DataMember]
        public InstanceStatus ModelsStatus
        {
            get { return fModelStatus; }
            set { fModelStatus = value;}
        }
        #endregion
    }
}
