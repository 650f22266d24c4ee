/*
 * Runs the organization login-permissions dialog: it lists organization members in a grid with
 * per-member permission check boxes, lets a permitted user add or remove member e-mails, and saves
 * the result as permission bit masks. Init must be called after construction; it starts a cache
 * refresh whose callback, refreshMembersCompleted, rebuilds the BindingList behind the grid and
 * decides whether editing is allowed. Grid events set the _needApply flag, and Apply or OK then
 * pass through ValidateData and UpdateOrganizationMembersPermissions. That method sends the masks
 * to the organization manager and records added, removed and edited members as audit entries whose
 * final status follows the server response.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using paConsole.UI.Dialogs.GalriRa;
using CalnoRix.Collections;
using Auditing;
using Auditing.Interfaces;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CertificatesModel;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;

namespace paConsole.UI.Dialogs
{
    public partial class frmOrganizationProperties : MetroForm
    {
        /// <summary>
        /// Marks that the grid holds unsaved permission or member changes; Apply and OK only send
        /// an update while it is true, and a successful send clears it unless an owner HR update is
        /// pending.
        /// </summary>
        private bool _needApply;
        /// <summary>
        /// True only while Init runs; the grid content-click and formatting handlers return early
        /// while it is set, so they ignore events raised as the grid is being configured.
        /// </summary>
        private bool _isReady;
        /// <summary>
        /// Set by ResetDataSourceMembers when the owner's stored mask lacks the HR bit;
        /// refreshMembersCompleted then pushes one update and clears it, and ValidateData skips its
        /// duplicate check while it is set.
        /// </summary>
        private bool _updateHR;

        private IOrganizationManager _organizationCacheController;

        /// <summary>
        /// Kept so the advanced authentication dialog can be built with the same UI manager that
        /// Init received.
        /// </summary>
        private ZalriVioUIManager uiManager;
        /// <summary>
        /// Data source of the grid; the owner row is kept at index 0, and rows added with the Add
        /// button are also inserted at index 0 until they are reordered.
        /// </summary>
        private BindingList<UserPermissionsInfo> dsUsers = new BindingList<UserPermissionsInfo>();
        private Auditing.Interfaces.IAuditingManager _auditing;
        private bool _isOrganizationUna;

        /// <summary>
        /// Read once when the form is constructed; a null session or account leaves it null, so no
        /// row matches the current user and _isActiveUser stays false.
        /// </summary>
        private UserAccount currentUser = ZalriVioSession.Current?.AccountContext?.Account;

        private AdvancedAuthorizationSettings _advancedAuthorizationSettingsForm;
        private IAdvancedAuthenticationController _advancedAuthenticationController = null;
        /// <summary>
        /// True when the signed-in user's row has the LoginAccessManager bit; it enables the
        /// permission check boxes and the Apply, Add and Remove buttons.
        /// </summary>
        private bool _isActiveUser;
        private bool _isOwner;
        private string _ownerMail;
        private bool _mailSelectedForEdit;
        private bool _isUserNameChanged;
        /// <summary>
        /// Lock object guarding _mailSelectedForEdit and _isUserNameChanged, the two flags that
        /// must both be set before a newly typed e-mail is committed.
        /// </summary>
        private object _syncChanges = new object();
        private const string addOrgMembersActionLogTitle = "Add Organization Members Permissions";
        private const string removeOrgMembersActionLogTitle = "Remove Organization Members Permissions";
        private const string editOrgMembersActionLogTitle = "Edit Organization Members Permissions";
        /// <summary>
        /// Pending audit entries keyed by their action title, so it holds at most one add, one
        /// remove and one edit entry; it is filled while building an update and cleared at the end
        /// of every update attempt that gets past validation.
        /// </summary>
        private Dictionary<string, ActionAuditLogEntry> OrgMembersAuditChangeMap = new Dictionary<string, ActionAuditLogEntry>();
        /// <summary>
        /// Stops ReorderMembers from running again while it is clearing and refilling the data
        /// source.
        /// </summary>
        private bool _isReordering;

        public frmOrganizationProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// _isReady is raised at the start and dropped at the end so grid handlers ignore this
        /// setup. Apply, Add and Remove start disabled and are enabled later by updateCellsActivity
        /// only for a login access manager. The grid is bound to dsUsers before the cache refresh
        /// starts, so the completion callback always has a bound list to fill.
        /// </summary>
        public void Init(paFolderRecord rootFolder, ZalriVioUIManager uiManager, IAuditingManager audit, IAdvancedAuthenticationController advancedAuthenticationController)
        {
            _isOrganizationUna = CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.ZalriVioOfflineOrOnPremises;
            this.btnApply.Enabled = btnAddEmail.Enabled = btnRemove.Enabled = false;
            _isReady = true;

            this.uiManager = uiManager;
            this._auditing = audit;
            _organizationCacheController = OrganizationManagerAdapter.OrganizationManager;

            this.dgvOrgMembers.AutoGenerateColumns = false;
            paFolderRecord orgnizationFolder = rootFolder;

            this.txtName.Text = orgnizationFolder.GetDispalyName();

            _ownerMail = _organizationCacheController?.OrganizationOwner?.Mail;
            // The owner test compares e-mails case-insensitively and is false when the owner mail
            // is null or empty.
            _isOwner = !string.IsNullOrEmpty(_ownerMail) && _ownerMail.Equals(currentUser?.Email, StringComparison.OrdinalIgnoreCase);
            dgvOrgMembers.DataSource = dsUsers;

            // Set inside the callback; if BeginRefreshCache runs the callback before it returns,
            // the flag is already true and the progress spinner is not shown for a refresh that
            // has already finished.
            var cacheInitModeOn = false;

            WaitCallback resultCallBack = x =>
            {
                cacheInitModeOn = true;

                this.refreshMembersCompleted(null);
            };

            if (_organizationCacheController.BeginRefreshCache(resultCallBack) && !cacheInitModeOn)
            {
                ShowRefreshMembersListProgress();
            }

            paConsoleEngine engine = uiManager.Engine;
            // When this flag is set the dialog only displays members: the permission columns are
            // removed, and below the advanced authentication button is hidden. Each removal is
            // guarded by Contains, so a column that is not present is skipped.
            if (_isOrganizationUna)
            {
                ucLabelHeader1.Description = "Use this window to display the current ZalriVio users in your organization.";
                if (dgvOrgMembers.Columns.Contains("IsAllowedForHR"))
                {
                    dgvOrgMembers.Columns.Remove("IsAllowedForHR");
                }
                if (dgvOrgMembers.Columns.Contains(IsRealtimeChecked.Name))
                {
                    dgvOrgMembers.Columns.Remove(IsRealtimeChecked.Name);
                }

                if (dgvOrgMembers.Columns.Contains(IsLoginAccessChecked.Name))
                {
                    dgvOrgMembers.Columns.Remove(IsLoginAccessChecked.Name);
                }
            }

            if (engine.IsOrganizationSAMLEnabled() && dgvOrgMembers.Columns.Contains("IsAllowedForHR"))
            {
                dgvOrgMembers.Columns["IsAllowedForHR"].Visible = false;
            }
            // The advanced authentication button stays enabled only when SettingsHelper confirms
            // ownership for the owner's SID; a missing owner is passed as an empty string.
            if (!SettingsHelper.IsOrganizationOwner(engine.OrganizationSettingsComponent.OrganizationSettings.SecuritySettings.Owner?.Sid ?? string.Empty))
            {
                this.btnAdvancedAuthentication.Enabled = false;
            }
            if (_isOrganizationUna)
            {
                this.btnAdvancedAuthentication.Visible = false;
            }

            // Stored last, so a null controller makes the advanced authentication button do
            // nothing when clicked.
            this._advancedAuthenticationController = advancedAuthenticationController;
            _isReady = false;
        }

        /// <summary>
        /// Shows the spinning progress indicator while the member cache refreshes. When
        /// QueueSafeInvoke returns true the method returns at once, and the body runs only on a
        /// call where it returns false. Errors from setting the control are discarded.
        /// </summary>
        private void ShowRefreshMembersListProgress()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }
            try
            {
                circularProgress1.Visible = circularProgress1.IsRunning = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Toggles a permission check box when its content is clicked, but only for data rows, only
        /// for columns of the disable-checkbox type, and only when that cell is enabled. Disabled
        /// cells keep their value, which is how read-only users and owner rows are kept from
        /// changing.
        /// </summary>
        private void dgvOrgMembers_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_isReady || (e.RowIndex < 0))
            {
                return;
            }

            if (!(dgvOrgMembers.Columns[e.ColumnIndex] is DataGridViewDisableCheckBoxColumn col))
            {
                return;
            }

            var cell = dgvOrgMembers.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewDisableCheckBoxCell;
            if (cell is {Enabled : true})
            {
                cell.IsChecked = !cell.IsChecked;
            }
        }

        /// <summary>
        /// Paints every cell white with gray text, and grays the column headers, while the grid is
        /// disabled. Exceptions thrown during formatting are caught and discarded so painting
        /// continues.
        /// </summary>
        private void dgvOrgMembers_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (_isReady ||
                    (e.RowIndex < 0))
                {
                    return;
                }

                if (!this.dgvOrgMembers.Enabled)
                {
                    e.CellStyle.BackColor = e.CellStyle.SelectionBackColor = Color.White;
                    e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor = Color.Gray;
                    this.dgvOrgMembers.ColumnHeadersDefaultCellStyle.ForeColor = Color.Gray;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Merges cached organization members with e-mails that only exist in the permission map.
        /// Keys are copied into a case-insensitive dictionary, members already cached are removed
        /// from it, and each remaining mail becomes a new UserMonitorInfo with only Mail set.
        /// Example: cache {a@x}, map {A@X, b@x} leaves b@x, so the result is a@x and b@x sorted by
        /// Mail. A null map adds nothing.
        /// </summary>
        private IEnumerable<UserMonitorInfo> CombineUsersBy(Dictionary<string, int> newMembers)
        {
            Dictionary<string, int> dictNewMembers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            if (newMembers != null)
            {
                foreach (KeyValuePair<string, int> kvp in newMembers)
                {
                    dictNewMembers[kvp.Key] = kvp.Value;
                }
            }

            OrgUsersCollection orgUsers = _organizationCacheController.GetOrgMembers();
            foreach (UserMonitorInfo user in orgUsers)
            {
                if (dictNewMembers.ContainsKey(user.Mail))
                {
                    dictNewMembers.Remove(user.Mail);
                }
            }
            foreach (var newMember in dictNewMembers)
            {
                // These placeholders have no UserName or FullName, which is why the save code
                // later leaves them out of the member id list.
                orgUsers.Add(new UserMonitorInfo { Mail = newMember.Key });
            }

            return orgUsers.OrderBy(x => x.Mail);
        }

        /// <summary>
        /// Rebuilds dsUsers from the cache: the stored permission masks are copied
        /// case-insensitively, merged with the members by CombineUsersBy, and each member's mask is
        /// turned into check box flags. Members with a blank e-mail are dropped, and a member
        /// missing from the map gets mask 0, so no box is checked.
        /// </summary>
        private void ResetDataSourceMembers()
        {
            Dictionary<string, int> membersDictionary = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            if (_organizationCacheController?.OrganizationPermissions?.MailsToPermissions != null)
            {
                foreach (KeyValuePair<string, int> kvp in _organizationCacheController.OrganizationPermissions.MailsToPermissions)
                {
                    membersDictionary[kvp.Key] = kvp.Value;
                }
            }

            IEnumerable<UserMonitorInfo> allUsers = CombineUsersBy(membersDictionary);
            dsUsers.Clear();
            foreach (UserMonitorInfo user in allUsers)
            {
                int currentUserPermission = membersDictionary != null && membersDictionary.ContainsKey(user.Mail) ? membersDictionary[user.Mail] : 0;
                UserPermissionsInfo info = new UserPermissionsInfo(user);
                if (!string.IsNullOrWhiteSpace(info.Mail))
                {
                    // The owner row always shows all three permissions whatever is stored. If the
                    // stored mask lacks HR, _updateHR makes refreshMembersCompleted write the
                    // corrected mask back once. Example: a stored mask with only RealTimeDX fails
                    // the HR test, sets _updateHR, and is replaced by RealTimeDX |
                    // LoginAccessManager | HR.
                    if (!string.IsNullOrWhiteSpace(_ownerMail) && _ownerMail.Equals(info.Mail, StringComparison.OrdinalIgnoreCase))
                    {
                        info.IsOwner = true;
                        if ((currentUserPermission & (int)OrgPermissionType.HR) == 0)
                        {
                            _updateHR = true; //HR will be updated if the owner does not have HR permission.
                            info.IsAllowedForHR = true;
                        }

                        currentUserPermission = (int)OrgPermissionType.RealTimeDX | (int)OrgPermissionType.LoginAccessManager | (int)OrgPermissionType.HR;
                    }

                    if ((currentUserPermission & (int)OrgPermissionType.RealTimeDX) != 0)
                    {
                        info.IsRealTimeDX = true;
                    }
                    if ((currentUserPermission & (int)OrgPermissionType.LoginAccessManager) != 0)
                    {
                        info.IsLoginAccessManager = true;
                        // Only here does the signed-in user become an active user, so editing
                        // depends on the current user's own LoginAccessManager bit, or on being
                        // the owner, since the owner's mask was forced above.
                        if (currentUser?.Email?.Equals(user.Mail, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            _isActiveUser = true;
                        }
                    }

                    if ((currentUserPermission & (int)OrgPermissionType.HR) != 0)
                    {
                        info.IsAllowedForHR = true;
                    }

                    // The owner goes to index 0 while the others keep the mail order from
                    // CombineUsersBy.
                    if (info.IsOwner)
                    {
                        dsUsers.Insert(0, info);
                    }
                    else
                    {
                        dsUsers.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// Enables the row's Real-Time DX check box only for an active user; rows without that
        /// column, as when it was removed in Init, are skipped by the type test.
        /// UpdateLoginAccessChecked does the same for the Login Access Manager column.
        /// </summary>
        private void UpdateRealTimeChecked(DataGridViewRow row)
        {
            if (!(row.Cells[IsRealtimeChecked.Name] is DataGridViewDisableCheckBoxCell cell))
            {
                return;
            }
            cell.Enabled = _isActiveUser;
        }

        private void UpdateLoginAccessChecked(DataGridViewRow row)
        {
            if (!(row.Cells[IsLoginAccessChecked.Name] is DataGridViewDisableCheckBoxCell cell))
            {
                return;
            }
            cell.Enabled = _isActiveUser;
        }

        /// <summary>
        /// Applies _isActiveUser to every row's permission check boxes and to the Apply, Add and
        /// Remove buttons; it must run after ResetDataSourceMembers, because that sets the flag and
        /// recreates the rows.
        /// </summary>
        private void updateCellsActivity()
        {
            foreach (DataGridViewRow row in dgvOrgMembers.Rows)
            {
                UpdateRealTimeChecked(row);
                UpdateLoginAccessChecked(row);
            }

            this.btnApply.Enabled = this.btnAddEmail.Enabled = this.btnRemove.Enabled = _isActiveUser;
        }

        /// <summary>
        /// Cache refresh callback, run again through QueueSafeInvoke with the state when that
        /// returns true. Order matters: the list is rebuilt first, then the cells are enabled for
        /// the now-known user, then any pending owner HR correction is sent. Any exception is shown
        /// with its full inner exception chain instead of propagating.
        /// </summary>
        private void refreshMembersCompleted(object state)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, state))
            {
                return;
            }
            try
            {
                this.circularProgress1.Visible = circularProgress1.IsRunning = false;
                ResetDataSourceMembers();
                
                updateCellsActivity();
                // The update is run on a task and its Result is awaited synchronously; _updateHR
                // is cleared afterwards whether or not the save succeeded, so the correction is
                // attempted once per refresh.
                if (_updateHR)
                {
                    //if HR permission true to the owner, need to check HR permission on the Login Service (Server Side) this will happened once
                    bool changed = Task.Run(async () => await UpdateOrganizationMembersPermissions()).Result;
                    _updateHR = false;
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during refresh members.\r\n" + sxDebug.GetRecursiveException(ex), "Refresh members error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closes when nothing is pending, or when the pending update succeeds; a failed validation
        /// or a server error keeps the dialog open with the data still editable.
        /// </summary>
        private async void btnOK_Click(object sender, EventArgs e)
        {
            if (!_needApply || await UpdateOrganizationMembersPermissions()) this.Close();
        }

        /// <summary>
        /// Rebuilds the cached member list from grid rows that have a UserName, skipping rows added
        /// by e-mail only. The cache is reset only when some cached member is no longer in the
        /// grid; additions alone never trigger the reset.
        /// </summary>
        private void UpdateMembers()
        {
            OrgUsersCollection orgUsers = _organizationCacheController.GetOrgMembers();
            Dictionary<string, UserMonitorInfo> oldMembers = new Dictionary<string, UserMonitorInfo>();
            OrgUsersCollection newAllMembers = new OrgUsersCollection();
            foreach (UserPermissionsInfo item in this.dsUsers)
            {
                if (string.IsNullOrEmpty(item?.UserName))// for new member permission never changed since we don't know his name!
                {
                    continue;
                }

                UserMonitorInfo user = item.getMonitorUser();
                newAllMembers.Add(user);
                oldMembers[user.Mail] = user;
            }

            bool needUpdateMembers = false;
            foreach (UserMonitorInfo oldUser in orgUsers)
            {
                if (!oldMembers.ContainsKey(oldUser.Mail))
                {
                    needUpdateMembers = true;
                    break;
                }
            }

            if (needUpdateMembers)
            {
                _organizationCacheController.ResetOrganizationMembers(newAllMembers);
            }
        }

        /// <summary>
        /// Checks every row's e-mail in grid order: it must be present, must pass the e-mail
        /// pattern check, and, unless an owner HR update is pending, must not repeat a previous row
        /// case-insensitively. It stops at the first problem, shows it, then selects that row's
        /// E-mail cell and opens it for editing.
        /// </summary>
        private bool ValidateData()
        {
            bool isValid = true;
            Dictionary<string, int> emailFound = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            string error = "";

            // Row index of the item being checked; emailFound maps each e-mail to the index of its
            // first row.
            int record = 0;
            foreach (UserPermissionsInfo item in dsUsers)
            {
                if (string.IsNullOrEmpty(item.Mail))
                {
                    error = "Email account is mandatory";
                    isValid = false;
                }
                else if (!sxCommonRegex.IsValidEmailAddress(item.Mail))
                {
                    error = "Enter a valid email account: " + item.Mail;
                    isValid = false;
                }
                else if (!_updateHR && emailFound.TryGetValue(item.Mail, out int count))
                {
                    error = "E-Mail " + item.Mail + " already exists";
                    isValid = false;
                    var value = this.dgvOrgMembers.Rows[count].Cells[0].Value?.ToString();
                    if (string.IsNullOrEmpty(value) || value == " ")
                    {
                        record = count;
                    }
                }
                if (!isValid)
                {
                    break;
                }
                emailFound[item.Mail] = record;
                record++;
            }

            if (!isValid)
            {
                DevComponents.DotNetBar.MessageBoxEx.Show(error, "Email account", MessageBoxButtons.OK, MessageBoxIcon.Error);
                var cell = this.dgvOrgMembers.Rows[record].Cells[UserName.Name];
                this.dgvOrgMembers.CurrentCell = cell;
                cell.ReadOnly = false;
                this.dgvOrgMembers.BeginEdit(true);
            }

            return isValid;
        }

        /// <summary>
        /// Saves the grid as permissions: the E-mail column is locked, the data is validated, each
        /// row's check boxes become a bit mask keyed by mail, audit entries are built by comparing
        /// with the cached map, and the masks are sent. Returns false on validation failure or an
        /// unsuccessful server response. Rows without a UserName still get a mask but are left out
        /// of the member id lists.
        /// </summary>
        private async Task<bool> UpdateOrganizationMembersPermissions()
        {
            dgvOrgMembers.Columns[UserName.Name].ReadOnly = true;
            if (!ValidateData())
                return false;

            MultiOrgPermissions multiOrgPermissions = new MultiOrgPermissions();
            List<Guid> adminUsers = new List<Guid>();
            List<Guid> orgMemberUsers = new List<Guid>();
            foreach (UserPermissionsInfo item in this.dsUsers)
            {
                int type = 0;
                if (item.IsAllowedForHR)
                {
                    if (!string.IsNullOrEmpty(item.UserName))// for new member permission never changed since we don't know his name!
                    {
                        adminUsers.Add(item.UserId);
                    }
                    type = type | (int)OrgPermissionType.HR;
                }
                if (item.IsLoginAccessManager)
                {
                    type = type | (int)OrgPermissionType.LoginAccessManager;
                }
                if (item.IsRealTimeDX)
                {
                    type = type | (int)OrgPermissionType.RealTimeDX;
                }
                if (!string.IsNullOrEmpty(item.UserName))// for new member permission never changed since we don't know his name!
                {
                    orgMemberUsers.Add(item.UserId);
                }

                // Each mail gets one mask built from its three flags; a row with no box checked is
                // sent with mask 0 rather than left out.
                multiOrgPermissions.AddOrUpdatePermissions(item.Mail, type);
            }

            // Audit entries describe the difference between the cached masks and the ones about to
            // be sent. With no cached map nothing is recorded, because the added-member scan is
            // inside the non-null branch.
            await _auditing.RunAudit(async () =>
            {
                var oldPermissionsMap = _organizationCacheController?.OrganizationPermissions?.MailsToPermissions;
                var newPermissionsMap = multiOrgPermissions.MailsToPermissions;

                ActionAuditLogEntry addPermissionsAction = null;
                ActionAuditLogEntry removePermissionsAction = null;
                ActionAuditLogEntry editPermissionsAction = null;

                if (oldPermissionsMap != null)
                {
                    // determine removed and modified user members
                    foreach (var newPermission in oldPermissionsMap)
                    {
                        // A cached mail missing from the new map was removed from the grid; its
                        // old permissions are recorded in full as one detail line of the remove
                        // entry.
                        if (!newPermissionsMap.TryGetValue(newPermission.Key, out var newAccessLevel))
                        {
                            // previous users which not exist in new permssion map are removed
                            removePermissionsAction = removePermissionsAction ?? OrgMembersAuditChangeMap.GetOrAdd(removeOrgMembersActionLogTitle, () => ActionAuditLogEntryForOrgMembersPermissionsChanges(removeOrgMembersActionLogTitle));
                            removePermissionsAction.Details.Add(newPermission.Key, PermissionToUiString(newPermission.Value));
                        }
                        else if (newAccessLevel != newPermission.Value)
                        {
                            // existing users which were modified
                            editPermissionsAction = editPermissionsAction ?? ActionAuditLogEntryForOrgMembersPermissionsChanges(editOrgMembersActionLogTitle);
                            OrgMembersAuditChangeMap[editOrgMembersActionLogTitle] = editPermissionsAction;

                            // Only bits that differ are listed. Example: old mask with RealTimeDX
                            // only, new mask with RealTimeDX and LoginAccessManager gives old
                            // "Login access manager - False" and new "Login access manager -
                            // True".
                            GetDetailsForChanges(newPermission.Value, newAccessLevel, out var oldAccessLevelValue, out var newAccessLevelValue);
                            AuditEntryCreator.AddChangeToDetails(editPermissionsAction.Details, newPermission.Key, oldAccessLevelValue, newAccessLevelValue);
                        }
                    }

                    // determine added user members
                    foreach (var newPermission in newPermissionsMap)
                    {
                        if (oldPermissionsMap == null || !oldPermissionsMap.ContainsKey(newPermission.Key))
                        {
                            // users which did not exist in the previous permission map are added
                            addPermissionsAction = addPermissionsAction ?? ActionAuditLogEntryForOrgMembersPermissionsChanges(addOrgMembersActionLogTitle);
                            OrgMembersAuditChangeMap[addOrgMembersActionLogTitle] = addPermissionsAction;
                            addPermissionsAction.Details.Add(newPermission.Key, PermissionToUiString(newPermission.Value));
                        }
                    }
                }

                // Every entry in the map is inserted here, then
                // ProcessUpdatePermissionsRequestResponse sets each one's final status after the
                // server answers.
                foreach (var auditingAction in OrgMembersAuditChangeMap)
                {
                    await _auditing.InsertLogEntry(auditingAction.Value);
                }
            });

            multiOrgPermissions.OrganizationMembers = orgMemberUsers;
            OperationResponse httpResult = _organizationCacheController.UpdateOrgPermissions(multiOrgPermissions);
            bool saveConfigOperationSucceeded = ProcessUpdatePermissionsRequestResponse(httpResult);

            // While an owner HR correction is running, Apply and _needApply are left as they are,
            // so user edits made before the refresh are not marked saved.
            if (!_updateHR)
            {
                this.btnApply.Enabled = _needApply = false;
            }

            // Cleared whatever the response, so entries from this attempt are never reported by
            // the next one.
            OrgMembersAuditChangeMap.Clear();
            return saveConfigOperationSucceeded;
        }

        /// <summary>
        /// Turns the server response into a result and finishes the pending audit entries: on
        /// failure it shows a message, marks each entry Error with the message added as a detail
        /// and returns false; on success it marks each entry Completed and returns true.
        /// </summary>
        private bool ProcessUpdatePermissionsRequestResponse(OperationResponse permissionChangeResponse)
        {
            _ = permissionChangeResponse.Response;
            if (!permissionChangeResponse.Success)
            {
                var errorMessage = "Your changes could not be committed because your ZalriVio configuration server is currently inaccessible.\r\nPlease try again later.";
                DevComponents.DotNetBar.MessageBoxEx.Show(errorMessage, "Error during update permissions members", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (OrgMembersAuditChangeMap != null)
                {
                    foreach (var auditingAction in OrgMembersAuditChangeMap.Values)
                    {
                        auditingAction.Status = ActionStatus.Error;
                        auditingAction.Details.Add("errorMessage", errorMessage);
                        _auditing.InsertLogEntry(auditingAction);
                    }
                }

                return false;
            }

            if (OrgMembersAuditChangeMap != null)
            {
                foreach (var auditingAction in OrgMembersAuditChangeMap.Values)
                {
                    auditingAction.Status = ActionStatus.Completed;
                    _auditing.InsertLogEntry(auditingAction);
                }
            }

            return true;
        }

        /// <summary>
        /// Any click on an enabled permission check box marks the grid as changed and enables
        /// Apply, even when the click does not change the value.
        /// </summary>
        private void dgvOrgMembers_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
            {
                return;
            }

            var cell = dgvOrgMembers.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewDisableCheckBoxCell;
            if (cell is {Enabled: true})
            {
                this.btnApply.Enabled = _needApply = true;
            }
        }

        private void dgvOrgMembers_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

        }

        /// <summary>
        /// Builds a new audit entry for one kind of member change, typed as a Settings object; the
        /// entry id, object id and group id are each a fresh GUID.
        /// </summary>
        private ActionAuditLogEntry ActionAuditLogEntryForOrgMembersPermissionsChanges(string action)
        {
            var auditingAction = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), action);
            auditingAction.ObjectType = "Settings";
            auditingAction.ObjectGuid = Guid.NewGuid().ToString();
            auditingAction.GroupId = Guid.NewGuid().ToString();
            return auditingAction;
        }

        /// <summary>
        /// Describes one permission as "name - True/False" according to whether its bit is set in
        /// the mask. Every type other than RealTimeDX and LoginAccessManager, HR included, is
        /// labeled "Insights".
        /// </summary>
        private string GetPermissionNameString(int permissionMask, OrgPermissionType permissionType)
        {
            string permissionName;
            switch (permissionType)
            {
                case OrgPermissionType.RealTimeDX:
                    permissionName = "Real-Time DX";
                    break;
                case OrgPermissionType.LoginAccessManager:
                    permissionName = "Login access manager";
                    break;
                default:
                    permissionName = "Insights";
                    break;
            }
            var permissionState = (permissionMask & (int)permissionType) != 0 ? "True" : "False";
            var permissionDetailsString = permissionName + " - " + permissionState;
            return permissionDetailsString;
        }

        /// <summary>
        /// Lists all three permissions of a mask in a fixed order. Example: a mask with only
        /// LoginAccessManager set gives "Real-Time DX - False, Login access manager - True,
        /// Insights - False".
        /// </summary>
        private string PermissionToUiString(int permissionMask)
        {
            var permissionsNameStates = new List<string>()
            {
                GetPermissionNameString(permissionMask, OrgPermissionType.RealTimeDX),
                GetPermissionNameString(permissionMask, OrgPermissionType.LoginAccessManager),
                GetPermissionNameString(permissionMask, OrgPermissionType.HR),
            };

            return string.Join(", ", permissionsNameStates);
        }

        /// <summary>
        /// Builds the old and new descriptions for one edited member from the bits that differ
        /// between two masks. The caller passes the old mask first, so here newValue holds the old
        /// mask and oldValue the new one; the helper below swaps them back, so the old list
        /// describes the old mask.
        /// </summary>
        private void GetDetailsForChanges(int newValue, int oldValue, out string oldAccessLevelValue, out string newAccessLevelValue)
        {
            var oldAccessLevelValueList = new List<string>();
            var newAccessLevelValueList = new List<string>();
            GetDetailsStatesChanges(OrgPermissionType.RealTimeDX, newValue, oldValue, oldAccessLevelValueList, newAccessLevelValueList);
            GetDetailsStatesChanges(OrgPermissionType.LoginAccessManager, newValue, oldValue, oldAccessLevelValueList, newAccessLevelValueList);
            GetDetailsStatesChanges(OrgPermissionType.HR, newValue, oldValue, oldAccessLevelValueList, newAccessLevelValueList);
            oldAccessLevelValue = string.Join(", ", oldAccessLevelValueList);
            newAccessLevelValue = string.Join(", ", newAccessLevelValueList);
        }

        /// <summary>
        /// Adds one permission to both lists only when its bit differs between the two masks; equal
        /// bits add nothing, and null lists are skipped.
        /// </summary>
        void GetDetailsStatesChanges(OrgPermissionType type, int newValue, int oldValue, List<string> oldPermissionList, List<string> newPermissionList)
        {
            if ((newValue & (int)type) != (oldValue & (int)type))
            {
                oldPermissionList?.Add(GetPermissionNameString(newValue, type));
                newPermissionList?.Add(GetPermissionNameString(oldValue, type));
            }
        }

        /// <summary>
        /// Opens the advanced authentication settings as a modal dialog and disposes it when
        /// closed; with no controller given to Init the click does nothing.
        /// </summary>
        private void btnAdvancedAuthentication_Click(object sender, EventArgs e)
        {
            if (_advancedAuthenticationController == null)
            {
                return;
            }

            using (_advancedAuthorizationSettingsForm = new AdvancedAuthorizationSettings(_advancedAuthenticationController, uiManager))
            {
                _advancedAuthorizationSettingsForm.ShowDialog();
            }
        }

        /// <summary>
        /// Apply sends only when changes are pending; its result is ignored, since failures have
        /// already been reported to the user.
        /// </summary>
        private async void btnApply_Click(object sender, EventArgs e)
        {
            if (_needApply)
            {
                await UpdateOrganizationMembersPermissions();
            }
        }

        /// <summary>
        /// Sorts the data source by mail with the owner at index 0, the same order
        /// ResetDataSourceMembers produces. Clearing the list recreates the grid rows, so for an
        /// active user both permission check boxes of every row are enabled again afterwards.
        /// </summary>
        private void ReorderMembers()
        {
            if (_isReordering)
            {
                return;
            }
            _isReordering = true;

            List<UserPermissionsInfo> orderedUsers = dsUsers.OrderBy(x => x.Mail).ToList();
            dsUsers.Clear();
            foreach (UserPermissionsInfo user in orderedUsers)
            {
                if (user.IsOwner)
                {
                    dsUsers.Insert(0, user);
                }
                else
                {
                    dsUsers.Add(user);
                }
            }

            if (_isActiveUser)
            {
                // The casts assume both permission columns exist; in the display-only mode Init
                // removes them.
                foreach (DataGridViewRow row in dgvOrgMembers.Rows)
                {
                    ((DataGridViewDisableCheckBoxCell)row.Cells[IsRealtimeChecked.Name]).Enabled = ((DataGridViewDisableCheckBoxCell)row.Cells[IsLoginAccessChecked.Name]).Enabled = true;
                }
            }

            dgvOrgMembers.Refresh();
            _isReordering = false;
        }

        /// <summary>
        /// Commits a newly typed e-mail only after both its end-edit and row-leave events have been
        /// seen on row 0: it ends the edit, reorders the rows, locks the E-mail column and marks
        /// the grid changed. The flags are reset first so a second event does not repeat the work.
        /// It always returns true.
        /// </summary>
        private bool CheckAllSelectedForEdit()
        {
            lock (_syncChanges)
            {
                if (_mailSelectedForEdit && _isUserNameChanged)
                {
                    _mailSelectedForEdit = _isUserNameChanged = false;
                    dgvOrgMembers.EndEdit();
                    ReorderMembers();
                    dgvOrgMembers.Columns[UserName.Name].ReadOnly = true;
                    this.btnApply.Enabled = _needApply = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the bound items of the selected rows; a row not bound to a UserPermissionsInfo
        /// adds a null entry.
        /// </summary>
        public List<UserPermissionsInfo> GetSelectedItems(bool updateState)
        {
            List<UserPermissionsInfo> selectedItems = new List<UserPermissionsInfo>();
            foreach (DataGridViewRow currRow in dgvOrgMembers.SelectedRows)
            {
                selectedItems.Add(currRow.DataBoundItem as UserPermissionsInfo);
            }
            return selectedItems;
        }

        private void displayOwnerUnsupportedPermissionsChange()
        {
            DevComponents.DotNetBar.MessageBoxEx.Show("Permissions of the organization owner cannot be revoked.", "Organization Owner Permissions", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Removes the selected members after a confirmation per e-mail. The owner row is skipped
        /// with a message; answering No stops the whole loop, leaving the remaining selected rows
        /// in place. Each removal marks the grid changed, and any exception is reported with a
        /// short generic message.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (UserPermissionsInfo current in GetSelectedItems(false))
                {
                    if (current.IsOwner)
                    {
                        displayOwnerUnsupportedPermissionsChange();
                        continue;
                    }

                    if (DevComponents.DotNetBar.MessageBoxEx.Show("Are you sure you want to remove Email " + current.Mail + " ?", "Email account", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }

                    dsUsers.Remove(current);
                    this.btnApply.Enabled = _needApply = true;
                }
                if (_isActiveUser)
                {
                    this.btnAddEmail.Enabled = btnApply.Enabled = this.btnOK.Enabled = true;
                }
            }
            catch
            {
                DevComponents.DotNetBar.MessageBoxEx.Show("Error on remove");
            }
        }

        /// <summary>
        /// Cancels edits of the two permission columns on the owner row, so the owner's forced
        /// permissions cannot be changed from the grid.
        /// </summary>
        private void dgvOrgMembers_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
            {
                return;
            }

            UserPermissionsInfo chosenPermissionItem = (dgvOrgMembers.Rows[e.RowIndex].DataBoundItem as UserPermissionsInfo);
            if (chosenPermissionItem == null)
            {
                return;
            }

            if ((e.ColumnIndex == IsLoginAccessChecked.Index || e.ColumnIndex == IsRealtimeChecked.Index) && chosenPermissionItem.IsOwner)
            {
                displayOwnerUnsupportedPermissionsChange();

                e.Cancel = true;
            }
        }

        /// <summary>
        /// New e-mail rows are inserted at index 0, so only an edit on row 0 counts as half of a
        /// new-mail commit; ending an edit on any other row clears both flags and abandons a
        /// pending commit.
        /// </summary>
        private void dgvOrgMembers_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != 0)
            {
                lock (_syncChanges)
                {
                    _mailSelectedForEdit = false;
                    _isUserNameChanged = false;
                }
                return;
            }
            lock (_syncChanges)
            {
                _mailSelectedForEdit = true;
            }
            CheckAllSelectedForEdit();
        }

        /// <summary>
        /// The other half of the new-mail commit: leaving row 0 sets the second flag, and
        /// CheckAllSelectedForEdit commits once the end-edit flag is also set.
        /// </summary>
        private void dgvOrgMembers_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != 0)
            {
                lock (_syncChanges)
                {
                    _mailSelectedForEdit = false;
                    _isUserNameChanged = false;
                }
                return;
            }
            lock (_syncChanges)
            {
                _isUserNameChanged = true;
            }
            CheckAllSelectedForEdit();
        }

        /// <summary>
        /// Adds a blank member at index 0, enables its two permission check boxes and opens its
        /// E-mail cell for typing, so the row-0 rule in the end-edit and row-leave handlers applies
        /// to it. The row has no UserName, so it is sent with a mask but not as a member id.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            var newPermissionItem = new UserPermissionsInfo(new UserMonitorInfo());
            dsUsers.Insert(0, newPermissionItem);

            // The casts assume both permission columns exist, as in the full mode where Init
            // leaves them in the grid.
            DataGridViewRow newCellinRow = dgvOrgMembers.Rows[0];
            ((DataGridViewDisableCheckBoxCell)(newCellinRow.Cells[IsRealtimeChecked.Name])).Enabled = true;
            ((DataGridViewDisableCheckBoxCell)(newCellinRow.Cells[IsLoginAccessChecked.Name])).Enabled = true;

            var cell = newCellinRow.Cells[UserName.Name];
            cell.ReadOnly = false;
            dgvOrgMembers.CurrentCell = cell;
            dgvOrgMembers.BeginEdit(false);
        }

        /// <summary>
        /// Grid row item wrapping one UserMonitorInfo: names and id are read from the wrapped user,
        /// while the three permission flags and IsOwner exist only here and are turned into a mask
        /// when saving.
        /// </summary>
        public class UserPermissionsInfo
        {
            public UserPermissionsInfo(UserMonitorInfo user)
            {
                this._user = user;
                _mail = user.Mail;
            }
            private UserMonitorInfo _user;

            public string FullName { get => _user.FullName; }
            public string UserName { get => _user.UserName; }

            string _mail;
            /// <summary>
            /// The E-mail column is bound to this property, so a typed address is written through
            /// to the wrapped user that getMonitorUser returns.
            /// </summary>
            public string Mail
            {
                get => _mail;
                set
                {
                    _mail = value;
                    _user.Mail = _mail;
                }
            }

            public bool IsAllowedForHR { get; set; }
            public bool IsLoginAccessManager { get; set; }
            public bool IsRealTimeDX { get; set; }
            public Guid UserId { get => _user.UserId; }

            public bool IsOwner { get; set; }

            public UserMonitorInfo getMonitorUser()
            {
                return _user;
            }
        }
    }
}
