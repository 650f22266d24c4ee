/*
 * Dialog that lets the user move machines or users between an available list and a selected list,
 * then hands the chosen descriptors back to the caller. Init must be called after construction: it
 * fills the left list from the provider, skips names already present in oldInstance and stores
 * each descriptor in its item's Tag. The add and remove buttons move clones of items between the
 * two lists. OK copies the Tags of the right-hand list into Instances and closes with
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dashboards.Shared;
using DevComponents.DotNetBar.Metro;
using CalnoRix.InstalledSoftwareControllerShared;

namespace CalnoRix.InstalledSoftwareControllerUI.Dialogs
{
    public partial class AddMachinesForm : MetroForm
    {
        public AddMachinesForm()
        {
            InitializeComponent();
            // Starting with Cancel means any way of closing other than OK reports Cancel. Both
            // lists share one 16×16 image list, whose keys "machine" and "user" are used when Init
            // creates items.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            var imagesList = new ImageList { ImageSize = new System.Drawing.Size(16, 16) };
            imagesList.Images.Add("machine", paConsole.UI.Properties.Resources.connected);
            imagesList.Images.Add("user", paConsole.UI.Properties.Resources.user);
            instancesList.SmallImageList = imagesList;
            instancesList.LargeImageList = imagesList;
            instancesList.View = System.Windows.Forms.View.Details;

            selectedMachinesList.SmallImageList = imagesList;
            selectedMachinesList.LargeImageList = imagesList;
            selectedMachinesList.View = System.Windows.Forms.View.Details;
        }

        private ProviderType _type;
        private List<ProviderDescriptor> _descriptions;

        /// <summary>
        /// The keys of oldInstance are compared with each descriptor's UniqueName, so only entries
        /// not already present are offered.
        /// </summary>
        public void Init(Dictionary<string, string> oldInstance, ProviderType type)
        {
            _type = type;

            string[] instances = null;
            _descriptions = new List<ProviderDescriptor>();
            ProviderDescriptor[] _instances = null;
            // In machine mode each enumerated network name is wrapped in a new descriptor; in user
            // mode the provider's descriptors are taken as returned.
            if (type == ProviderType.Machine)
            {
                instances = InstalledSoftwareControllerProvider.Provider.EnumNetworkMachines();
                foreach (var inst in instances)
                {
                    _descriptions.Add(new ProviderDescriptor
                    {
                        Name = inst,
                        Type = ProviderType.Machine
                    });
                }
            }
            else
            {
                // Get the logged on users on this machine
                _instances = InstalledSoftwareControllerProvider.Provider.EnumMachineUsers();
                _descriptions = _instances.ToList();
            }

            foreach (var description in _descriptions)
            {
                if (!oldInstance.ContainsKey(description.UniqueName))
                {
                    var item = new ListViewItem(description.UniqueName, _type == ProviderType.Machine ? "machine" : "user");
                    item.Tag = description;
                    instancesList.Items.Add(item);
                }
            }

            // When nothing can be offered, two placeholder rows make up a message, and the OK, add
            // and remove buttons are disabled so the placeholders, which have no Tag, cannot be
            // moved with them.
            if (instancesList.Items.Count == 0)
            {
                instancesList.Items.Add("There are no", "machine");
                instancesList.Items.Add("available items to add.");
                executeBtn.Enabled = addAllMachineBtn.Enabled = addMachineBtn.Enabled =
                removeAllMachineBtn.Enabled = removeMachineBtn.Enabled = false;
            }
        }

        public ProviderDescriptor[] Instances { get; set; }

        /// <summary>
        /// Only the Tag of each row in the right-hand list is read, not its displayed text.
        /// ListViewItem.Clone copies Tag, so descriptors survive the moves between lists.
        /// </summary>
        private void ExecuteBtnClick(object sender, EventArgs e)
        {
            var versions = new List<ProviderDescriptor>();
            foreach (ListViewItem item in selectedMachinesList.Items)
            {
                versions.Add(item.Tag as ProviderDescriptor);
            }

            Instances = versions.ToArray();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelBtnClick(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        #region Items

        /// <summary>
        /// Each selected item is cloned into the other list and the original is removed, because a
        /// ListViewItem can belong to only one ListView at a time.
        /// </summary>
        private void AddMachineBtnClick(object sender, EventArgs e)
        {
            ListViewItem lvChild;
            foreach (ListViewItem lvBase in instancesList.SelectedItems)
            {
                lvChild = lvBase.Clone() as ListViewItem;
                selectedMachinesList.Items.Add(lvChild);
                lvBase.Remove();
            }
        }

        private void AddAllMachineBtnClick(object sender, EventArgs e)
        {
            ListViewItem lvChild;
            foreach (ListViewItem lvBase in instancesList.Items)
            {
                lvChild = lvBase.Clone() as ListViewItem;
                selectedMachinesList.Items.Add(lvChild);
                lvBase.Remove();
            }
        }

        private void RemoveMachineBtnClick(object sender, EventArgs e)
        {
            ListViewItem lvChild;
            foreach (ListViewItem lvBase in selectedMachinesList.SelectedItems)
            {
                lvChild = lvBase.Clone() as ListViewItem;
                instancesList.Items.Add(lvChild);
                lvBase.Remove();
            }
        }

        private void RemoveAllMachineBtnClick(object sender, EventArgs e)
        {
            ListViewItem lvChild;
            foreach (ListViewItem lvBase in selectedMachinesList.Items)
            {
                lvChild = lvBase.Clone() as ListViewItem;
                instancesList.Items.Add(lvChild);
                lvBase.Remove();
            }
        }
        #endregion Items

        /// <summary>
        /// Ctrl+O and Ctrl+C act as OK and Cancel. Returning true stops the key from reaching the
        /// focused control, and other keys go to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.O | Keys.Control))
            {
                ExecuteBtnClick(null, null);
                return true;
            }
            if (keyData == (Keys.C | Keys.Control))
            {
                CancelBtnClick(null, null);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
