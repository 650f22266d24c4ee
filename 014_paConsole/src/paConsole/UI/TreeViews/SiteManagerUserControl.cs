using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;
using Utils = CalnoRix.ZalriVio.Utils;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace paConsole.UI.TreeViews
{
    public partial class SiteManagerUserControl : UserControl
    {
        private const string CACHED_LOGIN_FILENAME = "LastLogin.xml";
        private CachedLoginData _cachedLoginData;
        private bool _isInitialized;
        private string _currentSiteId = Guid.Empty.ToString();
        /// <summary>
        /// The "No Site" entry has an empty SiteId, so choosing it passes an empty string, not
        /// null, on to SetSiteId and the cache.
        /// </summary>
        private readonly ClusterSiteModel _DefaultSiteModel = new ClusterSiteModel(string.Empty, "No Site");
        private readonly IConsoleIndependentSitesHelper _independentSitesHelper;
        private readonly IClusterSitesComponent _clusterSitesComponent;

        public SiteManagerUserControl()
        {
            InitializeComponent();
            _cachedLoginData = new CachedLoginData();

            comboBoxSite.SelectedValueChanged += CurrentSiteItem_SelectedValueChanged;
            comboBoxSite.KeyDown += ComboBoxSite_KeyDown;

            _independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>() as IConsoleIndependentSitesHelper;
            _clusterSitesComponent = ServiceDirector.GetService<IClusterSitesComponent>();
        }

        /// <summary>
        /// Order matters: the combo's DataSource must be filled before InitSite looks sites up in
        /// it, and _isInitialized is set last so selection changes made during setup are not taken
        /// as user choices.
        /// </summary>
        public void Init()
        {
			UpdateSites();
            InitSite(_independentSitesHelper.ConsoleSiteId);
            _isInitialized = true;
        }

        public void UpdateSites()
        {
            // Remove the SelectedValueChanged event to prevent an undesired refresh
            comboBoxSite.SelectedValueChanged -= CurrentSiteItem_SelectedValueChanged;

            List<ClusterSiteModel> sites = _clusterSitesComponent.ClusterSites.ToList();
            // The "No Site" entry is appended after the cluster sites, so it is always the last
            // item in the list.
            sites.Add(_DefaultSiteModel);
            // Assigning DataSource can change the selection; the handler is detached above so this
            // does not write a site back to the helper or the cache.
            comboBoxSite.DataSource = sites;
            comboBoxSite.DisplayMember = "SiteName";
            comboBoxSite.Refresh();
            comboBoxSite.SelectedValueChanged += CurrentSiteItem_SelectedValueChanged;

            //Select the console site ID if we have one
            if (_independentSitesHelper.ConsoleSiteId != null)
            {
                ClusterSiteModel consoleSite = sites.Find(match: IsSiteIdMatch);
                if (consoleSite != null)
                {
                    //Changes the current console site name if the Console site has been updated (e.g. renamed)
                    InitSite(consoleSite.SiteId);
                }
                else if (!SetDefaultConsoleSite(sites))
                {
                    //The Console's site does not exist (e.g. it has been deleted). So, we'll use the default site, such that no data will match the console site
                    _independentSitesHelper.UpdateConsoleSiteId(null);
                    InitSite(null);
                }
            }
            else
            {
                // Only the helper's site ID is set on this path; InitSite is not called, so the
                // labels and selection are left as they are.
                SetDefaultConsoleSite(sites);
            }
            firstRow.Focus();
        }

        /// <summary>
        /// Returns true and stores the fixed site ID when that site is in the list; otherwise
        /// returns false and leaves the console site ID unchanged.
        /// </summary>
        private bool SetDefaultConsoleSite(List<ClusterSiteModel> sites)
        {
            ClusterSiteModel consoleSite = sites.Find(match: (x) => x.SiteId == "1827B8ED-1333-4798-AEC2-054F05EB1A98");
            if (consoleSite == null)
                return false;
            _independentSitesHelper.UpdateConsoleSiteId(consoleSite.SiteId);
            return true;
        }

        private void SetSiteId(string siteId)
        {
            // Acts only on a real change, so picking the current site again does not rewrite the
            // cache file or notify the helper.
            if (_currentSiteId != siteId)
            {
                _currentSiteId = siteId;
                InitSite(siteId);
                SetCachedLoginSiteId(siteId);
                _independentSitesHelper.UpdateConsoleSiteId(_currentSiteId);
            }
        }

        /// <summary>
        /// A null or unknown ID shows the "No Site" entry and removes any cached site ID. Setting
        /// SelectedItem raises SelectedValueChanged whenever the handler is attached.
        /// </summary>
        private void InitSite(string siteId)
        {
            if (siteId != null)
            {
                ClusterSiteModel site = (comboBoxSite.DataSource as List<ClusterSiteModel>).FirstOrDefault(x => x.SiteId == siteId);
                if (site != null)
                {
                    firstRow.Text = "Your current site: " + site.SiteName;
                    secondRow.Text = "Select a different site:";
                    comboBoxSite.SelectedItem = site;
                    return;
                }
            }

            firstRow.Text = "No site selected";
            secondRow.Text = "Select a site:";
            comboBoxSite.SelectedItem = _DefaultSiteModel;
            ClearCachedLoginSiteId();
        }

        private void CurrentSiteItem_SelectedValueChanged(object sender, EventArgs e)
        {
            // Set focus to the first row label to ensure the site combo doesn't get initial focus
            // We want the focus to be in the main tree - in case the user wants to navigate using the keyboard
            firstRow.Focus();

            // Before Init finishes, selection changes come from filling the list, not from the
            // user.
            if (!_isInitialized)
                return;

            // No ValueMember is set, so SelectedValue is the whole ClusterSiteModel.
            var selectedItem = ((ClusterSiteModel)comboBoxSite.SelectedValue).SiteId;
            if (!selectedItem.Equals(_independentSitesHelper.ConsoleSiteId))
            {
                SetSiteId(selectedItem);
            }
        }

        private void SetCachedLoginSiteId(string siteId)
        {
            // A null ID is never written; clearing is left to ClearCachedLoginSiteId.
            if (siteId == null)
                return;

            // Cache the login details that will be used as default values on a successfull login
            _cachedLoginData = CachedLoginData.Load(Utils.PersistentFolder + "\\" + CACHED_LOGIN_FILENAME);
            _cachedLoginData.LastConsoleSiteId = siteId;
            _cachedLoginData.Save(Utils.PersistentFolder + "\\" + CACHED_LOGIN_FILENAME);
        }

        private void ClearCachedLoginSiteId()
        {
            _cachedLoginData = CachedLoginData.Load(Utils.PersistentFolder + "\\" + CACHED_LOGIN_FILENAME);
            // The file is saved only when a site ID is actually stored, so repeated clears do not
            // rewrite it.
            if (_cachedLoginData.LastConsoleSiteId != null)
            {
                _cachedLoginData.LastConsoleSiteId = null;
                _cachedLoginData.Save(Utils.PersistentFolder + "\\" + CACHED_LOGIN_FILENAME);
            }
        }

        private void ComboBoxSite_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    // This prevents the DevComponents.DotNetBar.Controls.ComboBoxEx from
                    // responding to the arrow keys, which would cause it
                    // to select a new value in the drop-down list.
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Used as the Predicate for List.Find; it reads ConsoleSiteId at the moment of each call.
        /// </summary>
        private bool IsSiteIdMatch(ClusterSiteModel siteModel)
        {
            return siteModel.SiteId == _independentSitesHelper.ConsoleSiteId;
        }
    }
}
