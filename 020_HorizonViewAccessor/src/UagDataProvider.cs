using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HorizonCommon.HorizonObjects;
using ZalriVio.Horizon.API.Models;

namespace HorizonViewAccessor
{
    /// <summary>
    /// Source of the gateway appliances named in the gateway settings of the connection; used in
    /// place of SkipUag when the connection has gateway settings.
    /// </summary>
    internal class UagDataProvider : IHorizonUagProvider
    {
        private readonly UagSettings _settings;

        public UagDataProvider(UagSettings settings, bool ignoreSslErrors)
        {
            _settings = settings;
        }

        /// <summary>
        /// One record for each gateway of the settings, with its id, name and address.
        /// </summary>
        public Task<IReadOnlyCollection<HorizonUag>> GetUagsAsync(CancellationToken cancellationToken)
        {
            var gateways = (_settings.Gateways ?? Array.Empty<GatewaySettings>())
                .Select(g => new HorizonUag { Id = g.Id, Name = g.Name, Address = g.Address }).ToList();
            return Task.FromResult((IReadOnlyCollection<HorizonUag>)gateways);
        }

        /// <summary>
        /// The settings name no network cards, so none are reported.
        /// </summary>
        public Task<IReadOnlyCollection<HorizonUagNic>> GetUagNicsAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult((IReadOnlyCollection<HorizonUagNic>)Array.Empty<HorizonUagNic>());
        }
    }
}
