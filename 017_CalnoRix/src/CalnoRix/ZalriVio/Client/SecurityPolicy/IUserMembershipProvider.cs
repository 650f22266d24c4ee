/*
 * Resolves user roles by UPN, with a correlation id, or by email identifiers, and checks whether a
 * UPN exists, is in local scope, or is valid.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public interface IUserMembershipProvider
    {
        IReadOnlyCollection<string> GetUserRoles(string upn, Guid correlationId);
        IReadOnlyCollection<string> GetUserRolesByEmail(DexUserIdentifiers dexUserIdentifier);
        bool IsUpnExist(string upn, Guid correlationId);
        bool IsUpnInLocalScope(string upn);
        bool ValidateUpn(string upn);
    }
}
