using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Tables;
using CalnoRix.ZalriVio.Instructions;
using System;
using CalnoRix.ZalriVio.Client.Station;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDSessionRecord : paXDResourceRecord
    {
        /// <summary>
        /// Written only in OnAfterPropertiesChanged and read only by GetAccountNamePastOrPresent;
        /// it is null until that capture first happens.
        /// </summary>
        private string lastUserAccount;

        public paXDSessionRecord(XDSessionRecordCreationParam p) : base(p)
        {
            this.oData = new paSessionRecordData(this);
        }
        public paSessionRecordData oData { get; set; }

        public bool IsSessionConnected {
            get {
                // Only Active and Connected count here; every other state, Disconnected included,
                // gives false.
                return ((this.eConnectState == e_SessionState.Active) || (this.eConnectState == e_SessionState.Connected));
            }
        }

        public bool IsSystemSession {
            get {
                // A session with an empty or missing user name is treated as a system session.
                return string.IsNullOrEmpty(this.sUserName);
            }
        }
        public string dtLoginTime {
            get {
                return Properties["dtLoginTime"].GetStringValue();
            }
        }
        public string sUserDomain {
            get {
                return Properties["sUserDomainName"].GetStringValue();
            }
        }
        public string sUserName {
            get {
                return Properties["sUserName"].GetStringValue();
            }
        }

        public string sServerName {
            get {
                return Properties["sServerName"].GetStringValue();
            }
        }
        public string sSessionName {
            get {
                return Properties["sSessionName"].GetStringValue();
            }
        }



        public string sClientName {
            get {
                return Properties["sClientName"].GetStringValue();
            }
        }

        public string oClientIP {
            get {
                return Properties["oClientIP"].GetStringValue();
            }
        }
        public string sApplication {
            get {
                return Properties["sApplication"].GetStringValue();

            }
        } public int iSessionID {
            get {
                var val = Properties["iSessionID"].Value;
                // Null maps to 0; unboxing needs a boxed int, so any other stored type throws
                // InvalidCastException.
                return (val == null) ? 0 : ((int)val);
            }
        }

        public e_SessionState eConnectState {
            get {
                // Unboxing throws if the value is null, so callers need the state to be present;
                // IsDisconnected wraps the same read in a catch.
                return (e_SessionState)Properties["eConnectState"].Value;
            }
        }

        public e_ClientProtocolType eClientProtocolType {
            get {
                // A missing protocol maps to eNone instead of throwing.
                if (Properties["clientProtocolType"].Value == null) {
                    return e_ClientProtocolType.eNone;
                }
                return (e_ClientProtocolType)Properties["clientProtocolType"].Value;
            }
        }

        public string sUserAccount {
            get {
                return Properties["sUserAccount"].Value?.ToString();
            }
        }

        public override ZalriVio.eEntityType EntityType {
            get { return ZalriVio.eEntityType.XDSession; }
        }

        public override string Identity {
            get {
                // A null ObjectGuid gives "Session id " with nothing after it, because
                // Convert.ToString turns null into an empty string.
                return $"Session id {Convert.ToString(this.Properties["ObjectGuid"].Value)}";
            }
        }



        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            // The base handler runs first, and the derived account is written into the same
            // context and result.
            base.OnAfterPropertiesChanged(context, result);
            if (context.HasUpdateOn("sUserName") || context.HasUpdateOn("DomainDNSName")) {
                string domainDnsName = Properties["DomainDNSName"].GetStringValue();
                string userName = Properties["sUserName"].GetStringValue();

                string account = (string.IsNullOrEmpty(domainDnsName)) ? userName : domainDnsName + "\\" + userName;

                // A result that is exactly one backslash is blanked; with an empty DNS name this
                // happens when the user name itself is "\".
                if (0 == string.Compare(account, "\\", true)) {
                    account = "";
                }

                this.UpdateProperty("sUserAccount", account, context, result);

                // The account is kept only when it splits into exactly two parts and
                // sUserDomainName (a separate property from DomainDNSName) or sUserName is empty.
                if (this.IsUserNameInValidFormat()) {
                    if (string.IsNullOrEmpty(this.sUserDomain) || string.IsNullOrEmpty(this.sUserName)) {
                        this.lastUserAccount=this.sUserAccount;
                    }
                }

            }
        }


        private bool IsUserNameInValidFormat()
        {
            string account = this.Properties["sUserAccount"].GetStringValue();
            if (string.IsNullOrEmpty(account)) {
                return false;
            }

            string[] parts = account.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (null != parts && parts.Length == 2) {
                return true;
            }

            return false;
        }




        public override string NameColumn {
            get {
                return base.Properties["sClientName"].Value?.ToString();
            }
        }
        public bool IsDisconnected {
            get {
                try {
                    object val = this.Properties["eConnectState"].Value;
                    // A null or non-enum stored value makes the unboxing throw, and the catch
                    // turns that into false.
                    if (this.GetConnectState((ZalriVio.e_SessionState)val) == ExtensionConnectionState.Disconnected) {
                        return true;
                    }
                    return false;
                }
                catch (Exception) {
                    return false;
                }
            }
        }
        public bool IsDesktopSourceDefined {
            get {
                try {
                    object val = this.Properties["hzDesktopSource"].Value;
                    // Null or empty means undefined; whitespace-only text still counts as defined.
                    if (string.IsNullOrEmpty(val?.ToString())) {
                        return false;
                    }
                    return true;
                }
                catch (Exception) {
                    return false;
                }
            }
        }

        /// <summary>
        /// Every state other than Disconnected maps to Connected.
        /// </summary>
        private ExtensionConnectionState GetConnectState(e_SessionState eConnectState)
        {
            if (eConnectState == CalnoRix.ZalriVio.e_SessionState.Disconnected) {
                return ExtensionConnectionState.Disconnected;
            }
            return ExtensionConnectionState.Connected;
        }

        public override void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            base.WriteActionParameters(Action, oInstruction);

            // Set after the base call so this target type replaces anything the base wrote.
            Action.AuditingInfo.TargetType = "Session";
        }

        protected override RecordPropertyUpdateContext CreateUpdateContextInstance()
        {
            // Update contexts for sessions use the session-specific subclass.
            return new SessionPropertyUpdateContext(this);
        }

        public string GetAccountNamePastOrPresent()
        {
            // Falls back to the remembered account, which may be null if none was ever captured.
            string userAccount = this.sUserAccount;
            if (string.IsNullOrEmpty(userAccount)) {
                return this.lastUserAccount;
            }

            return userAccount;
        }
    }



}
