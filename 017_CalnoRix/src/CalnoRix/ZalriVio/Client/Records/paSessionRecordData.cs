using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Read-only view over one session record; every property reads a named field from the wrapped
    /// record, so these strings must match the field names the record stores.
    /// </summary>
    public class paSessionRecordData : RecordData
    {
        #region Fields


        #endregion

        #region Ctor.

        public paSessionRecordData(paSessionRecord record)
            : base(record)
        {

        }
        /// <summary>
        /// Lets a XenDesktop session record be read through the same properties as a plain session
        /// record.
        /// </summary>
        public paSessionRecordData(XenDesktop.paXDSessionRecord record)
            : base(record)
        {

        }

        #endregion

        #region Properties
        /// <summary>
        /// Get UserName
        /// </summary>
        public string sUserName
        {
            get { return GetStringProperty("sUserName"); }

        }

        /// <summary>
        /// Get User Domain
        /// </summary>
        public string sUserDomain
        {
            // The stored field is "sUserDomainName", not the property name.
            get { return GetStringProperty("sUserDomainName"); }

        }
        /// <summary>
        /// Get Server Name
        /// </summary>
        public string sServerName
        {
            get { return GetStringProperty("sServerName"); }

        }

        /// <summary>
        /// Get Session Name
        /// </summary>
        public string sSessionName
        {
            get { return GetStringProperty("sSessionName"); }

        }

        /// <summary>
        /// Get User Account
        /// </summary>
        public string sUserAccount
        {
            get { return GetStringProperty("sUserAccount"); }

        }

        /// <summary>
        /// Get AccountSid
        /// </summary>
        public string sAccountSid
        {
            // Reads the stored "sUserSid" field under the AccountSid name.
            get { return GetStringProperty("sUserSid"); }

        }

        /// <summary>
        /// Domain DNS Name
        /// </summary>
        public string DomainDNSName
        {
            get { return GetStringProperty("DomainDNSName"); }

        }

        /// <summary>
        /// Application Name
        /// </summary>
        public string sApplication
        {
            get { return GetStringProperty("sApplication"); }

        }

        /// <summary>
        /// Client Name
        /// </summary>

        public string sClientName
        {
            get { return GetStringProperty("sClientName"); }

        }

        /// <summary>
        /// Client IP
        /// </summary>

        public string oClientIP
        {
            get { return GetStringProperty("oClientIP"); }

        }

        /// <summary>
        /// Branch Name
        /// </summary>
        public string sBranchName
        {
            get { return GetStringProperty("sBranchName"); }

        }

        /// <summary>
        /// Login Time
        /// </summary>
        public string dtLoginTime
        {
            // Login time is returned as stored text, not parsed to a date.
            get { return GetStringProperty("dtLoginTime"); }

        }

        /// <summary>
        /// XD Session Key
        /// </summary>
        public string XDSessionKey
        {
            get
            {
                // The session key is read from the "XDSessionUUID" field.
                return GetStringProperty("XDSessionUUID");
            }
        }

        /// <summary>
        /// Object Guid
        /// </summary>
        public string ObjectGuid
        {
            get
            {
                return GetStringProperty("ObjectGuid");
            }
        }

        /// <summary>
        /// Get Session ID
        /// </summary>
        public Int32 iSessionID
        {
            get { return GetPropertyValue<Int32>("iSessionID"); }

        }
        /// <summary>
        /// Get Connection state
        /// </summary>
        public CalnoRix.ZalriVio.e_SessionState eConnectState
        {
            get { return GetPropertyValue<e_SessionState>("eConnectState"); }

        }


        /// <summary>
        /// Get session protocol
        /// </summary>
        public e_ClientProtocolType eClientProtocolType
        {
            // The stored field name starts lower case, unlike the property.
            get { return GetPropertyValue< e_ClientProtocolType>("clientProtocolType"); }

        }

        /// <summary>
        /// Session Server Name
        /// </summary>
        public string ComputerName
        {
            // Returns the stored "FQDN" field, not a short computer name.
            get { return GetStringProperty("FQDN"); }
        }

        /// <summary>
        /// Active application, window title and page address are read from the "ActiveApplication",
        /// "ActiveWindowTitle" and "ActiveURL" fields.
        /// </summary>
        public string sActiveApp
        {
            get { return GetStringProperty("ActiveApplication"); }
        }

        public string sActiveWindow
        {
            get { return GetStringProperty("ActiveWindowTitle"); }
        }

        public string sBrowserURL
        {
            get { return GetStringProperty("ActiveURL"); }
        }

        /// <summary>
        /// True only when the account field is neither null nor empty.
        /// </summary>
        internal bool HasUserAccount()
        {
            string uac = GetStringProperty("sUserAccount");
            return !string.IsNullOrEmpty(uac);
        }

        #endregion

    }
}
