/*
 * List view of machines that shows each machine's connection state through item icons. Init or
 * InitChosenMachines rebuilds the items and the name-to-descriptor map, and the Set methods then
 * change icons and tooltips. Those methods marshal to the UI thread with BeginInvoke when needed,
 * so a call from another thread returns before the update happens. errorsIcons records machines
 * whose icon has been fixed as error, unavailable or connected, and later loading or idle passes
 * leave those machines alone.
 */
using System.Windows.Forms;
using ImageResources = paConsole.UI.Properties.Resources;
using System.Collections.Generic;
using System.Linq;
using Dashboards.Shared;
using CalnoRix.InstalledSoftwareControllerShared;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public class MachinesList : ListView 
    {
        #region Cosntructor
        public MachinesList()
        {
            this.showMachines = new Dictionary<string, ProviderDescriptor>();
            this.errorsIcons = new Dictionary<string,string>();

            // The keys added here are the ImageKey values used below. Sorting keeps items ordered
            // by machine name, and tooltips show error descriptions.
            var imageList = new ImageList() { ImageSize = new System.Drawing.Size(16, 16) };
            imageList.Images.Add("instance", ImageResources.connected);
            imageList.Images.Add("loading", ImageResources.Pending);
            imageList.Images.Add("error", ImageResources.not_connected);
            imageList.Images.Add("noAvailable", ImageResources.Disabled);
            SmallImageList = imageList;
            LargeImageList = imageList;

            Sorting = SortOrder.Ascending;
            ShowItemToolTips = true;
        } 
        #endregion

        #region Delegates
        public void SetLoadingIcons()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { SetLoadingIcons(); }));
            }
            else
            {
                // Only machines without a recorded state switch to the pending icon.
                foreach (ListViewItem item in Items)
                {
                    if (!errorsIcons.ContainsKey(item.Name))
                    {
                        item.ImageKey = "loading";
                    }
                }
                Refresh();
            }
        }

        public void SetIdleIcons(Dictionary<ProviderDescriptor, ActionResultValue> errors)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { SetIdleIcons(errors); }));
            }
            else
            {
                // Machines missing from errors (or every machine, if errors is null) that are not
                // yet recorded become connected with a cleared tooltip. They are then recorded, so
                // later loading passes skip them.
                foreach (var md in showMachines.Values)
                {
                    if (errors == null || !errors.ContainsKey(md))
                    {
                        if (!errorsIcons.ContainsKey(md.Name) && Items.ContainsKey(md.Name))
                        {
                            Items[md.Name].ImageKey = "instance";
                            Items[md.Name].ToolTipText = "";
                            errorsIcons[md.Name] = "instance";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Touches only the record, not the item, and is not marshalled to the UI thread. The icon
        /// changes at the next SetLoadingIcons or SetIdleIcons.
        /// </summary>
        internal void RemoveMachineFromErrors(ProviderDescriptor md)
        {
            if (errorsIcons.ContainsKey(md.Name))
            {
                errorsIcons.Remove(md.Name);
            }
        }

        public void SetMachineAsUnAvailable(ProviderDescriptor ProviderDescriptor)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { SetMachineAsUnAvailable(ProviderDescriptor); }));
            }
            else
            {
                if (Items.ContainsKey(ProviderDescriptor.Name))
                {
                    Items[ProviderDescriptor.Name].ImageKey = "noAvailable";
                    Items[ProviderDescriptor.Name].ToolTipText = "Connection is not available.";
                    errorsIcons[ProviderDescriptor.Name] = "noAvailable";
                }
            }
        }

        /// <summary>
        /// Unlike SetIdleIcons, errors must not be null here. Names not in the list are ignored;
        /// the rest get the error icon, with the result's description as tooltip.
        /// </summary>
        public void SetGetServicesErrors(Dictionary<ProviderDescriptor, ActionResultValue> errors)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { SetGetServicesErrors(errors); }));
            }
            else
            {
                foreach (var md in errors.Keys)
                {
                    if (Items.ContainsKey(md.Name))
                    {
                        Items[md.Name].ImageKey = "error";
                        Items[md.Name].ToolTipText = errors[md].ErrorDescription;
                        errorsIcons[md.Name] = "error";
                    }
                }
            }
        }
        #endregion 

        #region Properties

        /// <summary>
        /// Items are resolved through showMachines, so the order follows the ascending sort by
        /// name.
        /// </summary>
        public ProviderDescriptor[] SelectedMachines
        {
            get { return Items.Cast<ListViewItem>().Where(i => i.Selected).Select(getEnvd).ToArray(); }
        }

        public ProviderDescriptor[] CheckedMachines
        {
            get { return Items.Cast<ListViewItem>().Where(i => i.Checked).Select(getEnvd).ToArray(); }
        }

        /// <summary>
        /// Null when nothing is selected; when several are selected, the first in list order.
        /// </summary>
        public ProviderDescriptor SelectedMachine
        {
            get { return Items.Cast<ListViewItem>().Where(i => i.Selected).Select(getEnvd).FirstOrDefault(); }
        }
        #endregion

        /// <summary>
        /// Resets everything, then adds each machine checked, with the pending icon, keyed and
        /// labelled by name. Duplicate names add two items but only one map entry, and the later
        /// descriptor wins.
        /// </summary>
        public void Init(ProviderDescriptor[] machines)
        {
            showMachines.Clear();
            errorsIcons.Clear();
            Items.Clear();
            foreach (var m in machines)
            {
                Items.Add(new ListViewItem(m.Name, "loading") { Checked = true, Name = m.Name, Tag = m.Name });
                showMachines[m.Name] = m;
            }

            AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Same as Init except items start with the connected icon. errorsIcons is still empty, so
        /// a later SetLoadingIcons turns them to pending.
        /// </summary>
        public void InitChosenMachines(ProviderDescriptor[] machines)
        {
            showMachines.Clear();
            errorsIcons.Clear();
            Items.Clear();
            foreach (var m in machines)
            {
                Items.Add(new ListViewItem(m.Name, "instance") { Checked = true, Name = m.Name, Tag = m.Name });
                showMachines[m.Name] = m;
            }

            AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Maps item name to descriptor for every machine added by the last initialisation.
        /// </summary>
        private Dictionary<string, ProviderDescriptor> showMachines;
        /// <summary>
        /// Machine name to icon key for machines whose state survives SetLoadingIcons. It is
        /// cleared by both initialisers, and per machine by RemoveMachineFromErrors.
        /// </summary>
        private Dictionary<string, string> errorsIcons;

        /// <summary>
        /// Looks up by item text, which the initialisers set to the name. It throws
        /// KeyNotFoundException if the text is not in the map.
        /// </summary>
        private ProviderDescriptor getEnvd(ListViewItem item)
        {
            return showMachines[item.Text];
        }

        /// <summary>
        /// Checks only the map, so it matches exact names from the last initialisation.
        /// </summary>
        public bool ContainsMachine(string machineName)
        {
            return showMachines.ContainsKey(machineName);
        }
    }
}
