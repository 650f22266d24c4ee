/*
 * A WinForms control that lists credentials from the primary key chain in a drop-down list,
 * optionally with a "current user" entry first and an "add new" entry last. Init stores the mode
 * flags, subscribes to the chain's ListChanged event, fills the list through InitCombo, and
 * restores the previous choice from the registry via LoadLastSelected. Every user selection passes
 * through comboItems_SelectedIndexChanged, which raises a cancellable Before event, opens the
 * add-credentials dialog when the add-new entry is picked, and records LastSelected.
 * GetSelectedKeyChainItem writes the chosen key back to the registry, and a static field carries
 * that key between instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;

using Microsoft.Win32;

using DevComponents.DotNetBar;

using CalnoRix.General;
using CalnoRix.Security;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.CalnoRix.Crypto.Decryption;
using CalnoRix.Core.CalnoRix.Crypto.Encryption;

namespace CalnoRix.Controls.Credentials
{
    public class ucKeyChainCombo : UserControl
    {
        /// <summary>
        /// Static, so every instance in the process shares it. It holds the key of the last chosen
        /// credential, or an empty string when a text entry was chosen. LoadLastSelected fills it
        /// and SaveLastSelected persists it; if the registry key is missing it keeps whatever
        /// another instance left there.
        /// </summary>
        private static string _lastSelectedCredentials;

        /// <summary>
        /// Set by Init. It picks the filter used when filling the list, the registry value name,
        /// and the flags passed to the add dialog.
        /// </summary>
        private bool _isCloud;
        private bool _allowSSH;
        private bool _allowSharedCredentials;
        private string _suggestedFriendlyName;
        private KeyChain _keyChain;
        /// <summary>
        /// The last selection that was not the add-new entry. The handler reverts to it when the
        /// Before event is cancelled or when add-new is picked, and the Changed event reports it.
        /// </summary>
        protected object LastSelected;
        /// <summary>
        /// While true, picking the add-new entry reverts the selection but does not open the
        /// dialog; SelectAddNewItem sets it around its assignment.
        /// </summary>
        protected bool ignoreOpenAddItem;
        /// <summary>
        /// While true, comboItems_SelectedIndexChanged returns at once, so rebuilding the list and
        /// resetting the index raise no events and leave LastSelected untouched.
        /// </summary>
        protected bool isRefreshing;

        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.ComboBox comboItems;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;

        public event EventHandler<BeforeSelectedKeyChainChangedEventArgs> BeforeSelectedKeyChainChanged;
        public event EventHandler<SelectedKeyChainChangedEventArgs> SelectedKeyChainChanged;
        public event EventHandler<ComboBoxItemsEventArg> InitializingComboBoxItems;
        public event EventHandler<AddingNewItemToKeyChainEventArgs> OnAddingNewItemToKeyChain;
        public event EventHandler<KeyChainItem> SharedCredentialAdded;

        /// <summary>
        /// Init overwrites this with one of the two caption constants. The handler finds the
        /// add-new entry by comparing text with Equals, so the caption must stay unique among the
        /// list's string entries.
        /// </summary>
        public string sAddNew = "<Add New...>";
        /// <summary>
        /// Computed once per instance from the environment. ValidateCreds and IsCurrentUserSelected
        /// recognise the current-user entry by comparing text against this value.
        /// </summary>
        protected string sCurrentUser = string.Format("Current User ({0}\\{1})", Environment.UserDomainName, Environment.UserName);
        public string EmptySelction = "";

        public const string CredsAddNewItemCation = "<Add New...>";
        public const string CloudCredsAddNewItemCation = "<Add New Cloud Credentials...>";

        /// <summary>
        /// The add-new entry stays off until a caller sets AllowAddNew before Init. The watermark
        /// box is hidden so the combo box shows.
        /// </summary>
        public ucKeyChainCombo()
        {
            InitializeComponent();
            AllowCurrentUser = true;
            AllowAddNew = false;
            ShowWatermark(false);
        }

        private bool _allowCurrentUser;
        [PropertyTab()]
        public bool AllowCurrentUser
        {
            get
            {
                return _allowCurrentUser;
            }
            set
            {
                _allowCurrentUser = value;
            }
        }

        private bool _allowAddNew;
        [PropertyTab()]
        public bool AllowAddNew
        {
            get
            {
                return _allowAddNew;
            }
            set
            {
                _allowAddNew = value;
            }
        }

        public string FriendlyNameSuggested
        {
            get
            {
                return _suggestedFriendlyName;
            }
            set
            {
                _suggestedFriendlyName = value;
            }
        }

        private bool _allowLocalComputerAccounts;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowLocalComputerAccounts
        {
            get
            {
                return _allowLocalComputerAccounts;
            }
            set
            {
                _allowLocalComputerAccounts = value;
            }
        }

        private bool _isSelectLocalComputer = false;
        /// <summary>
        /// Shall we force selecting local computer in KeyChainItemSettingsDialogConsole?
        /// </summary>
        public bool IsSelectLocalCompuer
        {
            get
            {
                return _isSelectLocalComputer;
            }
            set
            {
                _isSelectLocalComputer = value;
            }
        }

        public event EventHandler<EventArgs> LinkReadMoreClicked;

        private KeyChainCloudCredentialType _cloudCredentialTypeFilter;
        public KeyChainCloudCredentialType CloudCredentialTypeFilter
        {
            get
            {
                return _cloudCredentialTypeFilter;
            }
            set
            {
                _cloudCredentialTypeFilter = value;
            }
        }

        /// <summary>
        /// Excludes the trailing add-new entry but counts the current-user entry. For example,
        /// current user + 2 credentials + add new = 4 items, so ItemCount is 3. Math.Max keeps an
        /// empty list at 0.
        /// </summary>
        public int ItemCount
        {
            get
            {
                int count = comboItems.Items.Count;
                if (AllowAddNew)
                {
                    return Math.Max(0, count - 1);
                }
                else
                {
                    return count;
                }
            }
        }

        /// <summary>
        /// Runs the main Init in plain-credential mode and then selects the given item. Setting
        /// SelectedItem goes through the normal SelectedIndexChanged handler, so the Before and
        /// Changed events fire.
        /// </summary>
        public void Init(bool allowLocalComputerAccounts, KeyChainItem item)
        {
            Init(allowLocalComputerAccounts, false, false, false);
            if (item != null)
            {
                comboItems.SelectedItem = item;
            }
        }
        
        public void InitWatermark(string watermark)
        {
            ShowWatermark(false);
        }


        /// <param name="isCloud">Should we init control for cloud credentials?</param>
        /// <param name="allowSSH">For ssh key pairs</param>
        public virtual void Init(bool allowLocalComputerAccounts, bool isCloud = false, bool shouldRemoveShared = false, bool shouldRemoveLocal = false, KeyChainItem keyChain = null, bool allowSSH = false, bool allowSharedCredentials = false)
        {
            // These flags must be set before InitCombo runs, because InitCombo filters on them.
            _isCloud = isCloud;
            _allowSSH = allowSSH;
            _allowSharedCredentials = allowSharedCredentials;

            if (isCloud)
            {
                sAddNew = CloudCredsAddNewItemCation;
            }
            else
            {
                sAddNew = CredsAddNewItemCation;
            }

            AllowLocalComputerAccounts = allowLocalComputerAccounts;

            // Unsubscribing before taking the chain again means repeated Init calls leave a single
            // handler. Without it, each change would rebuild the list once for every earlier Init
            // call.
            if (_keyChain != null)
            {
                _keyChain.ListChanged -= _keyChain_ListChanged;
            }
            _keyChain = KeyChainFactory.PrimaryChain;
            if (_keyChain != null)
            {
                _keyChain.ListChanged += _keyChain_ListChanged;

            }

            // The order matters: InitCombo builds the list and silently selects index 0, and only
            // then is the saved key loaded and matched against the built list.
            InitCombo();
            LoadLastSelected();
            if (ItemCount > 0)
            {
                string currentKey = _lastSelectedCredentials;
                
                // With no saved key (for example, a text entry was chosen last time), the
                // current-user entry is chosen when allowed, otherwise the first item.
                if (string.IsNullOrEmpty(currentKey))
                {
                    if (AllowCurrentUser)
                    {
                        comboItems.SelectedItem = sCurrentUser;
                    }
                    else
                    {
                        comboItems.SelectedIndex = 0;
                    }
                }
                else
                {
                    // A case-insensitive check that the saved key is among the items this mode
                    // shows. A key that was filtered out, for example a cloud item in plain mode,
                    // leaves InitCombo's index-0 choice in place.
                    if (comboItems.Items.OfType<KeyChainItem>().Any(item => string.Compare(item.Key, currentKey, true) == 0))
                    {
                        SelectKeyChain(currentKey);
                    }
                }

                // The selection made here already stands at index 0 most of the time and then
                // raises no SelectedIndexChanged, which is the only other place LastSelected is set.
                LastSelected = comboItems.SelectedItem;
            }
        }

        /// <summary>
        /// Any change in the chain rebuilds the list, which silently resets to index 0. The
        /// previous selection is then set back without isRefreshing, so the handler and its events
        /// run if it differs from the first item.
        /// </summary>
        private void _keyChain_ListChanged(object sender, KeyChainListChangedEventArgs e)
        {
            RefreshItems();
            if (LastSelected != null)
            {
                comboItems.SelectedItem = LastSelected;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own items. Callers in this class call it only after
        /// checking that _keyChain is not null.
        /// </summary>
        public virtual List<KeyChainItem> GetItems()
        {
            return _keyChain.GetItems();
        }

        /// <summary>
        /// Fill the combobox items out of kerychain and should computer be included or not
        /// </summary>
        public virtual void InitCombo()
        {
            // Entries are gathered in the order current user, chain items, add new. Subscribers to
            // InitializingComboBoxItems can then edit the list. Only after that is the list
            // filtered into the combo box.
            comboItems.Items.Clear();
            var arg = new ComboBoxItemsEventArg();

            if (AllowCurrentUser)
            {
                arg.Items.Add(sCurrentUser);
            }

            if (_keyChain != null)
            {
                foreach (KeyChainItem item in GetItems())
                {
                    arg.Items.Add(item);
                }
            }

            if (AllowAddNew)
            {
                arg.Items.Add(sAddNew);
            }

            FireInitializingComboBoxItems(arg);

            // Text entries always pass. Key-chain items pass by mode: cloud mode needs IsCloud and
            // a type equal to CloudCredentialTypeFilter, SSH mode needs IsSSH, and default mode
            // needs neither. Cloud mode wins when both flags are set. For example, a plain, an SSH
            // and a cloud item in default mode show only the plain one.
            foreach (var item in arg.Items)
            {
                var keyChainItem = item as KeyChainItem;
                if (keyChainItem != null)
                {
                    if (_isCloud)
                    {
                        if (keyChainItem.IsCloud)
                        {
                            if (keyChainItem.CloudCredentialType == CloudCredentialTypeFilter)
                            {
                                comboItems.Items.Add(item);
                            }
                        }
                    }
                    else if (_allowSSH)
                    {
                        if (keyChainItem.IsSSH)
                        {
                            comboItems.Items.Add(item);
                        }
                    }
                    else
                    {
                        if (!keyChainItem.IsCloud && !keyChainItem.IsSSH)
                        {
                            comboItems.Items.Add(item);
                        }
                    }
                }
                else
                {
                    comboItems.Items.Add(item);
                }
            }

            // Selects index 0 under isRefreshing, so no events fire and LastSelected keeps its old
            // value.
            if (comboItems.Items.Count > 0)
            {
                isRefreshing = true;
                comboItems.SelectedIndex = 0;
                isRefreshing = false;
            }
        }

        /// <summary>
        /// Refresh the combo items but mark only items associated with the given site.
        /// </summary>
        public virtual void RefreshControlAccordingToSelectedSite(string selectedSiteId = null)
        {
            // The selection is read before Clear wipes it. Reading it through
            // GetSelectedKeyChainItem also saves the key to the registry.
            var selectedItem = GetSelectedKeyChainItem();
            var keepSelectedItem = true;

            comboItems.Items.Clear();
            var arg = new ComboBoxItemsEventArg();

            if (AllowCurrentUser)
            {
                arg.Items.Add(sCurrentUser);
            }

            if (_keyChain != null)
            {
                foreach (KeyChainItem item in GetItems())
                {
                    arg.Items.Add(item);
                }
            }

            if (AllowAddNew)
            {
                arg.Items.Add(sAddNew);
            }

            FireInitializingComboBoxItems(arg);

            foreach (var item in arg.Items)
            {
                var keyChainItem = item as KeyChainItem;
                if (keyChainItem != null)
                {
                    // An item is dropped when both site IDs are non-null and differ ignoring case,
                    // or when its site was deleted. For example, with selectedSiteId "A", an item
                    // with SiteId "b" is dropped, while one with a null SiteId stays. Dropping the
                    // current selection makes the refresh fall back to index 0.
                    if ((selectedSiteId != null && keyChainItem.SiteId != null && !string.Equals(keyChainItem.SiteId, selectedSiteId, StringComparison.InvariantCultureIgnoreCase)) || keyChainItem.IsAssociatedWithDeletedSite)
                    {
                        if (selectedItem != null && keyChainItem.Key == selectedItem.Key)
                        {
                            keepSelectedItem = false;
                        }

                        continue;
                    }

                    if (_isCloud)
                    {
                        if (keyChainItem.IsCloud)
                        {
                            if (keyChainItem.CloudCredentialType == CloudCredentialTypeFilter)
                            {
                                comboItems.Items.Add(item);
                            }
                        }
                    }
                    else if (_allowSSH)
                    {
                        if (keyChainItem.IsSSH)
                        {
                            comboItems.Items.Add(item);
                        }
                    }
                    else
                    {
                        if (!keyChainItem.IsCloud && !keyChainItem.IsSSH)
                        {
                            comboItems.Items.Add(item);
                        }
                    }
                }
                else
                {
                    comboItems.Items.Add(item);
                }
            }

            if (comboItems.Items.Count > 0)
            {
                isRefreshing = true;
                // The selection is restored under isRefreshing, so unlike the ListChanged path
                // this raises no events.
                if (selectedItem != null && keepSelectedItem)
                {
                    comboItems.SelectedItem = selectedItem;
                }
                else
                {
                    comboItems.SelectedIndex = 0;
                }

                isRefreshing = false;
            }
        }

        /// <summary>
        /// Determines if computer being queried is NOT a member of a AD domain.
        /// </summary>
        /// <returns></returns>
        private bool IsNotDomainConnected()
        {
            // GetComputerDomain throws ActiveDirectoryObjectNotFoundException when the machine is
            // not joined to a domain. Any other exception propagates to the caller.
            try
            {
                Domain.GetComputerDomain();
                return false;
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                return true;
            }
        }

        public void RefreshItems()
        {
            // The selection is reset to index 0 without events. Callers that need the old choice
            // must set it back afterwards, as _keyChain_ListChanged does.
            InitCombo();
        }

        public KeyChainItem GetSelectedKeyChainItem()
        {
            // Besides returning the item, this updates the shared static key and writes it to the
            // registry on every call with a selection. A text entry saves an empty key, which
            // makes the next Init pick the current user or the first item. No selection returns
            // null without saving.
            var selectedCredsItem = comboItems.SelectedItem;
            if (selectedCredsItem == null)
            {
                return null;
            }
            if (selectedCredsItem is string)
            {
                _lastSelectedCredentials = string.Empty;
            }
            var item = comboItems.SelectedItem as KeyChainItem;
            if (item != null)
            {
                _lastSelectedCredentials = item.Key;
            }
            SaveLastSelected();
            return item;
        }

        public bool ValidateCreds()
        {
            // No selection counts as valid, and so does the current-user text when allowed. Any
            // other text entry, such as add new, falls through to false.
            var selectedCredsItem = comboItems.SelectedItem;
            if (selectedCredsItem == null)
            {
                return true;
            }
            if (selectedCredsItem is string)
            {
                _lastSelectedCredentials = string.Empty;
                if (AllowCurrentUser)
                {
                    if (string.Compare(selectedCredsItem as string, sCurrentUser, true) == 0)
                    {
                        return true;
                    }
                }
            }
            var item = comboItems.SelectedItem as KeyChainItem;
            if (item != null)
            {
                if (AllowLocalComputerAccounts)
                {
                    // When local accounts are allowed, a domain of "." marks a local account,
                    // which is accepted without the cache check.
                    if (string.Compare(".", item.Creds.UserDomain, true) == 0)
                    {
                        return true;
                    }
                }
                // Every other credential is accepted only if CredentialsCache.Validate accepts it.
                return CredentialsCache.Validate(item.Creds);
            }
            return false;
        }

        protected void comboItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the events fired by programmatic resets while the list is rebuilt.
            if (isRefreshing) return;

            // Selected is null for text entries. Cancelling sets LastSelected back, which
            // re-enters this handler and raises the Before event again for the old item.
            BeforeSelectedKeyChainChangedEventArgs args = new BeforeSelectedKeyChainChangedEventArgs();
            args.Selected = comboItems.SelectedItem as KeyChainItem;
            OnBeforeSelectedKeyChainChanged(args);
            if (args.Cancel)
            {
                comboItems.SelectedItem = LastSelected;
                return;
            }

            // Picking add new first reverts to LastSelected; that nested call raises the events
            // for the old item. The dialog then opens unless suppressed. LastSelected never holds
            // the add-new entry.
            if (comboItems.SelectedItem != null && comboItems.SelectedItem.Equals(sAddNew))
            {
                if (LastSelected != null)
                {
                    SetSelectedObject(LastSelected);
                }

                if (!ignoreOpenAddItem)
                {
                    AddNewItem();
                }
            }
            else
            {
                LastSelected = comboItems.SelectedItem;
            }

            // Raised in both branches. After add new it reports LastSelected, not the add-new
            // text.
            FireSelectedKeyChainChanged();
        }

        private void OnBeforeSelectedKeyChainChanged(BeforeSelectedKeyChainChangedEventArgs e)
        {
            if (BeforeSelectedKeyChainChanged != null)
            {
                BeforeSelectedKeyChainChanged(this, e);
            }
        }

        public virtual bool AddNewItem()
        {
            try
            {
                bool dialogResult = false;
                // The dialog gets this control's mode flags, so it creates cloud, SSH or shared
                // credentials to match the list's filter.
                using (KeyChainItemSettingsDialogConsole dlg = new KeyChainItemSettingsDialogConsole())
                {
                    dlg.AllowLocalComputerAccounts = AllowLocalComputerAccounts;
                    var e = new AddingNewItemToKeyChainEventArgs();
                    FireOnAddingNewItemToKeyChain(e);
                    dlg.Init(null, false, null, _isCloud, _allowSharedCredentials, _allowSSH);

                    dlg.LinkReadMoreClicked += Dlg_LinkReadMoreClicked;
                    if (IsSelectLocalCompuer)
                    {
                        dlg.SetLocalComputerSelected();
                    }
                    if (dialogResult = (dlg.ShowDialog() == DialogResult.OK))
                    {
                        var currentItem = dlg.GetKeyChainItem();
                        // Shared items go to the shared chain, which this control does not watch,
                        // so the list is rebuilt explicitly. Other items go to the primary chain,
                        // the one Init subscribed to.
                        if (currentItem.IsShared)
                        {
                            KeyChainFactory.SharedChain?.AddItem(currentItem, false);

                            FireSharedCrecentialAdded(currentItem);

                            RefreshItems();
                        }
                        else
                        {
                            KeyChainFactory.PrimaryChain.AddItem(currentItem, false);
                        }
                        
                        // Selecting the new item runs the normal handler, so listeners see it as a
                        // user selection.
                        SetSelectedObject(currentItem);
                    }
                }

                return dialogResult;
            }
            catch (CredentialsFriendlyNameException ex)
            {
                var r = MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception ex)
            {
                var r = MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Forwards the dialog's link click with the dialog as sender.
        /// </summary>
        private void Dlg_LinkReadMoreClicked(object sender, EventArgs e)
        {
            if (LinkReadMoreClicked != null)
            {
                LinkReadMoreClicked(sender, e);
            }
        }

        private void FireOnAddingNewItemToKeyChain(AddingNewItemToKeyChainEventArgs e)
        {
            if (OnAddingNewItemToKeyChain != null)
            {
                OnAddingNewItemToKeyChain(this, e);
            }
        }

        private void FireSharedCrecentialAdded(KeyChainItem kcItem)
        {
            SharedCredentialAdded?.Invoke(this, kcItem);
        }

        /// <summary>
        /// Reports LastSelected cast to a credential, which is null when the current-user entry is
        /// selected.
        /// </summary>
        private void FireSelectedKeyChainChanged()
        {
            if (SelectedKeyChainChanged != null)
            {
                SelectedKeyChainChanged(this, new SelectedKeyChainChangedEventArgs()
                {
                    Selected = LastSelected as KeyChainItem
                });
            }
        }

        protected void FireInitializingComboBoxItems(ComboBoxItemsEventArg e)
        {
            if (InitializingComboBoxItems != null)
            {
                InitializingComboBoxItems(this, e);
            }
        }

        public bool IsCurrentUserSelected
        {
            get
            {
                // Matches by display text, so it depends on sCurrentUser being the entry's exact
                // ToString.
                if (comboItems.SelectedItem != null && comboItems.SelectedItem.ToString() == sCurrentUser)
                {
                    return true;
                }
                return false;
            }
        }
        public virtual void SelectKeyChain(string selectedCredsKey)
        {
            // Does nothing on an empty list. The key is looked up in the whole chain, not only
            // among the visible items. An unknown key falls back to the current user (index 0)
            // when allowed, otherwise clears the selection (index -1).
            if (comboItems.Items.Count == 0)
            {
                return;
            }
            var keyChain = _keyChain.GetItem(selectedCredsKey);
            if (keyChain == null)
            {
                if (AllowCurrentUser)
                {
                    comboItems.SelectedIndex = 0;
                }
                else
                {
                    comboItems.SelectedIndex = -1;
                }
            }
            else
            {
                comboItems.SelectedItem = keyChain;
            }
        }

        private void LoadLastSelected()
        {
            try
            {
                // A missing registry key leaves the shared static value unchanged. Cloud and
                // non-cloud lists remember separate values. A missing value becomes an empty
                // string through Convert.ToString.
                using (var sxKey = Registry.CurrentUser.OpenSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    if (sxKey == null)
                    {
                        return;
                    }

                    var valueName = !_isCloud ? @"lastSelectedCreds" : @"lastSelectedCloudCreds";

                    _lastSelectedCredentials = Convert.ToString(sxKey.GetValue(valueName, null));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// CreateSubKey creates the key if it is missing. Registry failures are swallowed, so a
        /// failed save only loses the remembered choice.
        /// </summary>
        private void SaveLastSelected()
        {
            try
            {
                using (var sxKey = Registry.CurrentUser.CreateSubKey(@"Software\CalnoRix\ZalriVio\Preferences"))
                {
                    var valueName = !_isCloud ? @"lastSelectedCreds" : @"lastSelectedCloudCreds";

                    sxKey.SetValue(valueName, _lastSelectedCredentials, RegistryValueKind.String);
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Detaching from the chain keeps it from calling RefreshItems on a disposed control.
            UnRegisterKeyChainEvents();

            base.Dispose(disposing);
        }

        private void UnRegisterKeyChainEvents()
        {
            try
            {
                // A local copy is checked and used, so the field is read once.
                var localKeyChain = _keyChain;
                if (localKeyChain != null)
                {
                    localKeyChain.ListChanged -= _keyChain_ListChanged;
                }
            }
            catch (Exception)
            {

            }
        }

        public bool EnsureItemSelected()
        {
            // Only reports whether anything is selected; the current-user and add-new entries also
            // count. It never changes the selection.
            return comboItems.SelectedIndex > -1;
        }

        public object GetSelectedObject()
        {
            return comboItems.SelectedItem;
        }

        public virtual void SetSelectedObject(object item)
        {
            comboItems.SelectedItem = item;
        }

        public void SelectAddNewItem()
        {
            // The handler still runs: it reverts to LastSelected and raises the Changed event, but
            // does not open the dialog.
            ignoreOpenAddItem = true;
            comboItems.SelectedItem = sAddNew;
            ignoreOpenAddItem = false;
        }

        private void ShowWatermark(bool value)
        {
            // Both children fill the control, and this shows exactly one of them.
            textBoxX1.Visible = value;
            comboItems.Visible = !value;
        }

        /// <summary>
        /// Designer layout. It also wires comboItems_SelectedIndexChanged, which every selection
        /// path in this control relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboItems = new System.Windows.Forms.ComboBox();
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // comboItems
            // 
            this.comboItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboItems.FormattingEnabled = true;
            this.comboItems.Location = new System.Drawing.Point(0, 0);
            this.comboItems.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboItems.Name = "comboItems";
            this.comboItems.Size = new System.Drawing.Size(430, 28);
            this.comboItems.TabIndex = 0;
            this.comboItems.SelectedIndexChanged += new System.EventHandler(this.comboItems_SelectedIndexChanged);
            // 
            // textBoxX1
            // 
            this.textBoxX1.BackColor = System.Drawing.Color.White;
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxX1.DisabledBackColor = System.Drawing.Color.White;
            this.textBoxX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxX1.ForeColor = System.Drawing.Color.Black;
            this.textBoxX1.Location = new System.Drawing.Point(0, 0);
            this.textBoxX1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.PreventEnterBeep = true;
            this.textBoxX1.Size = new System.Drawing.Size(430, 26);
            this.textBoxX1.TabIndex = 2;
            this.textBoxX1.WatermarkFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // ucKeyChainCombo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxX1);
            this.Controls.Add(this.comboItems);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucKeyChainCombo";
            this.Size = new System.Drawing.Size(430, 42);
            this.ResumeLayout(false);
        }
    }
}
