/*
 * Presents the computer items held by the computers component as a virtual table named
 * "ComputerTreeItem". Discover reads the component's items and keeps those that pass a site filter
 * built from the independent-sites helper, using each item's SiteId. DefineFields maps item
 * properties to typed columns and puts fixed defaults in place of null values. Both services are
 * resolved on first use, not when the table is constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ComputerTreeProtocols;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreService;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// Exposes monitored computers from the general configuration tree
    /// </summary>
    public class ComputerConfigurationVirtualTable : VirtualTableBase<cuComputerTreeItem>
    {
        private readonly Lazy<IComputersComponent> _computerComponentLazy;

        public ComputerConfigurationVirtualTable()
        {
            // Resolved on the first Discover call, so the service directory does not have to hold
            // the component when the table is built.
            _computerComponentLazy = new Lazy<IComputersComponent>(
                () => CalnoRix.Services.ServiceDirector.TryGetService<IComputersComponent>()
                );
        }
        /// <summary>
        /// Static, so all instances share one helper, resolved on first use with GetService rather
        /// than TryGetService.
        /// </summary>
        private static readonly Lazy<IIndependentSitesHelper> ogIndependentSitesItemsSourceLazy = new Lazy<IIndependentSitesHelper>(
            CalnoRix.Services.ServiceDirector.GetService<IIndependentSitesHelper>
            );
        public override IEnumerable Discover()
        {
            var helper = ogIndependentSitesItemsSourceLazy.Value;
            // The selector tells the site filter which site each computer belongs to.
            return CalnoRix.ZalriVio.Client.Info.SiteFilterHelper.FilterBySite(_computerComponentLazy.Value.ComputerItems, helper, c => c.SiteId);
        }

        public override string Name
        {
            get { return "ComputerTreeItem"; }
        }

        protected override void DefineFields(ZalriVioTableBuilder<cuComputerTreeItem> builder)
        {
            Define<int>(builder, nameof(cuComputerTreeItem.Id), x => x.Id);
            // The column is named "Guid" even though it reads ObjectGuid.
            Define<string>(builder, "Guid", x => x.ObjectGuid);
            Define<string>(builder, nameof(cuTreeItem.sName), x => x.sName);
            Define<string>(builder, nameof(cuComputerTreeItem.sFQDN), x => x.sFQDN);
            Define<string>(builder, nameof(cuComputerTreeItem.DomainDnsName), x => x.DomainDnsName);
            // Any positive ComputerTypeCode counts as Linux: 0 or a negative code gives false, and
            // 1 gives true.
            Define<bool>(builder, nameof(cuTreeItem.IsLinux), x => x.ComputerTypeCode > 0);
            Define<string>(builder, nameof(cuTreeItem.ParentGuid), x => x.ParentGuid);
            Define<string>(builder, nameof(cuTreeItem.Path), x => x.Path);
            // Gives the enum member's name, not its numeric value.
            Define<string>(builder, nameof(cuComputerTreeItem.DeploymentStatus), x => x.eDeploymentStatus.ToString());
            Define<int>(builder, nameof(cuTreeItem.Weight), x => x.Weight);
            Define<double>(builder, nameof(cuTreeItem.PreferredWeight), x => x.PreferredWeight);
            Define<string>(builder, nameof(cuTreeItem.SiteId), x => x.SiteId);
            // A null sequence number is stored as 0, so the column is a non-nullable long.
            Define<long>(builder, nameof(cuComputerTreeItem.OutboundReadySqn), x => x.OutboundReadySqn ?? 0);

            Define<int>(builder, nameof(cuTreeItem.ExcludeFromMonitor), x => x.ExcludeFromMonitor);
            Define(builder, nameof(cuComputerTreeItem.FrameworkTypeCode), x => x.FrameworkTypeCode);
            // A null date becomes DateTime.MinValue, so readers must treat MinValue as having no
            // value.
            Define(builder, nameof(cuComputerTreeItem.LastOutboundConnectionDate), x => x.LastOutboundConnectionDate ?? DateTime.MinValue);
            Define(builder, nameof(cuComputerTreeItem.MissedInEucSinceDateTimeUtc), x => x.MissedInEucSinceDateTimeUtc ?? DateTime.MinValue);

        }
    }
}
