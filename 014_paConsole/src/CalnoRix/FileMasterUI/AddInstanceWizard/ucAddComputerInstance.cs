/*
 * Builds a wizard page where the user moves computer names from a list of network machines not yet
 * added (left) to a selection list (right), then hands the selection back as provider descriptors.
 * InitFilesDashbordUC fills the left list, the four button handlers move names between the lists,
 * Validate decides whether the page may be left, and GetFilesDashbordUCResponse turns the right
 * list into the result. The _isEmpty flag is set during init when nothing is left to add, and
 * Validate and CreateProviderDescriptors both read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using CalnoRix.FileMasterUI.Dialogs;
using CalnoRix.FileMasterShared;
using Dashboards.Shared;

namespace CalnoRix.FileMasterUI.AddInstanceWizard
{
    public partial class ucAddComputerInstance : UserControl, CalnoRix.FileMasterUI.Dialogs.IFilesDashboardUC 
    {
        
        

        public ucAddComputerInstance()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IFilesDashboardUC Members

        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            // Both lists share one image list, so the "machine" image key used when adding items
            // shows the same icon in either view.
            this.selectedMachinesList.SmallImageList = this.selectedMachinesList.LargeImageList = this.machinesList.SmallImageList = this.machinesList.LargeImageList = imageList;
            
            
            //...Fetch network machines
            Dictionary<String, String> dict = request.Tag as Dictionary<String, String>;
            
            // request.Tag is read as the machines already added, keyed by name. A missing Tag, or
            // one of another type, becomes an empty dictionary, so every enumerated machine is
            // offered.
            if (dict == null)
            {
                dict = new Dictionary<string, string>();
            }
            
            String[] machines = FilesProvider.Provider.EnumNetworkMachines(ProviderType.Computers);
            String tmp;
            foreach (String machine in machines)
            {
                // Only the key is checked and the dictionary's value is ignored. For example, with
                // machines A, B and C and Tag keys {B}, the left list gets A and C.
                if (!dict.TryGetValue(machine, out tmp))
                {
                    machinesList.Items.Add(machine, "machine");   
                }
            }
            if (machinesList.Items.Count == 0)
            {
                // The message is split over two rows that are ordinary list items. Because
                // _isEmpty is set and all four buttons are disabled, the user can't move these
                // rows into the selection.
                machinesList.Items.Add("All available computers are ", "machine");
                machinesList.Items.Add("already added to the controller.");
                _isEmpty = true;
                addAllMachineBtn.Enabled = addMachineBtn.Enabled = removeMachineBtn.Enabled = removeAllMachineBtn.Enabled = false;      
            }
            

            return "Add Computers";
        }

        private bool _isEmpty = false;
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            // Leaving the page needs at least one selected machine, except when nothing was
            // available, so the wizard can still move past an empty page.
            if (selectedMachinesList.Items.Count == 0 && !_isEmpty)
            {
                return false;
            }
            return true;
        }

        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            return new UcFilesDashboardResponse()
            {
                SelectedInstances = CreateProviderDescriptors()
            };
        }

        private ProviderDescriptor[] CreateProviderDescriptors()
        {
            try
            {
                // When _isEmpty is set, or when building the list throws (the message goes to
                // Trace), the response carries null instead of an array.
                if (!_isEmpty)
                {
                    List<ProviderDescriptor> list = new List<ProviderDescriptor>();

                    ListView.ListViewItemCollection items = selectedMachinesList.Items;
                    foreach (ListViewItem item in items)
                    {
                        // SubItems[0] holds the item's own text, which is the machine name that
                        // the button handlers added.
                        list.Add(new ProviderDescriptor() { Type = ProviderType.Computers, Name = item.SubItems[0].Text });
                    }

                    return list.ToArray();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }

            return null;
        }

        public Control CreateAdvancedControl()
        {
            return null;
        }

        public String GetDescription()
        {
            return "Use this screen to select the machines which you want to manipulate.";
        }

        #endregion

        /// <summary>
        /// The item is added to the other list by its text with the "machine" image key, then
        /// removed from its source list. The other three handlers follow the same pattern, in their
        /// own direction and over their own set of items.
        /// </summary>
        private void addMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in machinesList.SelectedItems)
            {
                this.selectedMachinesList.Items.Add(item.Text, "machine");
                item.Remove();
            }
        }

        private void addAllMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in machinesList.Items)
            {
                this.selectedMachinesList.Items.Add(item.Text, "machine");
                item.Remove();
            }
        }

        private void removeMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in selectedMachinesList.SelectedItems)
            {
                this.machinesList.Items.Add(item.Text, "machine");
                item.Remove();
            }
        }

        private void removeAllMachineBtn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in selectedMachinesList.Items)
            {
                this.machinesList.Items.Add(item.Text, "machine");
                item.Remove();
            }
        }
   



    }
}
