namespace CalnoRix.ZalriVio.Client.Records
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.SchemaFields;

    /// <summary>Represents a user (or system) session, a machine sub-resource.</summary>
    public class paSessionRecord : paMachineResourceRecord
    {
        private string lastUserAccount;

        /// <summary>Initializes a new instance from the DB creation parameters.</summary>
        public paSessionRecord(SessionRecordCreationParams param)
            : base(param)
        {
            oData = new paSessionRecordData(this);
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.Session; }
        }

        /// <summary>Gets or sets the session data.</summary>
        public paSessionRecordData oData
        {
            get { return (paSessionRecordData)this.EP; }
            set { this.EP = value; }
        }

        /// <summary>
        /// Gets or sets whether the user-logon trigger has already examined this session, so a
        /// logon raises it once.
        /// </summary>
        public bool ExamineTriggerForUserLogon { get; set; }

        /// <summary>A session with no user name is a system session.</summary>
        public bool IsSystemSession
        {
            get { return string.IsNullOrEmpty(oData.sUserName); }
        }

        /// <summary>Any session but the console session (id 0) is a terminal server session.</summary>
        public bool IsTerminalServerSession
        {
            get { return oData.iSessionID != 0; }
        }

        public override string Identity
        {
            get
            {
                return "Session: " + oData.iSessionID +
                       (oMachine != null ? " on Computer: " + oMachine.Identity + "." : string.Empty);
            }
        }

        /// <summary>The resource id of a session is its session id.</summary>
        public override int GetResourceId()
        {
            return oData.iSessionID;
        }

        /// <summary>
        /// The session's account, or the last complete account it had when the user has logged
        /// off and the account reads empty.
        /// </summary>
        public string GetAccountNamePastOrPresent()
        {
            string userAccount = oData.sUserAccount;
            if (string.IsNullOrEmpty(userAccount))
            {
                return lastUserAccount;
            }

            return userAccount;
        }

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
            var account = oData.sUserAccount;
            if (!string.IsNullOrEmpty(account) && account.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Length == 2)
            {
                lastUserAccount = account;
            }
        }
    }
}
