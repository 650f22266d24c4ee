/*
 * Builds the breakdown scope filter that this report source exposes. FetchAsync stores a take-all
 * filter when no settings are given. Otherwise it computes a filter from the delivery groups
 * fetched through the query client, and any other filter subject is rejected. The fetched groups
 * are reduced to id-name pairs and handed, with the settings, to the breakdown provider. Report
 * throws until FetchAsync has stored a filter, and each successful call replaces the previous one.
 */
namespace Monitoring
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using ObviNex.API;
    using ObviNex.API.HttpCallDecorators;
    using ObviNex.API.Settings;
    using log4net;
    
    
    internal class BreakdownManager : IReportSource
    {
        private static readonly ILog Log = LogManager.GetLogger("BreakdownManager");
        
        private readonly IDeliveryGroupQueries dgClient;
        
        private readonly IHttpCallDecorator httpCallDecorator;
        
        private readonly IBreakdownProvider breakdownFilterProvider;
        
        private readonly BreakdownSettings breakdownSettings;
        
        /// <summary>
        /// Stays null until FetchAsync stores a result; a fetch that throws leaves the earlier
        /// value in place.
        /// </summary>
        private BreakdownScopeFilter report;
        
        public BreakdownManager(IDeliveryGroupQueries dgClient, IHttpCallDecorator httpCallDecorator, IBreakdownProvider breakdownFilterProvider, BreakdownSettings breakdownSettings)
        {
            this.dgClient = dgClient ?? throw new ArgumentNullException("dgClient");
            this.httpCallDecorator = httpCallDecorator ?? throw new ArgumentNullException("httpCallDecorator");
            this.breakdownFilterProvider = breakdownFilterProvider ?? throw new ArgumentNullException("breakdownFilterProvider");
            // Unlike the other dependencies, settings may be null; FetchAsync treats that as no
            // breakdown and uses the take-all filter.
            this.breakdownSettings = breakdownSettings;
        }
        
        public BreakdownScopeFilter Report
        {
            get
            {
                // Makes reading before a completed FetchAsync fail loudly instead of handing
                // callers a null filter.
                if ((this.report == null))
                {
                    throw new System.InvalidOperationException("Breakdown filter was not set yet");
                }
                return this.report;
            }
            private set
            {
                this.report = value;
            }
        }
        
        public async Task FetchAsync(CancellationToken cancellationToken)
        {
            if ((this.breakdownSettings == null))
            {
                BreakdownManager.Log.Debug("Breakdown settings are not defined");
                this.Report = BreakdownScopeFilter.TakeAll;
            }
            else
            {
                BreakdownFilterSubject subject = this.breakdownSettings.FilterSubject;
                // Only delivery-group breakdowns are handled; other subjects throw and leave
                // Report unchanged.
                if ((subject != BreakdownFilterSubject.DeliveryGroups))
                {
                    throw new System.NotSupportedException(string.Format("Breakdown filter is not supported: {0}", this.breakdownSettings.FilterSubject));
                }
                else
                {
                    this.Report = await this.LoadFiltersAsync();
                }
            }
        }
        
        private async Task<BreakdownScopeFilter> LoadFiltersAsync()
        {
            BreakdownManager.Log.Debug("Updating breakdown filters for Delivery Groups ...");
            System.Collections.Generic.List<ObviNex.API.Model.DeliveryGroup> dgList;
            try
            {
                BreakdownManager.Log.Debug("Loading Delivery Groups ...");
                System.Collections.Generic.IEnumerable<ObviNex.API.Model.DeliveryGroup> list = await this.dgClient.GetDeliveryGroupsAsync(this.httpCallDecorator);
                // Materialised once so the count log and the projection below do not enumerate the
                // query result again.
                dgList = list.ToList();
                BreakdownManager.Log.Debug(string.Format("Loaded {0} Delivery Group(s)", dgList.Count));
            }
            catch (System.Exception ex)
            {
                BreakdownManager.Log.Error("Failed to load Delivery Groups", ex);
                // A bare rethrow keeps the original stack trace, and the failure surfaces from
                // FetchAsync.
                throw;
            }
            // Each group becomes a NamedIdentity with its Id and Name; a group with id 7 named
            // Sales shows as "(7, Sales)" in the verbose log below.
            List<NamedIdentity> dgFilters = dgList.Select(((System.Func<ObviNex.API.Model.DeliveryGroup, NamedIdentity>)(dg => new NamedIdentity(dg.Id, dg.Name)))).ToList();
            Log4NetExtensions.LogVerbose(BreakdownManager.Log, "Loaded Delivery Groups: [" + string.Join(", ", dgFilters.Select(((System.Func<NamedIdentity, string>)(filter => ("(" + filter.Id + ", " + filter.Name + ")"))))) + "]");
            // Settings are known to be non-null here, because FetchAsync only reaches this path
            // after checking them.
            return this.breakdownFilterProvider.ComputeBreakdown(dgFilters, this.breakdownSettings);
        }
    }
}
