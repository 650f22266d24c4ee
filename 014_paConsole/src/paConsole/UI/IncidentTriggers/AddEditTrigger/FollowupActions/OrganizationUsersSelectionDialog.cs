/*
 * A two-list picker for choosing which organization users a follow-up action targets, with each
 * list item's Tag holding a UserMonitorInfo. Init must run before the form is shown: it fills the
 * available and selected lists, records each item in a lookup keyed by UserId text joined to
 * UserName, and subscribes to OrganizationManager.OrganizationMembersValidated. When that event
 * fires, the handler swaps placeholder entries (keyed by one of two fixed Guids) for the real
 * organization members. The add, remove and double-click handlers move items between the lists and
 * refresh the lookup. After OK, the caller reads Users, which is rebuilt from whatever is in
 * selectedUsersList.
 */
using DevComponents.DotNetBar.Metro;
using CalnoRix.ZalriVio.Client;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using UserManagement.DataContracts.ServiceUser;
using DevComponents.DotNetBar;
using static CalnoRix.ZalriVio.Client.OrganizationManagerAdapter;


namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
    public class OrganizationUsersSelectionDialog : MetroForm
    {

        #region Members
        /// <summary>
        /// Maps UserId.ToString() + UserName to the ListViewItem currently shown for that user in
        /// either list. For example, UserId "1a2b…" and name "bob" give the key "1a2b…bob". Moves
        /// overwrite the entry with the new item rather than removing it.
        /// </summary>
        private Dictionary<string, ListViewItem> _users;
        paConsoleEngine m_Engine = null;
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.ListView usersList;
        private System.Windows.Forms.ColumnHeader MachineColumn;
        private DevComponents.DotNetBar.ButtonX removeAllMachineBtn;
        private DevComponents.DotNetBar.ButtonX executeBtn;
        private DevComponents.DotNetBar.ButtonX cancelBtn;
        private System.Windows.Forms.ColumnHeader MachineColumn1;
        private DevComponents.DotNetBar.ButtonX addAllMachineBtn;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        protected System.Windows.Forms.ListView selectedUsersList;
        private DevComponents.DotNetBar.ButtonX addMachineBtn;
        private DevComponents.DotNetBar.ButtonX removeMachineBtn;
        private System.Windows.Forms.ImageList imageList1;
        #endregion
        #region Ctors
        public OrganizationUsersSelectionDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        private Dictionary<string, ListViewItem> users
        {
            get
            {
                return _users;
            }
            set
            {
                _users = value;
            }
        }


        /// <summary>
        /// Builds a new dictionary on every read, keyed by UserId, from the Tags in
        /// selectedUsersList. Items whose Tag is not a UserMonitorInfo are skipped, and if two
        /// items share a UserId the later one wins. An empty selection gives an empty dictionary.
        /// </summary>
        public Dictionary<Guid, UserMonitorInfo> Users
        {
            get
            {
                Dictionary<Guid, UserMonitorInfo> users = new Dictionary<Guid, UserMonitorInfo>();
                foreach (ListViewItem item in selectedUsersList.Items)
                {
                    UserMonitorInfo monitor = item.Tag as UserMonitorInfo;
                    if (monitor != null)
                    {
                        users[monitor.UserId] = monitor;
                    }
                }
                return users;
            }
        }
        #endregion

        /// <summary>
        /// Both lists must be non-null, because foreach over null throws. Each item uses image
        /// index 0 from imageList1. The lookup is replaced here, but the ListView items are not
        /// cleared.
        /// </summary>
        public void Init(List<UserMonitorInfo> users, List<UserMonitorInfo> selectedUsers,paConsoleEngine engine)
        {
            this.users = new Dictionary<string, ListViewItem>();
            m_Engine = engine;

            foreach (UserMonitorInfo info in users)
            {
                ListViewItem item = new ListViewItem(info.UserName, 0);
                this.users[info.UserId.ToString() + info.UserName] = item;
                item.Tag = info;
                this.usersList.Items.Add(item);
            }

            foreach (UserMonitorInfo info in selectedUsers)
            {
                ListViewItem item = new ListViewItem(info.UserName, 0);
                // If a user appears in both lists, this overwrites the key set by the first loop,
                // so the lookup then points at the selected item.
                this.users[info.UserId.ToString() + info.UserName] = item;
                item.Tag = info;
                this.selectedUsersList.Items.Add(item);
            }

            // Subscribing only after both lists are filled means the handler finds every
            // placeholder key already in the lookup.
            OrganizationManager.OrganizationMembersValidated += organizationManager_OrganizationMembersValidated;
        }

        /// <summary>
        /// Unsubscribes before doing any work, so one subscription from Init yields at most one
        /// pass. Each organization member is matched by name against the two placeholder keys,
        /// formed from a fixed Guid plus the member's UserName. The first key is tried first; the
        /// second is tried only when the first is absent.
        /// </summary>
        private void organizationManager_OrganizationMembersValidated(object sender, EventArgs e)
        {
            OrganizationManager.OrganizationMembersValidated -= organizationManager_OrganizationMembersValidated;
            foreach (var _item in OrganizationManager.GetOrgMembers())
            {
                ListViewItem item;
                if (users.TryGetValue(new Guid("B386D3F2-6838-406F-B6EB-0F5DFA6A0490").ToString() + _item.UserName, out item))
                {
                    UserMonitorInfo mon = item.Tag as UserMonitorInfo;
                    // When the found item has no UserMonitorInfo tag, the member is adopted as its
                    // Tag, so the Guid check below then compares the member's own UserId.
                    if (mon == null)
                    {
                        mon = _item;
                        item.Tag = mon;
                    }
                    // The replacement happens only while the stored tag still carries the fixed
                    // Guid and both the stored entry and the member are activated. Otherwise the
                    // placeholder item is left as it is.
                    if (mon.UserId.CompareTo(new Guid("B386D3F2-6838-406F-B6EB-0F5DFA6A0490")) == 0)
                        if (mon.IsActivated && _item.IsActivated)
                        {
                            this.usersList.Items.Remove(item);
                            users.Remove(new Guid("B386D3F2-6838-406F-B6EB-0F5DFA6A0490").ToString() + _item.UserName);
                            // A new item is created rather than retagging the old one because the
                            // key changes from the fixed Guid to the member's real UserId. The old
                            // key is removed just above.
                            item = new ListViewItem(_item.UserName, 0);
                            this.users[_item.UserId.ToString() + _item.UserName] = item;
                            item.Tag = _item;
                            this.usersList.Items.Add(item);
                        }
                }
                else if (users.TryGetValue(new Guid("9CCEC95D-AF08-415A-BC61-47FEAA845AB4").ToString() + _item.UserName, out item))
                {
                    UserMonitorInfo mon = item.Tag as UserMonitorInfo;
                    if (mon == null)
                    {
                        mon = _item;
                        item.Tag = mon;
                    }
                    // Same replacement as the first branch, but the condition here is that email
                    // notifications are enabled on both the stored entry and the member.
                    if (mon.UserId.CompareTo(new Guid("9CCEC95D-AF08-415A-BC61-47FEAA845AB4")) == 0)
                        if (!mon.IsEmailNotificationDisabled && !_item.IsEmailNotificationDisabled)
                        {
                            this.usersList.Items.Remove(item);
                            users.Remove(new Guid("9CCEC95D-AF08-415A-BC61-47FEAA845AB4").ToString() + _item.UserName);
                            item = new ListViewItem(_item.UserName, 0);
                            this.users[_item.UserId.ToString() + _item.UserName] = item;
                            item.Tag = _item;
                            this.usersList.Items.Add(item);
                        }
                }
            }
        }

        /// <summary>
        /// Every selected item is tried, and a single warning follows the loop if any item was
        /// refused. Any exception is caught and shown in a generic message box.
        /// </summary>
        private void addMachineBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (usersList.SelectedItems.Count > 0)
                {
                    bool bExVerified = true;

                    foreach (ListViewItem item in usersList.SelectedItems)
                    {
                        // &= evaluates MoveToUsersList1 for every item even after the flag turns
                        // false, so one refused item does not stop the others from moving.
                        bExVerified &= MoveToUsersList1(item);
                    }


                    if (!bExVerified)
                    {
                        MessageBoxEx.Show("Some of the selected ZalriVio users have not yet verified their email addresses" +
                        "\r\nor unsubscribed from email notifications. ZalriVio will only send alerts to verified email addresses." +
                        "\r\nEmail address verification can be performed using the File menu > Account Management.", "Email Address/es not Validated", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred.\r\nError Message: " + ex.Message);
            }
        }

        /// <summary>
        /// With an empty usersList the flag stays true and no warning appears. Items still carrying
        /// a fixed placeholder Guid stay behind in usersList.
        /// </summary>
        private void addAllMachineBtn_Click(object sender, EventArgs e)
        {
            try
            {
                bool bVerifiedEx = true;

                foreach (ListViewItem item in usersList.Items)
                {
                    bVerifiedEx &= MoveToUsersList1(item);
                }


                if (!bVerifiedEx)

                    MessageBoxEx.Show("Some ZalriVio users in your organization have not yet verified their email addresses" +
                        "\r\nor unsubscribed from email notifications. ZalriVio will only send alerts to verified email addresses." +
                        "\r\nEmail address verification can be performed using the File menu > Account Management.", "Email Address/es not Validated", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred.\r\nError Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Selected items go back to usersList without any Guid check, so any item can be removed.
        /// </summary>
        private void removeMachineBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (selectedUsersList.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem item in selectedUsersList.SelectedItems)
                    {
                        MoveToUsersList2(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred.\r\nError Message: " + ex.Message);
            }
        }

        private void removeAllMachineBtn_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (ListViewItem item in selectedUsersList.Items)
                {
                    MoveToUsersList2(item);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unexpected error occurred.\r\nError Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Creates a fresh item in usersList and points the lookup at it, the mirror of
        /// MoveToUsersList1. The Tag is expected to be a UserMonitorInfo, since its UserName and
        /// UserId are read.
        /// </summary>
        private void MoveToUsersList2(ListViewItem item)
        {
            if (item == null)
                return;
            UserMonitorInfo selectedUser = item.Tag as UserMonitorInfo;
            selectedUsersList.Items.Remove(item);
            ListViewItem newItem = new ListViewItem(selectedUser.UserName, 0);
            newItem.Tag = selectedUser;
            this.users[selectedUser.UserId.ToString() + selectedUser.UserName] = newItem;
            this.usersList.Items.Add(newItem);
        }


        /// <summary>
        /// Sets OK before closing so the caller can tell to read Users.
        /// </summary>
        private void executeBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Only usersList reacts to double-clicks, and the result is ignored, so a refused item
        /// gives no warning here.
        /// </summary>
        private void usersList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = usersList.GetItemAt(e.X, e.Y);

            if (item != null)
                MoveToUsersList1(item);
        }

        /// <summary>
        /// Returns false and leaves the item where it is when the item is null, its Tag is not a
        /// UserMonitorInfo, or its UserId equals either fixed placeholder Guid. Otherwise the item
        /// is recreated in selectedUsersList, the lookup is updated, and it returns true.
        /// </summary>
        private bool MoveToUsersList1(ListViewItem item)
        {
            if (item == null)
                return false;

            UserMonitorInfo selectedUser = item.Tag as UserMonitorInfo;

            if (selectedUser == null ||
                selectedUser.UserId.CompareTo(new Guid("B386D3F2-6838-406F-B6EB-0F5DFA6A0490")) == 0 ||
                selectedUser.UserId.CompareTo(new Guid("9CCEC95D-AF08-415A-BC61-47FEAA845AB4")) == 0)

                return false;

            this.usersList.Items.Remove(item);

            ListViewItem newItem = new ListViewItem(selectedUser.UserName, 0);
            newItem.Tag = selectedUser;
            this.users[selectedUser.UserId.ToString() + selectedUser.UserName] = newItem;
            this.selectedUsersList.Items.Add(newItem);

            return true;
        }


        /// <summary>
        /// Disposing components also releases imageList1, which was created with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Controls

        /// <summary>
        /// Both lists use List view, ascending sorting and the shared imageList1. cancelBtn carries
        /// DialogResult.Cancel and is the form's CancelButton, so Esc closes the dialog; executeBtn
        /// is the AcceptButton, so Enter triggers OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrganizationUsersSelectionDialog));
            this.usersList = new System.Windows.Forms.ListView();
            this.MachineColumn = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.removeAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.executeBtn = new DevComponents.DotNetBar.ButtonX();
            this.cancelBtn = new DevComponents.DotNetBar.ButtonX();
            this.MachineColumn1 = new System.Windows.Forms.ColumnHeader();
            this.addAllMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.selectedUsersList = new System.Windows.Forms.ListView();
            this.addMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.removeMachineBtn = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // usersList
            // 
            this.usersList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.usersList.BackColor = System.Drawing.Color.White;
            this.usersList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.MachineColumn});
            this.usersList.ForeColor = System.Drawing.Color.Black;
            this.usersList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.usersList.HideSelection = false;
            this.usersList.LargeImageList = this.imageList1;
            this.usersList.Location = new System.Drawing.Point(12, 12);
            this.usersList.Name = "usersList";
            this.usersList.Size = new System.Drawing.Size(191, 236);
            this.usersList.SmallImageList = this.imageList1;
            this.usersList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.usersList.TabIndex = 0;
            this.usersList.UseCompatibleStateImageBehavior = false;
            this.usersList.View = System.Windows.Forms.View.List;
            this.usersList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.usersList_MouseDoubleClick);
            // 
            // MachineColumn
            // 
            this.MachineColumn.Text = "Machine";
            this.MachineColumn.Width = 300;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "user_green.png");
            // 
            // removeAllMachineBtn
            // 
            this.removeAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeAllMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.removeAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.removeAllMachineBtn.Location = new System.Drawing.Point(215, 152);
            this.removeAllMachineBtn.Name = "removeAllMachineBtn";
            this.removeAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeAllMachineBtn.TabIndex = 5;
            this.removeAllMachineBtn.Text = "< Remove All";
            this.removeAllMachineBtn.Click += new System.EventHandler(this.removeAllMachineBtn_Click);
            // 
            // executeBtn
            // 
            this.executeBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.executeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.executeBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.executeBtn.Location = new System.Drawing.Point(346, 263);
            this.executeBtn.Name = "executeBtn";
            this.executeBtn.Size = new System.Drawing.Size(75, 23);
            this.executeBtn.TabIndex = 6;
            this.executeBtn.Text = "&OK";
            this.executeBtn.Click += new System.EventHandler(this.executeBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(427, 263);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 7;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // MachineColumn1
            // 
            this.MachineColumn1.Text = "Machine";
            this.MachineColumn1.Width = 150;
            // 
            // addAllMachineBtn
            // 
            this.addAllMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addAllMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.addAllMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.addAllMachineBtn.Location = new System.Drawing.Point(215, 71);
            this.addAllMachineBtn.Name = "addAllMachineBtn";
            this.addAllMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addAllMachineBtn.TabIndex = 3;
            this.addAllMachineBtn.Text = "Add All >";
            this.addAllMachineBtn.Click += new System.EventHandler(this.addAllMachineBtn_Click);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.usersList);
            this.panelEx1.Controls.Add(this.removeAllMachineBtn);
            this.panelEx1.Controls.Add(this.executeBtn);
            this.panelEx1.Controls.Add(this.addAllMachineBtn);
            this.panelEx1.Controls.Add(this.cancelBtn);
            this.panelEx1.Controls.Add(this.selectedUsersList);
            this.panelEx1.Controls.Add(this.addMachineBtn);
            this.panelEx1.Controls.Add(this.removeMachineBtn);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(517, 297);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.White;
            this.panelEx1.Style.BackColor2.Color = System.Drawing.Color.White;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // selectedUsersList
            // 
            this.selectedUsersList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedUsersList.BackColor = System.Drawing.Color.White;
            this.selectedUsersList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.MachineColumn1});
            this.selectedUsersList.ForeColor = System.Drawing.Color.Black;
            this.selectedUsersList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.selectedUsersList.HideSelection = false;
            this.selectedUsersList.LargeImageList = this.imageList1;
            this.selectedUsersList.Location = new System.Drawing.Point(315, 12);
            this.selectedUsersList.Name = "selectedUsersList";
            this.selectedUsersList.Size = new System.Drawing.Size(187, 236);
            this.selectedUsersList.SmallImageList = this.imageList1;
            this.selectedUsersList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.selectedUsersList.TabIndex = 1;
            this.selectedUsersList.UseCompatibleStateImageBehavior = false;
            this.selectedUsersList.View = System.Windows.Forms.View.List;
            // 
            // addMachineBtn
            // 
            this.addMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.addMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.addMachineBtn.Location = new System.Drawing.Point(215, 42);
            this.addMachineBtn.Name = "addMachineBtn";
            this.addMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.addMachineBtn.TabIndex = 2;
            this.addMachineBtn.Text = "Add >";
            this.addMachineBtn.Click += new System.EventHandler(this.addMachineBtn_Click);
            // 
            // removeMachineBtn
            // 
            this.removeMachineBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.removeMachineBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.removeMachineBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.removeMachineBtn.Location = new System.Drawing.Point(215, 123);
            this.removeMachineBtn.Name = "removeMachineBtn";
            this.removeMachineBtn.Size = new System.Drawing.Size(88, 23);
            this.removeMachineBtn.TabIndex = 4;
            this.removeMachineBtn.Text = "< Remove";
            this.removeMachineBtn.Click += new System.EventHandler(this.removeMachineBtn_Click);
            // 
            // OrganizationUsersSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.executeBtn;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(517, 297);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OrganizationUsersSelectionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Organization Users Selection";
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
