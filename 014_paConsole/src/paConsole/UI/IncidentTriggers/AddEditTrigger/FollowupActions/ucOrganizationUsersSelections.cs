/*
 * A user control that lets the user choose organization members for a follow-up action, using two
 * list views. Init loads the members once, with an extra "<All Members>" entry. After that, the
 * add and remove handlers move the same ListViewItem objects between usersList and
 * selectedUsersList. Each item's Name holds the user's Guid, and the handlers parse it back to
 * find the user. Whether a user may be selected depends on the mode. Email mode needs an
 * activated, subscribed user, while push mode needs MobileAlertsEnable. The refresh button starts
 * a cache refresh, and its callback updates names, drops ineligible or vanished selections and
 * raises OrganizationCacheRefreshed.
 */
using CalnoRix.ZalriVio.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using UserManagement.DataContracts.ServiceUser;
using CalnoRix.General;
using CalnoRix.Common;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    public partial class ucOrganizationUsersSelections : UserControl
    {
        /// <summary>
        /// Set by Init; while it is null, the refresh button does nothing.
        /// </summary>
        private paConsoleEngine engine;
        /// <summary>
        /// User data keyed by id, including the "&lt;All Members&gt;" entry. Members missing after
        /// a refresh are never removed from it, so Users can still look up any id that was ever
        /// selected.
        /// </summary>
        private Dictionary<Guid, UserMonitorInfo> allUsersDictionary = new Dictionary<Guid, UserMonitorInfo>();
        /// <summary>
        /// The "&lt;All Members&gt;" entry, which the refresh pass compares by reference so that it
        /// is not removed like a member who has gone.
        /// </summary>
        private UserMonitorInfo adminUser;
        /// <summary>
        /// One ListViewItem per user id. Each item sits in whichever of the two list views
        /// currently holds it.
        /// </summary>
        private Dictionary<Guid, ListViewItem> allUsersList = new Dictionary<Guid, ListViewItem>();
        /// <summary>
        /// Ids of the users shown on the selected side; SelectionCount and Users are derived from
        /// it.
        /// </summary>
        private Dictionary<Guid, ListViewItem> selectedUsersListPrivate = new Dictionary<Guid, ListViewItem>();
        /// <summary>
        /// Makes LoadUsers run only once, so a later Init call only replaces the engine and mode.
        /// </summary>
        private bool usersLoaded;
        /// <summary>
        /// True from the start of a refresh until its callback runs, so clicks during that time
        /// start no second refresh.
        /// </summary>
        private bool asyncRefreshing;
        /// <summary>
        /// False (email mode) unless Init sets it. It picks the eligibility rule used by
        /// GetDisplayName, AddItem and the refresh callback.
        /// </summary>
        private bool isPushNotificationsUsers;
        /// <summary>
        /// Set during disposal so a refresh callback that arrives late returns without touching the
        /// disposed controls.
        /// </summary>
        private bool closing;

        public ucOrganizationUsersSelections()
        {
            InitializeComponent();
        }

        public int SelectionCount
        {
            get
            {
                return selectedUsersListPrivate.Count;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                closing = true;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public event EventHandler RefreshControl;

        private void OnRefreshGroup()
        {
            if (RefreshControl != null)
            {
                RefreshControl(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds a new dictionary on every call. The indexer cannot miss, because AddItem selects
        /// only ids already present in allUsersDictionary, and that dictionary never loses entries.
        /// </summary>
        public Dictionary<Guid, UserMonitorInfo> Users
        {
            get
            {
                var usersDictionary = new Dictionary<Guid, UserMonitorInfo>();
                foreach (var userId in selectedUsersListPrivate.Keys)
                {
                    usersDictionary[userId] = allUsersDictionary[userId];
                }
                return usersDictionary;
            }
        }

        /// <summary>
        /// The mode is stored before LoadUsers because GetDisplayName reads it when it builds the
        /// item text.
        /// </summary>
        public void Init(paConsoleEngine engine, bool isPushNotificationsUsers)
        {
            this.isPushNotificationsUsers = isPushNotificationsUsers;
            this.engine = engine;
            LoadUsers();
        }

        /// <summary>
        /// Leaves the mode as it was, which is email mode unless an earlier call set otherwise.
        /// </summary>
        public void Init(paConsoleEngine engine)
        {
            this.engine = engine;
            LoadUsers();
        }

        private void LoadUsers()
        {
            if (usersLoaded)
            {
                return;
            }

            var users = OrganizationManagerAdapter.OrganizationManager.GetOrgMembers();

            // Adding a dummy user that represents "ALL"
            adminUser = new UserMonitorInfo
            {
                UserId = new Guid("BF2681E5-BC28-4E40-8A63-D3D56C3A68E8"),
                UserName = "<All Members>",
                IsEmailNotificationDisabled = false,
                IsActivated = true,
                MobileAlertsEnable = true,
            };
            // The "<All Members>" entry is added to the same collection that GetOrgMembers
            // returned, and it is loaded like any member.
            users.Add(adminUser);

            foreach (var user in users)
            {
                allUsersDictionary[user.UserId] = user;
                // Image index 0 is the single image in imageList1. The Guid string in Name is what
                // AddItem, RemoveItem and SelectUsers parse back.
                var item = new ListViewItem(GetDisplayName(user), 0) { Name = user.UserId.ToString() };
                allUsersList[user.UserId] = item;
                usersList.Items.Add(item);
            }

            usersLoaded = true;
        }

        /// <summary>
        /// The suffix matches the rule AddItem uses to reject a user. For example, in email mode an
        /// unsubscribed, non-activated user gets " (Unsubscribed)" because that test comes first.
        /// In push mode, MobileAlertsEnable false gives " (No active devices)".
        /// </summary>
        private string GetDisplayName(UserMonitorInfo usr)
        {
            string name = usr.UserName;
            if (!isPushNotificationsUsers &&
                  (usr.IsEmailNotificationDisabled || !usr.IsActivated))
            {
                name += usr.IsEmailNotificationDisabled ? " (Unsubscribed)" : " (Not activated)";
            }
            else if (isPushNotificationsUsers && !usr.MobileAlertsEnable)
            {
                name += " (No active devices)";
            }

            return name;
        }

        private void btnAddUsers_Click(object sender, EventArgs e)
        {
            try
            {
                if (usersList.SelectedItems.Count <= 0)
                {
                    return;
                }
                // The non-short-circuit &= still calls AddItem for every selected item after one
                // fails. A single rejection then picks the warning text for the current mode.
                var allSelectedEmailValidity = true;
                foreach (var selectedItem in usersList.SelectedItems)
                {
                    allSelectedEmailValidity &= AddItem(selectedItem as ListViewItem);
                }
                if (!allSelectedEmailValidity && !isPushNotificationsUsers)
                {
                    MessageBoxEx.Show("Some of the selected ZalriVio users have not yet verified their email addresses" + Environment.NewLine +
                                        "or unsubscribed from email notifications. ZalriVio will only send alerts to verified email addresses." + Environment.NewLine +
                                        "Email address verification can be performed using the File menu > Account Management.",
                        "Email Address/es not Validated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (!allSelectedEmailValidity)
                {
                    MessageBoxEx.Show("Some of the selected ZalriVio users have not yet activated their mobile devices." + Environment.NewLine +
                                        "ZalriVio will only send push notifications to activated devices." + Environment.NewLine +
                                        "Mobile device activation can be performed using the File menu > Account Management.",
                        "Mobile Devices not Activated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred." + Environment.NewLine + "Error Message: " + ex.Message);
            }
        }

        private void AddAllUsers_Click(object sender, EventArgs e)
        {
            try
            {
                var allEmailValidity = true;
                // Every item still on the left is offered to AddItem, so ineligible users stay
                // behind and trigger the warning.
                foreach (ListViewItem item in usersList.Items)
                {
                    allEmailValidity &= AddItem(item as ListViewItem);
                }
                if (!allEmailValidity && !isPushNotificationsUsers)
                {
                    MessageBoxEx.Show("Some ZalriVio users in your organization have not yet verified their email addresses" + Environment.NewLine +
                                        "or unsubscribed from email notifications. ZalriVio will only send alerts to verified email addresses." + Environment.NewLine +
                                        "Email address verification can be performed using the File menu > Account Management.",
                        "Email Address/es not Validated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (!allEmailValidity)
                {
                    MessageBoxEx.Show("Some ZalriVio users in your organization have not yet activated their mobile devices." + Environment.NewLine +
                                    "ZalriVio will only send push notifications to activated devices." + Environment.NewLine +
                                    "Mobile device activation can be performed using the File menu > Account Management.",
                    "Mobile Devices not Activated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred." + Environment.NewLine + "Error Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false for a null item, a Name that does not parse as a Guid, an unknown id or an
        /// ineligible user. It returns true for an eligible user, including one that is already
        /// selected.
        /// </summary>
        private bool AddItem(ListViewItem item)
        {
            if (item == null)
            {
                return false;
            }
            var guid = Guid.Empty;
            try
            {
                guid = new Guid(item.Name);
            }
            catch
            {
                return false;
            }
            UserMonitorInfo user;
            if (!allUsersDictionary.TryGetValue(guid, out user) || (!isPushNotificationsUsers && (user.IsEmailNotificationDisabled || !user.IsActivated)) ||
                (isPushNotificationsUsers && !user.MobileAlertsEnable))
            {
                return false;
            }

            // The guard keeps a second add of the same id from moving the item again.
            if (!selectedUsersListPrivate.ContainsKey(guid))
            {
                usersList.Items.Remove(item);
                selectedUsersList.Items.Add(item);
                selectedUsersListPrivate[guid] = item;
            }

            return true;
        }

        private void removeUsers_Click(object sender, EventArgs e)
        {
            try
            {
                if (selectedUsersList.SelectedItems.Count <= 0)
                {
                    return;
                }

                foreach (ListViewItem selectedItem in selectedUsersList.SelectedItems)
                {
                    RemoveItem(selectedItem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred." + Environment.NewLine + "Error Message: " + ex.Message);
            }
        }

        private void removeAllUsers(object sender, EventArgs e)
        {
            try
            {
                foreach (ListViewItem item in selectedUsersList.Items)
                {
                    RemoveItem(item);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred." + Environment.NewLine + "Error Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Deselects without any eligibility check. The item goes back to the left list only when
        /// its id is in allUsersDictionary, so the item keeps its current text and suffix.
        /// </summary>
        private void RemoveItem(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            var guid = Guid.Empty;
            try
            {
                // An item whose Name does not parse stays where it is.
                guid = new Guid(item.Name);
            }
            catch
            {
                return;
            }
            selectedUsersList.Items.Remove(item);
            selectedUsersListPrivate.Remove(guid);
            UserMonitorInfo user;
            if (!allUsersDictionary.TryGetValue(guid, out user))
            {
                return;
            }
            usersList.Items.Add(item);
        }

        /// <summary>
        /// A double-click adds through the same rules as the button, but a rejected user gets no
        /// warning.
        /// </summary>
        private void usersList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var item = usersList.GetItemAt(e.X, e.Y);
            if (item == null)
            {
                return;
            }

            AddItem(item);
        }

        private void btnRefreshListFromServer_Click(object sender, EventArgs e)
        {
            if (engine == null || asyncRefreshing)
            {
                return;
            }

            asyncRefreshing = true;
            // The callback clears asyncRefreshing, so the flag stays set until that callback runs.
            OrganizationManagerAdapter.OrganizationManager.BeginRefreshCache(BeginRefreshCacheCB);
        }

        private void BeginRefreshCacheCB(object state)
        {
            // The method returns at once when the control is closing or when
            // sxGeneralHelper.QueueSafeInvoke returns true. The rest runs only on a false result.
            if (closing || sxGeneralHelper.QueueSafeInvoke(this, state)) return;

            // Cleared before the work so that an exception caught below still lets the button
            // start another refresh.
            asyncRefreshing = false;
            try
            {
                var users = OrganizationManagerAdapter.OrganizationManager.GetOrgMembers();

                ListViewItem item;
                var refreshedUsersDictionary = new Dictionary<Guid, UserMonitorInfo>();
                foreach (var user in users)
                {
                    refreshedUsersDictionary[user.UserId] = user;
                    allUsersDictionary[user.UserId] = user;
                    // An existing item is reused and only its text changes, whichever list view
                    // holds it. A new member gets a fresh item on the left.
                    if (allUsersList.TryGetValue(user.UserId, out item))
                    {
                        item.Text = GetDisplayName(user);
                    }
                    else
                    {
                        item = new ListViewItem(GetDisplayName(user), 0) { Name = user.UserId.ToString() };
                        allUsersList[user.UserId] = item;
                        usersList.Items.Add(item);
                    }
                    // In email mode, a selected user who is now unsubscribed or not activated is
                    // moved back to the left list.
                    if (!isPushNotificationsUsers)
                    {
                        if (!user.IsActivated || user.IsEmailNotificationDisabled)
                        {
                            if (selectedUsersListPrivate.ContainsKey(user.UserId) && item != null)
                            {
                                RemoveItem(item);
                            }
                            continue;
                        }
                        
                    }

                    // In push mode, a selected user without mobile alerts is moved back the same
                    // way.
                    if (isPushNotificationsUsers && !user.MobileAlertsEnable && selectedUsersListPrivate.ContainsKey(user.UserId) && item != null)
                    {
                        RemoveItem(item);
                        continue;
                    }
                }

                // Only allUsersList and selectedUsersListPrivate change inside this loop, never
                // the dictionary being enumerated. For example, with A, B and "<All Members>"
                // known and only A returned, B's item is taken out of its list view and
                // deselected.
                foreach (var userId in allUsersDictionary.Keys)
                {
                    var user = allUsersDictionary[userId];
                    if (!refreshedUsersDictionary.ContainsKey(userId) && user != this.adminUser)
                    {
                        var isSelected = selectedUsersListPrivate.ContainsKey(userId);

                        if (allUsersList.TryGetValue(userId, out item))
                        {
                            allUsersList.Remove(userId);
                            if (isSelected)
                            {
                                selectedUsersList.Items.Remove(item);
                            }
                            else
                            {
                                usersList.Items.Remove(item);
                            }
                        }
                        selectedUsersListPrivate.Remove(userId);
                    }
                }
                // Raised only when both passes finish; any exception above ends the method
                // silently with no event.
                OnOrganizationCacheRefreshed();
            }
            catch (Exception)
            {
            }
        }

        public event EventHandler OrganizationCacheRefreshed;

        private void OnOrganizationCacheRefreshed()
        {
            if (OrganizationCacheRefreshed != null)
            {
                OrganizationCacheRefreshed(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Needs Init first, because the ids are looked up in allUsersList, which LoadUsers fills.
        /// Ids that fail to parse or are unknown are skipped. Ineligible users are not selected,
        /// and no warning is shown.
        /// </summary>
        internal void SelectUsers(string[] usersIds)
        {
            if (usersIds == null)
            {
                return;
            }

            foreach (var usrId in usersIds)
            {
                var guid = Guid.Empty;
                try
                {
                    guid = new Guid(usrId);
                }
                catch
                {
                    continue;
                }
                ListViewItem item;
                if (allUsersList.TryGetValue(guid, out item))
                {
                    AddItem(item);
                }
            }
        }
    }
}
