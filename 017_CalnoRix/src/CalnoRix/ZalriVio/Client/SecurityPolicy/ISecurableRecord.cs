/*
 * A record that can be secured: it has a Guid and looks up a permission entry by id through a
 * security policies component.
 */
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public interface ISecurableRecord
    {
        Guid oGuid { get; }
        PermissionEntryModel GetPermissionEntry(string entryId, ISecurityPoliciesComponent securityPoliciesComponent);
    }
}
