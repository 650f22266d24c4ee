/*
 * Console variant of the base master-identifier service that keeps the identifier's site id in
 * line with the console's independent site. The site id is pushed on configuration load, only in
 * independent-site mode, and on every ConsoleSiteChanged event. The event handler is attached in
 * the constructor and detached in Dispose after base disposal. The direct casts throw
 * InvalidCastException when the helper is not an IConsoleIndependentSitesHelper, while the "as"
 * casts pass a null site id instead.
 */
using ZalriVio.ConfigurationModels.Models.Accounts;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.Logging;
using ZalriVio.UserManagement.Contracts.Services;
using log4net;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Proxies;
using System.Data.Common;
using System.ServiceModel;
using Calnorix.ZalriVio.Master.Client.Session;
using CalnoRix.ZalriVio.Common.Exceptions;
using CalnoRix.ZalriVio.Nuxeo;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class MasterIdentifierService : BaseMasterIdentifierService
    {
        public MasterIdentifierService(paConsoleEngine engine, IIndependentSitesHelper independentSitesHelper)
            : base(engine, independentSitesHelper) {
            // Runs after the base constructor; its direct cast makes construction fail when the
            // helper is not the console type.
            InitConsoleIndependentSitesHelperEvents();
        }

        public override void Dispose()
        {
            base.Dispose();
            ((IConsoleIndependentSitesHelper)_independentSitesHelper).ConsoleSiteChanged -= onConsoleSiteChanged;

        }

        protected override void ProcessConfigurationLoad()
        {
            // Base processing runs first, and the site update is then applied to _identifier.
            base.ProcessConfigurationLoad();

            // temporary - this is not the appropriate place for site id management.
            // since json file cannot be editied runtime.
            if (_independentSitesHelper.IsIndependentSiteMode)
            {
                CloudServicesDirector.UpdateSiteOnIdentifier(_identifier, (_independentSitesHelper as IConsoleIndependentSitesHelper)?.ConsoleSiteId);
            }
        }

        protected void InitConsoleIndependentSitesHelperEvents()
        {
            ((IConsoleIndependentSitesHelper)_independentSitesHelper).ConsoleSiteChanged += onConsoleSiteChanged;
        }

        /// <summary>
        /// The path argument is ignored; the site id is read again from the helper, with no
        /// independent-site mode check, unlike ProcessConfigurationLoad.
        /// </summary>
        private void onConsoleSiteChanged(object sender, string path)
        {
            CloudServicesDirector.UpdateSiteOnIdentifier(_identifier, (_independentSitesHelper as IConsoleIndependentSitesHelper)?.ConsoleSiteId);
        }
    }
}
