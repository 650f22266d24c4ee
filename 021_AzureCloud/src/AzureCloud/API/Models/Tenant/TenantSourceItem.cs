/*
 * Represents the Azure tenant list as a source item that stores a tenant and optional subscription
 * scope, with no parent and a fixed Id.
 */
using App;

namespace AzureCloud.API.Models.Tenant
{
    public class TenantSourceItem : BaseSourceItem
    {
        // Scope Info
        private readonly string _scopeSubscriptionId;

        private readonly string _scopeTenantId;

        /// <summary>
        /// The subscription scope is optional and stays null when omitted.
        /// </summary>
        public TenantSourceItem(string scopeTenantId, 
            string scopeSubscriptionId = null) 
            : base(null)
        {
            _scopeTenantId = scopeTenantId;
            _scopeSubscriptionId = scopeSubscriptionId;
        }

        public string ScopeSubscriptionId => _scopeSubscriptionId;

        public string ScopeTenantId => _scopeTenantId;

        /// <summary>
        /// Joins the empty ParentId with the fixed segment "tenants", so Id ignores both scope
        /// values.
        /// </summary>
        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, "tenants" });

        public override string ParentId => string.Empty;

        public override AzureDataType DataType => AzureDataType.Tenant;

        protected override string GetKeyPartWithoutTypeName()
        {
            // Neither scope value adds to this key part.
            return string.Empty;
        }
    }
}
