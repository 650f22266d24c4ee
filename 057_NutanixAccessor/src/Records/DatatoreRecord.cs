/*
 * Fetches the storage_containers entity through the version-two API as a DatastoreResponse, then
 * copies the call's status code onto the response before returning it.
 */
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class DatatoreRecord: BaseRecord
    {
        private const string EntityName = "storage_containers";
        private const Enums.ApiVersion ApiVersion = Enums.ApiVersion.VersionTwo;
        public override BaseNutanixResponse Fetch(NutanixrAccessor.NutanixAPI api)
        {
            var response = api.GetData<DatastoreResponse>(EntityName, ApiVersion, out var status);
            response.StatusCode = status;
            return response;
        }
    }
}
