/*
 * Refreshes lookups stored on the closure by awaiting fetches through the owner's clients with
 * Owner.httpDecorator, each labelled for TraceError. RefreshCloudConnectors and
 * RefreshLocationData both assign Locations.CloudConnectors, so the later one to finish sets the
 * value.
 */
using System.Threading.Tasks;
using ObviNex.API;
using ObviNex.API.Model;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        private sealed partial class CollectionClosure
        {
            internal async Task RefreshCatalogs()
            {
                // Replaces Delivery.Catalogs with a dictionary keyed by each catalog's UUID.
                Delivery.Catalogs = await
                    Owner.lazyDeliveryClient.Value.GetCatalogAsync(Owner.httpDecorator).
                    ToDictionaryAsync(x => x.UUID).TraceError("Catalogs");
            }

            internal async Task RefreshCloudConnectors()
            {
                // Keys connectors by id, unlike RefreshLocationData, which stores the lookup
                // returned by snapshotBuilder.
                Locations.CloudConnectors = await
                    Owner.collectionClient.GetCloudConnectorsAsync(Owner.httpDecorator).
                    ToDictionaryAsync(x => x.id).TraceError("CloudConnectors");
            }

            internal async Task RefreshLocationData()
            {
                // Uses the same "CloudConnectors" TraceError label as RefreshCloudConnectors.
                Locations.CloudConnectors = await
                    Owner.snapshotBuilder.GetCloudConnectorsByNameAsync(Owner.httpDecorator).
                    TraceError("CloudConnectors");
            }
        }
    }
}
