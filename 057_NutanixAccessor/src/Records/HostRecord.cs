/*
 * Fetches the hosts entity through the version-two API as a HostResponse, then stores the call's
 * status code on that response before returning it.
 */
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class HostRecord: BaseRecord
    {
        private const string EntityName = "hosts";
        private const Enums.ApiVersion ApiVersion = Enums.ApiVersion.VersionTwo;
        public override BaseNutanixResponse Fetch(NutanixrAccessor.NutanixAPI api)
        {
            var response = api.GetData<HostResponse>(EntityName, ApiVersion, out var status);
            response.StatusCode = status;
            return response;
        }
    }
}
