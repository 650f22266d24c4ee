/*
 * Hosts one remote desktop session inside a tab and records audit entries for it, alongside event
 * args that carry a repository record and a grid filter that escapes search text.
 * DetermineInstalledAdvancedSettings must run before panels are built, because CreateRDPControl
 * picks the client control class from the static flags it sets. The record-bound constructor wires
 * the RDP control's events to handlers that share one pending audit entry. OnConnecting creates
 * and inserts that entry. Login completion, a logon error, a fatal error or an abnormal disconnect
 * then inserts it again with an outcome and clears it. A disconnected screen overlays the session,
 * and its connect request starts a new connection with the stored record.
 */
namespace paConsole.UI
{
    using AxMSTSCLib;
    using Auditing;
    using Auditing.Interfaces;
    using DevComponents.DotNetBar;
    using Microsoft.Win32;
    using paConsole.UI.AuditingReporting;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.General;
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.Windows.Forms;

    public class RdpTabControlPanel : TabControlPanel
    {
        /// <summary>
        /// Set only by DetermineInstalledAdvancedSettings; being static, the result is shared by
        /// every panel created afterwards.
        /// </summary>
        private static bool cParam_HasRDPAdvancedSettings6;
        private static bool cParam_HasRDPAdvancedSettings7;
        private static bool cParam_HasRDPAdvancedSettings8;
        private IRDPUserControl _oRDPControl;
        private paRepositoryRecord _oRecord;
        private paConsole.UI.Views.RDP.ucDisconnectedRDPConnection _disconnectedScreen1;
        IActionAuditingManager _auditingManager;
        /// <summary>
        /// Audit entry of the current connection attempt, or null when none is pending; each
        /// handler that finishes it inserts it and resets it to null so later events of the same
        /// attempt do not log it again.
        /// </summary>
        ActionAuditLogEntry _entry;
        object lockForEntryAccess = new object();

        /// <summary>
        /// Builds a panel with no record or auditing manager and hooks no events, so nothing is
        /// audited and no disconnected screen is created.
        /// </summary>
        public RdpTabControlPanel()
        {
            this.CreateRDPControl();
            this._oRDPControl.Dock = DockStyle.Fill;
            this.Controls.Add((System.Windows.Forms.Control)this._oRDPControl);
        }

        /// <summary>
        /// Order matters here: the RDP control is added first and the disconnected screen last and
        /// brought to front, so the screen covers the session until OnConnecting or OnConnected
        /// sends it back.
        /// </summary>
        public RdpTabControlPanel(paRepositoryRecord oRecord, IActionAuditingManager auditingManager)
        {
            _oRecord = oRecord;
            _auditingManager = auditingManager;
            this.CreateRDPControl();
            this._oRDPControl.Dock = DockStyle.Fill;
            this._oRDPControl.OnConnected += _oClientControl_OnConnected;
            this._oRDPControl.OnConnecting += _oRDPControl_OnConnecting;
            this._oRDPControl.OnDisconnected += _oRDPControl_OnDisconnected;
            this._oRDPControl.OnLogonError += _oRDPControl_OnLogonError;
            this._oRDPControl.OnFatalError += _oRDPControl_OnFatalError;
            this._oRDPControl.OnWarning += _oRDPControl_OnWarning;
            this._oRDPControl.OnAuthenticationWarningDisplayed += _oRDPControl_OnAuthenticationWarningDisplayed;
            this._oRDPControl.OnLoginComplete += _oRDPControl_OnLoginComplete;
            this.Controls.Add((System.Windows.Forms.Control)this._oRDPControl);


            _disconnectedScreen1 = new paConsole.UI.Views.RDP.ucDisconnectedRDPConnection();
            this._disconnectedScreen1.Name = "disconnectedScreen1";
            this._disconnectedScreen1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._disconnectedScreen1.Location = new System.Drawing.Point(1, 1);
            this._disconnectedScreen1.Size = new System.Drawing.Size(100, 50);
            this._disconnectedScreen1.TabStop = false;
            this._disconnectedScreen1.evntConnectRequest += _disconnectedScreen1_evntConnectRequest;
            this.Controls.Add(_disconnectedScreen1);
            _disconnectedScreen1.BringToFront();
        }

        /// <summary>
        /// Marks the pending entry Completed and inserts it; if no entry is pending, nothing is
        /// logged.
        /// </summary>
        private async void _oRDPControl_OnLoginComplete(object sender, EventArgs e)
        {
            if (_entry != null)
            {
                _entry.Status = ActionStatus.Completed;
                await _auditingManager.InsertLogEntry(_entry);
                _entry = null;
            }
        }

        private void _oRDPControl_OnAuthenticationWarningDisplayed(object sender, EventArgs e)
        {

        }

        private void _oRDPControl_OnWarning(object sender, IMsTscAxEvents_OnWarningEvent e)
        {

        }

        /// <summary>
        /// Adds a fatal error detail and inserts the pending entry, leaving its status as it was.
        /// </summary>
        private async void _oRDPControl_OnFatalError(object sender, IMsTscAxEvents_OnFatalErrorEvent e)
        {
            if (_entry != null)
            {
                _entry.Details.Add("errorMessage", "fatal error");
                await _auditingManager.InsertLogEntry(_entry);
                _entry = null;
            }
        }

        private async void _oRDPControl_OnLogonError(object sender, IMsTscAxEvents_OnLogonErrorEvent e)
        {
            // A logon error is recorded only when the sender does not report Connected as 1; a
            // sender that is not an IRDPUserControl yields null, which also counts as not
            // connected.
            if ((sender as IRDPUserControl)?.Connected != 1)
            {
                if (_entry != null)
                {
                    _entry.Status = ActionStatus.Error;
                    _entry.Details.Add("errorMessage", "logon error");
                    await _auditingManager.InsertLogEntry(_entry);
                    _entry = null;
                }
            }
        }

        private void _oRDPControl_OnUserNameAcquired(object sender, IMsTscAxEvents_OnUserNameAcquiredEvent e)
        {

        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, then the connecting, connected, disconnected, logon error
            // and fatal error handlers are detached before the RDP control itself is disposed.
            base.Dispose(disposing);
            if (this._oRDPControl != null)
            {
                this._oRDPControl.OnConnecting -= _oRDPControl_OnConnecting;
                this._oRDPControl.OnConnected -= _oClientControl_OnConnected;
                this._oRDPControl.OnDisconnected -= _oRDPControl_OnDisconnected;
                this._oRDPControl.OnLogonError -= _oRDPControl_OnLogonError;
                this._oRDPControl.OnFatalError -= _oRDPControl_OnFatalError;
                this._oRDPControl.Dispose();
            }
        }

        private void CreateRDPControl()
        {
            // Picks the newest client wrapper whose settings interface was found, falling back
            // through 7 and 6 to 5; with all flags false, e.g. before
            // DetermineInstalledAdvancedSettings has run, sxRDPControl5 is used.
            if (cParam_HasRDPAdvancedSettings8)
                this._oRDPControl = new sxRDPControl8();
            else if (cParam_HasRDPAdvancedSettings7)
                this._oRDPControl = new sxRDPControl7();
            else if (cParam_HasRDPAdvancedSettings6)
                this._oRDPControl = new sxRDPControl6();
            else
                this._oRDPControl = new sxRDPControl5();
        }

        private void _disconnectedScreen1_evntConnectRequest(object sender, EventArgs e)
        {
            // Without a record, as with the parameterless constructor, there is nothing to connect
            // to.
            if (_oRecord == null)
            {
                return;
            }
            this._oRDPControl.Connect(_oRecord);
        }

        private async void _oRDPControl_OnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
            // The disconnected screen returns on every disconnect, whether or not an entry is
            // pending.
            this._disconnectedScreen1.BringToFront();
            if (_entry != null)
            {
                // Close-button and normal disconnects produce no error entry, so the pending entry
                // stays assigned for the next OnConnecting check.
                if (e.discReason != (int)RdpDisconnectReasons.CloseButton
                    && e.discReason != (int)RdpDisconnectReasons.Normal)
                {
                    try
                    {
                        // The sender must implement IRdpErrorProvider to turn the reason code into
                        // text; if the cast or lookup throws, the catch records a generic message
                        // instead without setting the Error status.
                        String errorMessage = (((IRdpErrorProvider)sender).GetError((uint)e.discReason));
                        _entry.Status = ActionStatus.Error;
                        _entry.Details.Add("errorMessage", errorMessage);
                        await _auditingManager.InsertLogEntry(_entry);
                        _entry = null;
                    }
                    catch
                    {
                        _entry.Details.Add("errorMessage", "Error occurred, couldn't get the error description");
                        await _auditingManager.InsertLogEntry(_entry);
                        _entry = null;
                    }

                }

            }
        }

        private async void _oRDPControl_OnConnecting(object sender, EventArgs e)
        {
            var rdpClient = sender as IRDPUserControl;
            // A new entry is made when none is pending or when the pending one names a different
            // object than the sender's Name.
            if (_entry == null || _entry.ObjectName != rdpClient.Name)
            {
                _entry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(_oRecord, "6ea010be-f248-462b-bcbe-c29939b6712e", "RDP to Machine");
                _entry.ObjectName = _oRecord.Identity;
                // A fresh group id per connection attempt ties this entry to the later outcome
                // insert for the same attempt.
                _entry.GroupId = Guid.NewGuid().ToString();
                // When the audit insert fails, the user is told and the session is disconnected,
                // and the return skips SendToBack so the disconnected screen stays on top.
                if (!await _auditingManager.InsertLogEntry(_entry))
                {
                    MessageBox.Show(new AuditingCommitException().Message);
                    this._oRDPControl.Disconnect();
                    return;
                }
            }
            this._disconnectedScreen1.SendToBack();
        }

        public void _oClientControl_OnConnected(object sender, EventArgs e)
        {
            this._disconnectedScreen1.SendToBack();
        }

        public paRepositoryRecord oRecord
        {
            get { return this._oRecord; }
        }

        public IRDPUserControl oRDPControl
        {
            get { return this._oRDPControl; }
        }

        /// <summary>
        /// Probes HKEY_CLASSES_ROOT\Interface for three interface keys and sets one flag per key
        /// found; a missing key leaves its flag unchanged, and a registry exception is traced while
        /// keeping any flags already set.
        /// </summary>
        public static void DetermineInstalledAdvancedSettings()
        {
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("Interface"))
                {
                    if (key == null)
                    {
                        Trace.WriteLine("Registry key 'HKEY_CLASSES_ROOT\\Interface' was not found.");
                        return;
                    }
                    using (RegistryKey subKey = key.OpenSubKey("{222C4B5D-45D9-4DF0-A7C6-60CF9089D285}"))
                    {
                        if (subKey != null)
                        {
                            cParam_HasRDPAdvancedSettings6 = true;
                        }
                    }
                    using (RegistryKey subKey = key.OpenSubKey("{26036036-4010-4578-8091-0db9a1edf9c3}"))
                    {
                        if (subKey != null)
                        {
                            cParam_HasRDPAdvancedSettings7 = true;
                        }
                    }
                    using (RegistryKey subKey = key.OpenSubKey("{89acb528-2557-4d16-8625-226a30e97e9a}"))
                    {
                        if (subKey != null)
                        {
                            cParam_HasRDPAdvancedSettings8 = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error while determining RDP Client version.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
            // The trace names version 6 when the version 6 interface was found and 5 otherwise.
            Trace.WriteLine("Using RDP client Advanced settings version " + (cParam_HasRDPAdvancedSettings6 ? "6" : "5"));
        }

        /// <summary>
        /// Returns the flag as last set by DetermineInstalledAdvancedSettings; it stays false until
        /// that method finds the key.
        /// </summary>
        public static bool HasRDPAdvancedSettings6()
        {
            return cParam_HasRDPAdvancedSettings6;
        }

        public static bool HasRDPAdvancedSettings7()
        {
            return cParam_HasRDPAdvancedSettings7;
        }

        public static bool HasRDPAdvancedSettings8()
        {
            return cParam_HasRDPAdvancedSettings8;
        }
    }

    /// <summary>
    /// Carries a repository record with a properties-changed notification; the parameterless
    /// constructor leaves Record null.
    /// </summary>
    public class PropertiesChangedEventArgs : EventArgs
    {
        paRepositoryRecord _oRecord;

        public PropertiesChangedEventArgs()
        {

        }

        public PropertiesChangedEventArgs(paRepositoryRecord record)
        {
            this.Record = record;
        }

        public paRepositoryRecord Record
        {
            get { return this._oRecord; }
            set { this._oRecord = value; }
        }
    }

    public class FlatGridConnectionsFilter : FlatGridFilter
    {
        public FlatGridConnectionsFilter() : base()
        {
            // No implementation required
        }

        /// <summary>
        /// Placeholder {0} sits in brackets as a column name and {1} between * wildcards, so the
        /// phrase matches values containing the search text anywhere.
        /// </summary>
        protected override string GetSearchPhrase()
        {
            return "[{0}] like '*{1}*'";
        }

        protected override string UpdateSearchStringByFormat(string valueToSearch)
        {
            // Capacity starts at the input length; output only grows when characters are escaped,
            // and a null input throws when Length is read.
            StringBuilder sb = new StringBuilder(valueToSearch.Length);
            for (int i = 0; i < valueToSearch.Length; i++)
            {
                char ch = valueToSearch[i];
                // Bracket and wildcard characters are wrapped in brackets so they match literally,
                // and single quotes are doubled so they cannot end the quoted literal; for example
                // a*b'c becomes a[*]b''c.
                switch (ch)
                {
                    case '[':
                    case ']':
                    case '*':
                    case '%':
                    case '#':
                        sb.Append("[")
                          .Append(ch)
                          .Append("]");
                        break;

                    case '\'':
                        // single quote need to be doubled to escape
                        sb.Append("''");
                        break;

                    default:
                        sb.Append(ch);
                        break;

                }
            }
            return sb.ToString();
        }
    }
}
