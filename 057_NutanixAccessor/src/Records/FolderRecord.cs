/*
 * Fetches cluster data and HA settings through the version-two API, then copies the HA state and
 * failover flag onto the first cluster entity. The HA call is made first, and each response
 * carries its own status code. The merge happens only when both calls return OK. Otherwise the
 * cluster response comes back with its own status and no HA fields copied in.
 */
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class FolderRecord : BaseRecord
    {
        private const string EntityName = "clusters";
        private const string FaultEntityName = "ha";
        private const Enums.ApiVersion ApiVersion = Enums.ApiVersion.VersionTwo;

        public override BaseNutanixResponse Fetch(NutanixrAccessor.NutanixAPI api)
        {
            var faults = api.GetData<HAResponse>(FaultEntityName, ApiVersion, out var faultstatus);
            faults.StatusCode = faultstatus;
            var response = api.GetData<FolderResponse>(EntityName, ApiVersion, out var status);
            response.StatusCode = status;
            if (response.StatusCode == NutanixEnums.StatusCode.OK && faults.StatusCode == NutanixEnums.StatusCode.OK)
            {
                //Affects the count of fetches against the API so added the check.. if Fault is failing may be due to permissions
                AssignFaultStatusToResponse(faults, response);
            }
            return response;
        }

        /// <summary>
        /// Writes only to the first entity, so a null or empty entity array leaves the response
        /// unchanged.
        /// </summary>
        private static void AssignFaultStatusToResponse(HAResponse faults, FolderResponse response)
        {
            if (response.Entities != null)
            {
                if (response.Entities.Length > 0)
                {
                    response.Entities[0].HaState = faults?.HaState;
                    response.Entities[0].FailoverEnabled = faults?.FailoverEnabled;
                }
            }
        }
    }
}
