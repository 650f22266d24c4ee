/*
 * A ListView of providers keyed by name, with a status icon and tooltip for each entry. Init or
 * InitChosenMachines fills the list and a name-to-descriptor map. The status setters then mark
 * entries as loading, connected, in error or unavailable, and they repost themselves to the UI
 * thread when called from another thread. A status recorded in machinesIcons is sticky: loading
 * and idle passes skip that name until SafeRemoveMachineFromIcons or a new Init clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dashboards.Shared;
using CalnoRix.ServicesDashboardShared;
using paConsole.UI.Properties;

namespace CalnoRix.ServicesDashboardUI.Controls
{
    public class MachinesList : ListView
    {
        /// <summary>
        /// Keyed by descriptor name. The selection properties look items up by their Text, which
        /// Init sets to that same name.
        /// </summary>
        private Dictionary<string, ProviderDescriptor> m_machines;
        /// <summary>
        /// Name to the last sticky icon key ("instance", "error" or "noAvailable"). Having an entry
        /// here keeps the loading and idle passes from overwriting that item's icon.
        /// </summary>
        private Dictionary<string, string> machinesIcons;

        public MachinesList()
        {
            m_machines = new Dictionary<string, ProviderDescriptor>();
            machinesIcons = new Dictionary<string, string>();

            // These keys must match the ImageKey strings used below, or items show no icon.
            ImageList images = new ImageList { ImageSize = new System.Drawing.Size(16, 16) };
            images.Images.Add("instance", Resources.connected);
            images.Images.Add("loading", Resources.Pending);
            images.Images.Add("error", Resources.not_connected);
            images.Images.Add("noAvailable", Resources.Disabled);
            SmallImageList = images;
	        LargeImageList = images;
	        this.Sorting = SortOrder.Ascending;
	        this.ShowItemToolTips = true;
        }

        public void SetLoadingIcons()
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the caller does not wait for
                // the repaint.
                BeginInvoke(new MethodInvoker(SetLoadingIcons));
                return;
            }
            foreach (ListViewItem i in Items)
            {
                // Only items without a recorded status are switched to the loading icon.
                if (!machinesIcons.ContainsKey(i.Name))
                    i.ImageKey = "loading";
            }
            Refresh();
        }

        public void SetIdleIcons(Dictionary<ProviderDescriptor, ActionResultValue> errors )
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { SetIdleIcons(errors); }));
                return;
            }
            // A null errors argument marks every unrecorded provider as connected. Recording
            // "instance" makes later loading passes skip that provider.
            foreach (ProviderDescriptor desc in m_machines.Values)
            {
                if ((errors == null) || (!errors.ContainsKey(desc)))
                {
                    if (!machinesIcons.ContainsKey(desc.Name) && Items.ContainsKey(desc.Name))
                    {
                        Items[desc.Name].ImageKey = "instance";
                        Items[desc.Name].ToolTipText = "";
                        machinesIcons[desc.Name] = "instance";
                    }
                }
            }
        }

        public void SetMachineAsUnAvailable(ProviderDescriptor ProviderDescriptor)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { SetMachineAsUnAvailable(ProviderDescriptor); }));
                return;
            }
            // Names that are not in the list are ignored.
            if (Items.ContainsKey(ProviderDescriptor.Name))
            {
                Items[ProviderDescriptor.Name].ImageKey = "noAvailable";
                Items[ProviderDescriptor.Name].ToolTipText = "Connection is not available.";
                machinesIcons[ProviderDescriptor.Name] = "noAvailable";
            }
        }

        public void SetGetServicesErrors(Dictionary<ProviderDescriptor, ActionResultValue> errors)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { SetGetServicesErrors(errors); }));
                return;
            }
            
            // Add error symbols to errored providers
            foreach(ProviderDescriptor desc in errors.Keys)
            {
                if (Items.ContainsKey(desc.Name))
                {
                    Items[desc.Name].ImageKey = "error";
                    Items[desc.Name].ToolTipText = errors[desc].ErrorDescription;
                    machinesIcons[desc.Name] = "error";
                }
            }
        }

        public ProviderDescriptor[] SelectedMachines
        {
            get
            {
                // Throws KeyNotFoundException if an item's Text is not a key in m_machines.
                return Items.Cast<ListViewItem>().Where(i => i.Selected).Select(i => m_machines[i.Text]).ToArray();
            }
        }

        public ProviderDescriptor[] CheckedMachines
        {
            get
            {
                return Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => m_machines[i.Text]).ToArray();
            }
        }

        public ProviderDescriptor SelectedMachine
        {
            get
            {
                // Returns null when nothing is selected.
                return Items.Cast<ListViewItem>().Where(i => i.Selected).Select(i => m_machines[i.Text]).FirstOrDefault();
            }
        }

        /// <summary>
        /// Clears all three collections before refilling them. Items start checked and showing the
        /// loading icon. If two descriptors share a name, the later one replaces the earlier one in
        /// the map.
        /// </summary>
        public void Init(ProviderDescriptor[] machines )
        {
            m_machines.Clear();
            machinesIcons.Clear();
            Items.Clear();
            foreach (ProviderDescriptor desc in machines)
            {
                Items.Add(new ListViewItem(desc.Name, "loading") { Checked = true, Name = desc.Name, Tag = desc.Name });
                m_machines[desc.Name] = desc;
            }
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Like Init, but items start with the connected icon, which is not recorded in
        /// machinesIcons. A later SetLoadingIcons will therefore still switch them to loading.
        /// </summary>
        public void InitChosenMachines(ProviderDescriptor[] machines)
        {
            m_machines.Clear();
            machinesIcons.Clear();
            Items.Clear();
            foreach (ProviderDescriptor desc in machines)
            {
                Items.Add(new ListViewItem(desc.Name, "instance") { Checked = true, Name = desc.Name, Tag = desc.Name });
                m_machines[desc.Name] = desc;
            }
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        public bool ContainsMachine(string machineName)
        {
            return m_machines.ContainsKey(machineName);
        }

        /// <summary>
        /// Removing the entry lets the next loading or idle pass change this item's icon again.
        /// </summary>
        internal void SafeRemoveMachineFromIcons(ProviderDescriptor machine)
        {
            if (machinesIcons.ContainsKey(machine.Name))
            {
                machinesIcons.Remove(machine.Name);
            }
        }

        /// <summary>
        /// Returns true when every item has the same checked state, whether all checked or all
        /// unchecked. An empty list also returns true.
        /// </summary>
        internal bool AreAllItemsChecked()
        {
            if (Items.Count > 0 )
            {
                bool result = Items[0].Checked;
                foreach( ListViewItem item in Items)
                {
                    if ( item.Checked != result )
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        internal void CheckAllItems( bool state )
        {

            foreach (ListViewItem item in Items)
            {
                item.Checked = state;
            }
        }
    }
}
