/*
 * Lets the user browse network domains and then the machines inside one domain, filtered by
 * server-type flags chosen in a side list. lstItems works in two modes, switched by domainList: a
 * list of domain names, or the machines of selectedDomain, headed by the shared back item.
 * objBrowser supplies both the domains and each domain's server list, and it may report newly
 * discovered domains from another thread. Choosing a filter option re-lists the open domain and
 * raises evntSelectedOptionsChanged. Double-click or Enter opens a domain, returns to the domain
 * list, or raises evntMacineSelected for a machine. Machine selections are collected in
 * lSelectedComputers.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using CalnoRix.API.apiNet;
using CalnoRix.API;
using System.Drawing;
using System;
using System.Linq;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.Metro.ColorTables;
using DevComponents.DotNetBar.Controls;

namespace CalnoRix.Controls
{
    public partial class sxNetBrowser : UserControl
    {
        /// <summary>
        /// Raised after an option item becomes selected; deselecting an option does not raise it.
        /// </summary>
        public event EventHandler evntSelectedOptionsChanged;
        /// <summary>
        /// Raised with the ServerInfo of a machine opened from the machine view.
        /// </summary>
        public event MachineSelectedEventHandler evntMacineSelected;
        /// <summary>
        /// Source of the domain collection, of the AllOptions mask and of each domain's filtered
        /// server list.
        /// </summary>
        private sxNetworkBrowser objBrowser;
        /// <summary>
        /// The one "back" entry placed first in the machine view; handlers recognise it by
        /// reference, so it is built once and reused.
        /// </summary>
        private ListViewItem bckItem;
        /// <summary>
        /// Empty while the domain list is shown; option changes re-list machines only when this is
        /// non-empty.
        /// </summary>
        private string selectedDomain;
        /// <summary>
        /// Flags offered in the option list; SelectedOptions returns this whole mask when the "All"
        /// entry is selected.
        /// </summary>
        private SV_101_TYPES ServerFilter;
        /// <summary>
        /// Machines currently selected in the machine view, kept up to date from selection events;
        /// InitializeDomainList clears it.
        /// </summary>
        private System.Collections.Generic.List<ServerInfo> lSelectedComputers;
        /// <summary>
        /// Extra flags hidden from the option list, on top of those from default_options.
        /// </summary>
        private SV_101_TYPES excluded;
        /// <summary>
        /// True while lstItems lists domains, false while it lists the machines of one domain.
        /// </summary>
        private bool domainList = true;

        /// <summary>
        /// Returns the internal list itself, so callers see later selection changes.
        /// </summary>
        public System.Collections.Generic.List<ServerInfo> SelectedComputers
        {
            get { return lSelectedComputers; }
        }
        public string sSelectedDomain { get { return selectedDomain; } }

        /// <summary>
        /// InitializeComponent must run first, because Initialize fills the designer-created lists;
        /// excluded is reset before the options are built from it.
        /// </summary>
        public sxNetBrowser()
        {
            InitializeComponent();
            excluded = 0;
            Initialize();
        }

        /// <summary>
        /// Order matters: the selection list must exist before InitializeDomainList clears it, and
        /// objBrowser must exist before InitializeOptions reads AllOptions. The back item is only
        /// needed once a domain is opened.
        /// </summary>
        private void Initialize()
        {
            lSelectedComputers = new List<ServerInfo>();
            objBrowser = new sxNetworkBrowser();
            objBrowser.DomainDiscovered += new DomainDiscoveredEventHandler(objBrowser_DomainDiscovered);
            InitializeOptions();
            InitializeDomainList();
            bckItem = new ListViewItem();
            bckItem.Text = "";
            bckItem.ImageIndex = 0;
            bckItem.ToolTipText = "Back to domain list";
        }
        /// <summary>
        /// May be called off the UI thread; it then re-posts itself through BeginInvoke and
        /// returns. If the control has no window handle yet, the notification is dropped.
        /// </summary>
        private void objBrowser_DomainDiscovered(object sender, DomainDiscoveredEventArgs arg)
        {
            if (this.InvokeRequired) // not on GUI thread
            {
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(new DomainDiscoveredEventHandler(objBrowser_DomainDiscovered), new object[] { sender, arg });
                }
                return;
            }
            // A domain found while machines are shown is not added now; the domain list is rebuilt
            // from objBrowser.Domains when the user goes back.
            if (domainList)
            {
                ListViewItem d = new ListViewItem();
                d.Text = arg.oDomain.Name;
                d.ImageIndex = 0;
                ListViewItem l = lstItems.Items.Add(d);
            }
        }
        /// <summary>
        /// Rebuilds the option list: ServerFilter is AllOptions with default_options and
        /// ExcludedOptions removed, and every enum member whose bits all lie in ServerFilter is
        /// listed. The rebuild clears any current option selection.
        /// </summary>
        private void InitializeOptions()
        {
            lstOptions.Items.Clear();
            Array al = Enum.GetValues(typeof(SV_101_TYPES));
            SV_101_TYPES exc = default_options() | ExcludedOptions;
            ServerFilter = objBrowser.AllOptions & (~exc);

            // The first entry carries all bits set; the caption, description and SelectedOptions
            // treat it as "All" only where it equals SV_TYPE_ALL.
            DisplayOption(unchecked((SV_101_TYPES)(-1)));
            foreach (SV_101_TYPES en in al)
            {
                // Example: with ServerFilter = SERVER | NT, the SERVER entry is listed and
                // WORKSTATION is not; a member with even one bit outside the mask is skipped.
                if ((ServerFilter & en) == en) //display only options that are in serverFilter
                {
                    DisplayOption(en);
                }
            }
        }
        /// <summary>
        /// The flag goes into Tag so SelectedOptions can read it back; values with no switch case
        /// get an empty caption and tooltip.
        /// </summary>
        private void DisplayOption(SV_101_TYPES value)
        {
            ListViewItem item = new ListViewItem();
            item.Text = GetCaption(value);
            item.ToolTipText = GetDescription(value);
            item.Tag = value;
            lstOptions.Items.Add(item);
        }
        /// <summary>
        /// Switches to domain mode and resets the domain and the machine selection; single
        /// selection because only one domain can be opened at a time.
        /// </summary>
        private void InitializeDomainList()
        {
            selectedDomain = "";
            lSelectedComputers.Clear();
            domainList = true;
            lstItems.MultiSelect = false;
            lstItems.Items.Clear();
            foreach (sxDomainBrowser dom in objBrowser.Domains.SafeIterator())
            {
                ListViewItem dItem = new ListViewItem();
                dItem.Text = dom.Name;
                dItem.ImageIndex = 0;
                lstItems.Items.Add(dItem);
            }
        }
        /// <summary>
        /// Switches to machine mode for sDomain, which must match a key of objBrowser.Domains.
        /// SelectedOptions is passed as the filter; with no option selected it is 0.
        /// </summary>
        private void DisplayItemsInDomain(string sDomain)
        {
            selectedDomain = sDomain;
            domainList = false;
            lstItems.MultiSelect = true;
            lstItems.Items.Clear();
            // The back item goes first so the user can always return; the selection handlers and
            // GetDisplayedMachines skip it.
            lstItems.Items.Add(bckItem);
            foreach (ServerInfo Server in objBrowser.Domains[sDomain].Select(SelectedOptions))
            {
                ListViewItem item = new ListViewItem();
                item.Text = Server.sName;
                item.ImageIndex = 1;
                // The ServerInfo in Tag is what the selection tracking, GetDisplayedMachines and
                // evntMacineSelected hand out.
                item.Tag = Server;
                item.ToolTipText = GetToolTipForServer(Server);
                ListViewItem l = lstItems.Items.Add(item);
            }
        }
        /// <summary>
        /// Three lines: name, comment, then OS with version major.minor in parentheses and no space
        /// before it, e.g. major 6 and minor 1 end the last line with "(6.1)".
        /// </summary>
        private string GetToolTipForServer(ServerInfo server)
        {
            string retVal = server.sName + Environment.NewLine;
            retVal += server.sComment + Environment.NewLine;
            retVal += server.sOS + "(" + server.iVersionMajor.ToString() + "." + server.iVersionMinor.ToString() + ")";
            return retVal;
        }
        /// <summary>
        /// The option list is rebuilt only when the value actually changes, so setting the same
        /// mask keeps the user's option selection.
        /// </summary>
        public SV_101_TYPES ExcludedOptions
        {
            get { return excluded; }
            set
            {
                bool b = (excluded != value);
                excluded = value;
                if (b)
                    InitializeOptions();
            }
        }

        /// <summary>
        /// Maps a single flag to the option text; combined masks and unknown values give an empty
        /// string.
        /// </summary>
        private string GetCaption(SV_101_TYPES option)
        {
            string retVal = "";
            switch (option)
            {
                case SV_101_TYPES.SV_TYPE_ALL:
                    retVal = "All";
                    break;
                case (SV_101_TYPES.SV_TYPE_XENIX_SERVER):
                    retVal = "Xenix Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_OSF):
                    retVal = "Server OSF";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_VMS):
                    retVal = "Server VMS";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER):
                    retVal = "Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_WORKSTATION):
                    retVal = "All workstations";
                    break;
                case (SV_101_TYPES.SV_TYPE_TERMINALSERVER):
                    retVal = "Terminal Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_WFW):
                    retVal = "Windows for Workgroups";
                    break;
                case (SV_101_TYPES.SV_TYPE_WIN95_PLUS):
                    retVal = "Windows";
                    break;
                case (SV_101_TYPES.SV_TYPE_NT):
                    retVal = "NT";
                    break;
                case (SV_101_TYPES.SV_TYPE_POTENTIAL_BROWSER):
                    retVal = "Potential browser";
                    break;
                case (SV_101_TYPES.SV_TYPE_BACKUP_BROWSER):
                    retVal = "Backup Browser";
                    break;
                case (SV_101_TYPES.SV_TYPE_MASTER_BROWSER):
                    retVal = "Master browser";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_MASTER):
                    retVal = "Domain Master";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_MEMBER):
                    retVal = "Domain Member";
                    break;
                case (SV_101_TYPES.SV_TYPE_LOCAL_LIST_ONLY):
                    retVal = "Local List Only";
                    break;
                case (SV_101_TYPES.SV_TYPE_PRINTQ_SERVER):
                    retVal = "Print queue";
                    break;
                case (SV_101_TYPES.SV_TYPE_DIAL_IN):
                    retVal = "Dial-in Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_CTRL):
                    retVal = "Primary domain controller";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_BAKCTRL):
                    retVal = "Backup domain controller";
                    break;
                case (SV_101_TYPES.SV_TYPE_TIME_SOURCE):
                    retVal = "Time" + "source Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_AFP):
                    retVal = "AFP Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_NOVELL):
                    retVal = "Novell server";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_ENUM):
                    retVal = "The primary domain";
                    break;
                case (SV_101_TYPES.SV_TYPE_ALTERNATE_XPORT):
                    retVal = "Alternate Xport";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_NT):
                    retVal =  "NT Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_SQLSERVER):
                    retVal = "SQL Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_DFS):
                    retVal = "DFS";
                    break;
                case (SV_101_TYPES.SV_TYPE_CLUSTER_NT):
                    retVal = "Server clusters";
                    break;
                case (SV_101_TYPES.SV_TYPE_CLUSTER_VS_NT):
                    retVal = "Cluster virtual servers";
                    break;
                case (SV_101_TYPES.SV_TYPE_DCE):
                    retVal = "DCE";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_MFPN):
                    retVal = "MFPN Server";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Longer text shown as the option's tooltip; unmatched values give an empty string.
        /// </summary>
        private string GetDescription(SV_101_TYPES option)
        {
            string retVal = "";
            switch (option)
            {
                case SV_101_TYPES.SV_TYPE_ALL:
                    retVal = "No Filter";
                    break;
                case (SV_101_TYPES.SV_TYPE_XENIX_SERVER):
                    retVal = "Any server that is a Xenix server";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_OSF):
                    retVal = "Server OSF";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_VMS):
                    retVal = "Server VMS";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER):
                    retVal = "All machines that run the Server service";
                    break;
                case (SV_101_TYPES.SV_TYPE_WORKSTATION):
                    retVal = "All workstations";
                    break;
                case (SV_101_TYPES.SV_TYPE_TERMINALSERVER):
                    retVal = "A server running the Terminal Server service";
                    break;
                case (SV_101_TYPES.SV_TYPE_WFW):
                    retVal = "Any machine that runs Windows for Workgroups";
                    break;
                case (SV_101_TYPES.SV_TYPE_WIN95_PLUS):
                    retVal = "A machine that runs Windows";
                    break;
                case (SV_101_TYPES.SV_TYPE_NT):
                    retVal = "A workstation or server";
                    break;
                case (SV_101_TYPES.SV_TYPE_POTENTIAL_BROWSER):
                    retVal = "Any machine that can run the browser service";
                    break;
                case (SV_101_TYPES.SV_TYPE_BACKUP_BROWSER):
                    retVal = "A machine that runs a browser service as backup";
                    break;
                case (SV_101_TYPES.SV_TYPE_MASTER_BROWSER):
                    retVal = "A machine that runs the master browser service";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_MASTER):
                    retVal = "A machine that runs the domain master browser";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_MEMBER):
                    retVal = "Any machine that is LAN Manager 2.x domain member";
                    break;
                case (SV_101_TYPES.SV_TYPE_LOCAL_LIST_ONLY):
                    retVal = "Any machine maintained in a list by the browser. " +
                    "This has meaning only on the master browser (or on a machine that has been the master browser in the past). " +
                    "The master browser is the machine that currently has rights to determine which machines can be servers or workstations on the network";
                    break;
                case (SV_101_TYPES.SV_TYPE_PRINTQ_SERVER):
                    retVal = "Any machine that shares a print queue";
                    break;
                case (SV_101_TYPES.SV_TYPE_DIAL_IN):
                    retVal = "Any server that runs a dial-in service";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_CTRL):
                    retVal = "A server that is primary domain controller";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_BAKCTRL):
                    retVal = "Any server that is a backup domain controller";
                    break;
                case (SV_101_TYPES.SV_TYPE_TIME_SOURCE):
                    retVal = "Any server that runs the Timesource service";
                    break;
                case (SV_101_TYPES.SV_TYPE_AFP):
                    retVal = "Any server that runs the Apple Filing Protocol (AFP) file service";
                    break;
                case (SV_101_TYPES.SV_TYPE_NOVELL):
                    retVal = "Any server that is a Novell server";
                    break;
                case (SV_101_TYPES.SV_TYPE_DOMAIN_ENUM):
                    retVal = "The primary domain";
                    break;
                case (SV_101_TYPES.SV_TYPE_ALTERNATE_XPORT):
                    retVal = "Alternate Xport";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_NT):
                    retVal = "Any server that is not a domain controller";
                    break;
                case (SV_101_TYPES.SV_TYPE_SQLSERVER):
                    retVal = "Any server that runs Microsoft SQL Server";
                    break;
                case (SV_101_TYPES.SV_TYPE_DFS):
                    retVal = "DFS";
                    break;
                case (SV_101_TYPES.SV_TYPE_CLUSTER_NT):
                    retVal = "Server clusters available in the domain";
                    break;
                case (SV_101_TYPES.SV_TYPE_CLUSTER_VS_NT):
                    retVal = "Cluster virtual servers available in the domain";
                    break;
                case (SV_101_TYPES.SV_TYPE_DCE):
                    retVal = "DCE";
                    break;
                case (SV_101_TYPES.SV_TYPE_SERVER_MFPN):
                    retVal = "Any server that runs the Microsoft File and Print for NetWare service";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Flags never offered in the option list, whatever ExcludedOptions holds.
        /// </summary>
        private SV_101_TYPES default_options()
        {
            return default_options2();
        }
        private SV_101_TYPES default_options2()
        {
            return (SV_101_TYPES.SV_TYPE_XENIX_SERVER |
                   SV_101_TYPES.SV_TYPE_SERVER_OSF |
                   SV_101_TYPES.SV_TYPE_SERVER_VMS |
                   SV_101_TYPES.SV_TYPE_DFS |
                   SV_101_TYPES.SV_TYPE_DCE |
                   SV_101_TYPES.SV_TYPE_ALTERNATE_XPORT);
        }
        /// <summary>
        /// ORs the flags of all selected option items, e.g. SERVER and NT selected give SERVER |
        /// NT. If the "All" entry is among them, ServerFilter is returned at once. Nothing selected
        /// gives 0.
        /// </summary>
        public SV_101_TYPES SelectedOptions
        {
            get
            {
                SV_101_TYPES result = 0;
                foreach (ListViewItem item in lstOptions.Items)
                {
                    if (item.Selected)
                    {
                        SV_101_TYPES value = (SV_101_TYPES)item.Tag;
                        if (value == SV_101_TYPES.SV_TYPE_ALL)
                            return this.ServerFilter;
                        result |= value;
                    }
                }
                return result;
            }
        }

        private void lstOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only a newly selected option re-lists the open domain and raises
        /// evntSelectedOptionsChanged; in the domain list selectedDomain is empty, so only the
        /// event fires. Re-listing clears lstItems and its selection.
        /// </summary>
        private void lstOptions_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (!e.IsSelected) return; //the item is unselected
            if (!string.IsNullOrEmpty(selectedDomain)) DisplayItemsInDomain(selectedDomain);
            if (evntSelectedOptionsChanged != null) evntSelectedOptionsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads and sets the size of the designer image list, even after ItemsImageList has
        /// replaced the list lstItems uses.
        /// </summary>
        public Size ItemsImageSize
        {
            get
            {
                return imgListItems.ImageSize;
            }
            set
            {
                imgListItems.ImageSize = value;
            }
        }

        /// <summary>
        /// Replaces both the large and small image lists; entries use image index 0 for domains and
        /// the back item and 1 for machines.
        /// </summary>
        public System.Windows.Forms.ImageList ItemsImageList
        {
            get
            {
                return lstItems.LargeImageList;
            }
            set
            {
                lstItems.LargeImageList = value;
                lstItems.SmallImageList = value;
            }
        }

        /// <summary>
        /// Tracks machine selection one item at a time. The domain list, the back item and items
        /// without a ServerInfo tag are ignored. Add does not check for duplicates, and Remove
        /// drops only the first match.
        /// </summary>
        private void lstItems_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (domainList) return;
            if (e.Item == null || e.Item == bckItem) return;
            ServerInfo si = (e.Item.Tag as ServerInfo);
            if (si == null) return;
            if (e.IsSelected)
            {
                lSelectedComputers.Add(si);
            }
            else
            {
                bool result = lSelectedComputers.Remove(si);
            }
        }

        /// <summary>
        /// Returns the machines listed in the current view, skipping the back item; empty while
        /// domains are shown.
        /// </summary>
        public List<ServerInfo> GetDisplayedMachines()
        {
            List<ServerInfo> retVal = new List<ServerInfo>();
            if (domainList) return retVal;
            foreach (ListViewItem item in lstItems.Items)
            {
                if (item == bckItem) continue;
                retVal.Add((ServerInfo)item.Tag);
            }
            return retVal;
        }

        /// <summary>
        /// GetItemAt returns null for a click on empty space, which the callee ignores.
        /// </summary>
        private void lstItems_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            DisplayMachinesInDomain(lstItems.GetItemAt(e.X, e.Y));
        }

        /// <summary>
        /// In domain mode the clicked text is opened as a domain. In machine mode the back item
        /// returns to the domain list and any other item raises evntMacineSelected with its
        /// ServerInfo.
        /// </summary>
        private void DisplayMachinesInDomain(ListViewItem clickedItem)
        {
            if (clickedItem == null) return;
            if (domainList)
            {
                DisplayItemsInDomain(clickedItem.Text);
            }
            else
            {
                if (clickedItem == bckItem) InitializeDomainList();
                else
                {
                    if (evntMacineSelected != null) evntMacineSelected(this, new MachineSelectedEventArgs((ServerInfo)clickedItem.Tag));
                }
            }
        }

        /// <summary>
        /// Enter or Ctrl+A open the first entry of SelectedItems the same way a double-click does.
        /// </summary>
        private void lstItems_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || (e.Control && e.KeyCode == Keys.A))
            {
                if (lstItems.SelectedItems != null)
                {
                    if (lstItems.SelectedItems.Count > 0)
                    {
                        DisplayMachinesInDomain(lstItems.SelectedItems[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps option tiles 20 pixels narrower than the list, e.g. a 148-pixel list gives
        /// 128-pixel tiles; widths of 20 or less and a zero tile height leave the size unchanged.
        /// </summary>
        private void lstOptions_Resize(object sender, EventArgs e)
        {
            if (lstOptions.Width - 20 > 0)
                if (lstOptions.TileSize.Height > 0)
                    lstOptions.TileSize = new Size(lstOptions.Width - 20, lstOptions.TileSize.Height);
        }
    }
}
