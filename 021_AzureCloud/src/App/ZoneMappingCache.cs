/*
 * Caches, per subscription and location, the map from logical to physical availability zones, and
 * translates requested logical zones through it. UpdateLocation stores or replaces one location's
 * map under a case-insensitive key built by BuildKey, and FilterLocationNames reads it back by the
 * same key. A location must be stored before it is filtered; until then the lookup returns null.
 */
using AzureCloud.API.Models.Locations;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace App
{
    internal class ZoneMappingCache : ILocationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ZoneMappingCache));
        /// <summary>
        /// Keys come from BuildKey; each value maps a logical zone to its physical zone.
        /// </summary>
        private readonly ConcurrentDictionary<string, Dictionary<string, string>> _zoneMappings = new ConcurrentDictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public void UpdateLocation(Location location, string subscriptionId)
        {
            if (location == null || string.IsNullOrWhiteSpace(subscriptionId) || string.IsNullOrWhiteSpace(location.Name))
            {
                Log.Warn("Cannot add location to LocationsManager: location, subscriptionId, or location name is null/empty.");
                return;
            }

            // A location without mappings still gets an empty map, so later lookups find it.
            // Logical zones that repeat when compared ignoring case make ToDictionary throw.
            var zoneMap = location.AvailabilityZoneMappings?.ToDictionary(
                mapping => mapping.LogicalZone,
                mapping => mapping.PhysicalZone,
                StringComparer.OrdinalIgnoreCase)
                ?? new Dictionary<string, string>();

            // The indexer overwrites any earlier map for the same subscription and location.
            _zoneMappings[BuildKey(subscriptionId, location.Name)] = zoneMap;
        }

        public string[] FilterLocationNames(string[] logicalZones, string subscriptionId, string locationName)
        {
            if (logicalZones == null || !logicalZones.Any() || string.IsNullOrWhiteSpace(subscriptionId) || string.IsNullOrWhiteSpace(locationName))
                return null;

            // Null here means UpdateLocation never stored this pair. A stored but empty map gives
            // an empty array instead.
            if (!_zoneMappings.TryGetValue(BuildKey(subscriptionId, locationName), out var physicalZones))
            {
                Log.Info($"Physical zone mapping not available for location '{locationName}' in subscription '{subscriptionId}'.");
                return null;
            }

            // Map to physical zones, ignore missing mappings
            var mappedZones = logicalZones
                .Select(logicalZone => physicalZones.TryGetValue(logicalZone, out var physicalZone) ? physicalZone : null)
                .Where(physicalZone => physicalZone != null)
                .ToArray();

            // Warn and continue if some logical zones are missing
            var unmappedZones = logicalZones.Except(physicalZones.Keys, StringComparer.OrdinalIgnoreCase);
            // Example: logical ["1","2"] with map {1→"3"} returns ["3"] and warns about "2".
            if (unmappedZones.Any())
            {
                Log.Warn($"Unable to map logical zones {string.Join(", ", unmappedZones)} for location '{locationName}' in subscription '{subscriptionId}'.");
            }

            return mappedZones;
        }

        /// <summary>
        /// Both parts keep their case; the dictionary's comparer makes lookups ignore it.
        /// </summary>
        private static string BuildKey(string subscriptionId, string locationName) => subscriptionId + "|" + locationName;
    }
}
