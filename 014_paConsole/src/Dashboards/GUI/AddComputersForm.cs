/*
 * Lets the user pick network machines or users to add, depending on the provider type. Init fills
 * the left list with names from the ControllersUIManager and skips any name already keyed in the
 * given collection. The add and remove buttons and double-click move cloned items between the left
 * and right lists. OK copies the raw strings from the right list's item tags into Instances and
 * closes with DialogResult.OK. Callers call Init before showing the form and read Instances only
 * after an OK result.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dashboards.Shared;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.General;

namespace Dashboards.GUI
{
    /// <summary>
    /// AddComputersForm class.
    /// </summary>
    public partial class AddComputersForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Private Fields

        /// <summary>
        /// Filled only by ExecuteClick, so it stays null after a cancel unless a caller assigns it.
        /// StringDictionary stores keys in lower case.
        /// </summary>
        private StringDictionary _instances;
        private ProviderType _type;
        protected ListView selectedInstancesList;
        protected ListView instancesList;
        static readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the raw entries returned by the manager, including the part after ';' for users,
        /// which is what gets matched, tagged and returned.
        /// </summary>
        private List<string> _descriptions;
        /// <summary>
        /// The double-click handler matches these two texts to tell the placeholder rows apart from
        /// real entries.
        /// </summary>
        private const string NO_ITEMS_AVAILABLE = "No available machines";
        private const string NO_ITEMS_AVAILABLE_DESCRIPTION = "were found to add.";

        #endregion Private Fields

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="AddComputersForm"/> class.
        /// </summary>
        public AddComputersForm()
        {
            InitializeComponent();

            // Makes closing through the title bar or Escape report Cancel unless ExecuteClick has
            // run.
            DialogResult = DialogResult.Cancel;
            // The "machine" and "user" keys must match the image keys Init passes when it creates
            // items.
            ImageList imageList = new ImageList { ImageSize = new Size(16, 16) };
            imageList.Images.Add("machine", paConsole.UI.Properties.Resources.connected);
            imageList.Images.Add("user", paConsole.UI.Properties.Resources.user);
            this.instancesList.SmallImageList = imageList;
            this.instancesList.LargeImageList = imageList;
            this.instancesList.View = View.List;
            this.selectedInstancesList.SmallImageList = imageList;
            this.selectedInstancesList.LargeImageList = imageList;
            this.selectedInstancesList.View = View.List;
        }


        #endregion Constructors

        #region Public

        #region Public Properties

        /// <summary>
        /// property Instances.
        /// </summary>
        public StringDictionary Instances
        {
            get { return _instances; }
            set { _instances = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Init.
        /// </summary>
        /// <param name="oldInstance"></param>
        /// <param name="type">provider type</param>
        /// <param name="controllersUIManager">server manager</param>
        public void Init(KeyedConfigurationCollection<ControllerInstance> oldInstance, ProviderType type, ControllersUIManager controllersUIManager)
        {
            _logger.Debug("######################################################################");
            _logger.Debug("AddComputersForm.Init() - Enter");
            _type = type;
            // Only Computer and Session change the title, so any other value keeps the designer
            // title "Add Machine".
            switch (type)
            {
                case ProviderType.Computer:
                    this.Text = "Add Machines";
                    break;
                case ProviderType.Session:
                    this.Text = "Add Users";
                    break;
            }

            string[] machines = null;
            _descriptions = new List<string>();
            string[] users = null;
            // Any type other than Computer takes the user branch.
            if (type == ProviderType.Computer)
            {
                machines = controllersUIManager.EnumNetworkMachines();
                _descriptions.AddRange(machines);
            }
            else
            {
                _logger.Debug("AddComputersForm.Init() - before controllersUIManager.EnumMachineUsers()");
                users = controllersUIManager.EnumMachineUsers();
                // For example, ["a;1","b;2"] joins to "a;1,b;2". An empty array joins to "", so
                // the log shows the N/A text.
                string usersJoined = string.Join(",", users);
                if (string.IsNullOrWhiteSpace(usersJoined))
                {
                    usersJoined = "N/A (null or empty)";
                }
                string msg = $"AddComputersForm.Init() - users found: {usersJoined}";
                _logger.DebugFormat(msg);
                _logger.Debug("AddComputersForm.Init() - before _descriptions.AddRange(users)");
                _descriptions.AddRange(users);
            }

            foreach (string machine in _descriptions)
            {

                // The check uses the raw entry, not the parsed display name.
                if (!oldInstance.ContainsKey((string)machine))
                {
                    // Users are shown by their parsed name, but Tag keeps the full raw entry so
                    // ExecuteClick returns the exact string that was listed.
                    ListViewItem l = new ListViewItem((type == ProviderType.Computer) ? machine : ParseUser(machine), (type == ProviderType.Computer) ? "machine" : "user") { Tag = machine };
                    this.instancesList.Items.Add(l);
                }
            }
            // Reached when the manager returned nothing or every entry was already present.
            if (instancesList.Items.Count == 0)
            {
                // The placeholder rows have no Tag.
                this.instancesList.Items.Add(NO_ITEMS_AVAILABLE, "machine");
                this.instancesList.Items.Add(NO_ITEMS_AVAILABLE_DESCRIPTION);
                // The OK button is disabled as well, so an empty choice can't be confirmed with
                // the button.
                this.addMachineBtn.Enabled = addAllMachineBtn.Enabled = removeMachineBtn.Enabled = removeAllMachineBtn.Enabled = executeBtn.Enabled = false;
            }

            _logger.Debug("######################################################################");
        }

        private string ParseUser(string u)
        {
            try
            {
                // Keeps the text before the first ';', so "name;rest" becomes "name". Without a
                // ';', IndexOf returns -1 and Remove throws, so a warning is traced and an empty
                // display name is returned.
                return u.Remove(u.IndexOf(';'));
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, $"Failed to parse user details.\r\nUser before parse: {u}.\r\nError Description: {ex.Message}.");
            }
            return string.Empty;
        }

        private string[] ParseUsers(string[] users)
        {
            // Unlike ParseUser, an entry that fails to parse is left out instead of becoming an
            // empty string.
            List<string> parsed = new List<string>();
            foreach (string u in users)
            {
                try
                {
                    string parsedUserName = u.Remove(u.IndexOf(';'));
                    parsed.Add(parsedUserName);
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Warning, $"Failed to parse user details.\r\nUser before parse: {u}.\r\nError Description: {ex.Message}.");
                }
            }
            return parsed.ToArray();
        }

        #endregion Public Methods

        #endregion Public

        #region Private Methods

        #region Private Event Handlers

        private void ExecuteClick(object sender, EventArgs e)
        {
            // A new dictionary is built on each confirm, so earlier results are discarded.
            this.Instances = new StringDictionary();

            foreach (ListViewItem item in this.selectedInstancesList.Items)
            {
                // Key and value are both the raw tag string. Two tags that differ only by case
                // collide, because StringDictionary lowercases its keys.
                this.Instances.Add(item.Tag as string, item.Tag as string);
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void CancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void AddMachineClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.instancesList.SelectedItems)
            {
                // A ListViewItem can belong to only one ListView, so a clone is added and the
                // original is removed.
                ListViewItem itemToCopy = item.Clone() as ListViewItem;
                this.selectedInstancesList.Items.Add(itemToCopy);
                item.Remove();
            }
        }

        private void AddAllMachineClick(object sender, EventArgs e)
        {
            // Moves every left-hand row, in the same way as AddMachineClick.
            foreach (ListViewItem item in this.instancesList.Items)
            {
                ListViewItem itemToCopy = item.Clone() as ListViewItem;
                this.selectedInstancesList.Items.Add(itemToCopy);
                item.Remove();
            }
        }

        private void RemoveMachineClick(object sender, EventArgs e)
        {
            // This is the reverse of AddMachineClick, returning selected rows to the left list.
            foreach (ListViewItem item in this.selectedInstancesList.SelectedItems)
            {
                ListViewItem itemToCopy = item.Clone() as ListViewItem;
                this.instancesList.Items.Add(itemToCopy);
                item.Remove();
            }
        }

        private void RemoveAllMachineBtnClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.selectedInstancesList.Items)
            {
                ListViewItem itemToCopy = item.Clone() as ListViewItem;
                this.instancesList.Items.Add(itemToCopy);
                item.Remove();
            }
        }

        #endregion Private Event Handlers

        #region KeyDown handling

        /// <summary>
        /// Event handler for key events
        /// </summary>
        /// <remarks>
        /// This was modified by MSDN
        /// <see
        /// cref="http://msdn.microsoft.com/en-us/library/system.windows.forms.form.processcmdkey(v=vs.110).aspx" />
        /// </remarks>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs the same handler as the OK button. Returning true stops the key from reaching
            // the focused control.
            if (keyData == (Keys.Control | Keys.O))
            {
                // CTRL+O - Confirm the selection
                this.ExecuteClick(null, null);

                // Indicates that the character was handled.

                return true;
            }

            // Ctrl+C is taken here to cancel, so it never reaches the lists as a copy command.
            if (keyData == (Keys.Control | Keys.C))
            {
                // CTRL+C - Cancel the dialog
                this.CancelClick(null, null);

                // Indicates that the character was handled.
                return true;
            }

            // All other keys go through normal processing, which includes the form's Accept and
            // Cancel buttons.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion KeyDown handling

        #endregion Private Methods

        private void ListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {

            // Only hooked to the left list. A double-click on empty space gives a null item and
            // does nothing.
            ListViewItem l = instancesList.HitTest(e.Location).Item;
            if (l != null)
            {
                // The comparison ignores case. Skipping the placeholder rows keeps untagged items
                // out of the right list.
                if (string.Compare(l.Text,NO_ITEMS_AVAILABLE,true) == 0 || string.Compare(l.Text,NO_ITEMS_AVAILABLE_DESCRIPTION,true) == 0)
                {
                    return;
                }
                ListViewItem itemToCopy = l.Clone() as ListViewItem;
                this.selectedInstancesList.Items.Add(itemToCopy);
                l.Remove();
            }
        }
    }
}
