/*
 * Exposes shared credential items as rows of a virtual table named "SystemCreds". Discover wraps
 * each item from the shared credentials component in a CredentialRow tagged with the origin
 * "Shared", then passes the rows through a site filter keyed on each item's SiteId. DefineFields
 * maps each column to a row or item property, except CollectionChanged, which reads from the
 * component itself. Both services are resolved lazily, on first use rather than at construction.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Info;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using System;
using System.Collections;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class SharedCredentialsConfigVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Per instance, resolved through TryGetService the first time Value is read, in Discover
        /// or the CollectionChanged column.
        /// </summary>
        private readonly Lazy<ISharedCredentialsComponent> _sharedCredentialsComponent;
        /// <summary>
        /// Static, so one helper is resolved once and shared by every instance of this table.
        /// </summary>
        private static readonly Lazy<IIndependentSitesHelper> _independentSitesHelper =
            new Lazy<IIndependentSitesHelper>(ServiceDirector.GetService<IIndependentSitesHelper>);
        public SharedCredentialsConfigVirtualTable()
        {
            _sharedCredentialsComponent =
                new Lazy<ISharedCredentialsComponent>(() =>
                    ServiceDirector.TryGetService<ISharedCredentialsComponent>());
        }
        public override IEnumerable Discover()
        {
            // Reading Value here resolves the helper before the row query is built and handed to
            // FilterBySite.
            var independentSitesHelper = _independentSitesHelper.Value;
            // Each item becomes one row; FilterBySite receives the helper and the item's SiteId as
            // the key to filter on.
            return _sharedCredentialsComponent.Value.Objects.Select(x => new CredentialRow
                {
                    Origin = "Shared",
                    Item = x
                }).FilterBySite(independentSitesHelper, x => x.Item.SiteId);
        }

        public override string Name => "SystemCreds";
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define(builder, "Id", (CredentialRow x) => x.Item.Key);
            Define(builder, "Origin", (CredentialRow x) => x.Origin);
            Define(builder, "Domain", (CredentialRow x) => x.Item.Domain);
            Define(builder, "User", (CredentialRow x) => x.Item.UserName);
            Define(builder, "IsCloud", (CredentialRow x) => x.Item.IsCloud);
            Define(builder, "IsSSH", (CredentialRow x) => x.Item.IsSSH);
            Define(builder, "IsShared", (CredentialRow x) => x.Item.IsShared);
            Define(builder, "FriendlyName", (CredentialRow x) => x.Item.FriendlyName);
            Define(builder, "SiteId", (CredentialRow x) => x.Item.SiteId);
            Define(builder, "MonitorId", (CredentialRow x) => x.Item.MonitorId);
            Define(builder, "Timestamp", (CredentialRow x) => x.Item.TimeStamp);
            // The row is ignored, so every row gets the same value, the component's last
            // monitor-credentials update.
            Define(builder, "CollectionChanged", (CredentialRow item) =>
            {
                return _sharedCredentialsComponent.Value.GetLastUpdateMonitorCredentials();
            });
            Define(builder, "MarkedForDeletion", (CredentialRow x) => x.Item.IsAssociatedWithDeletedSite);
            Define(builder, "CopiedFrom", (CredentialRow x) => x.Item.CopiedFrom);
            Define(builder, "IsRedundante", (CredentialRow x) => x.Item.IsRedundante);
        }

        /// <summary>
        /// Pairs a credential item with its origin label so column selectors can read both.
        /// </summary>
        private class CredentialRow
        {
            public string Origin { get; internal set; }

            public SharedCredentialsItemModel Item { get; internal set; }
        }
    }
}
