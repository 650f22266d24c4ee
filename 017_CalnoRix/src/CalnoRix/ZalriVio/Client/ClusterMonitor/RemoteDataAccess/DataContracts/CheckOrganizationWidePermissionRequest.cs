/*
 * JSON shape of a permission-check request; the parser needs a non-blank Upn or Email, plus a
 * PermissionId.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    internal class CheckOrganizationWidePermissionRequest
    {
        public string RequestId { get; set; }

        public string Upn { get; set; }

        public string Email { get; set; }

        public IReadOnlyCollection<UserRoleData> Roles { get; set; }

        public Guid? PermissionId { get; set; }
    }
}
