using System;

namespace CalnoRix.Configuration.Auditing
{
    /// <summary>
    /// Audit message to be sent to the Audit CST
    /// </summary>
    public class AuditMessage 
    {
        /// <summary>
        /// Full patch to the destination element in configuration
        /// </summary>
        public string FullPath
        {
            get { return _fullPath; }
            set { _fullPath = value; }
        }

        /// <summary>
        /// Organization ID
        /// </summary>
        public string OrgID
        {
            get { return _orgID; }
            set { _orgID = value; }
        }

        /// <summary>
        /// Name of user
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Encoded data
        /// </summary>
        public string EncData
        {
            get { return _encData; }
            set { _encData = value; }
        }

        /// <summary>
        /// Update type
        /// </summary>
        public UpdateRequestType UpdateType
        {
            get { return _updateType; }
            set { _updateType = value; }
        }

        /// <summary>
        /// Time of message
        /// </summary>
        public long Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        /// <summary>
        /// Type of element being updated
        /// </summary>
        public string ElementType
        {
            get { return _elementType; }
            set { _elementType = value; }
        }

        private string _fullPath;
        private string _orgID;
        private string _userName;
        private string _encData;
        private UpdateRequestType _updateType;
        private long _timestamp;
        private string _elementType;
        private bool _isAttribute;

        /// <summary>
        /// Checks if element type of the audit message is attribute
        /// </summary>
        public bool IsAttribute
        {
            get { return _isAttribute; }
            set { _isAttribute = value; }
        }
    }
}
