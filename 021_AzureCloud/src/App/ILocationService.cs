/*
 * Updates a Location and filters location names, both against a resource manager URL.
 */
using AzureCloud.API.Models.Locations;

namespace App
{
    internal interface ILocationService
    {
        void UpdateLocation(Location location, string resourceManagerUrl);
        string[] FilterLocationNames(string[] locationNames, string resourceManagerUrl, string filter);
    }
}
