/*
 * Fetches the snapshots entity through the version-two API as a SnapshotsResponse, then stores the
 * call's status code on the response before returning it.
 */
using NutanixDomain;
using NutanixrAccessor;

namespace NutanixAccessor.Records
{
    public class SnapshotsRecord : BaseRecord
    {
        private const string EntityName = "snapshots";
        private const Enums.ApiVersion ApiVersion = Enums.ApiVersion.VersionTwo;

        public override BaseNutanixResponse Fetch(NutanixAPI api)
        {
            var response = api.GetData<SnapshotsResponse>(EntityName, ApiVersion, out var status);
            response.StatusCode = status;
            return response;
        }
    }
}
