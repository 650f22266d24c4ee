/*
 * An IHorizonUagProvider that reports no gateways. Both methods complete synchronously with empty
 * read-only collections and ignore the cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using HorizonCommon.HorizonObjects;
using VMware.Vdi.SDK.Schema.V2.Inventory.Pod;

namespace HorizonViewAccessor
{
    internal class SkipUag : IHorizonUagProvider
    {
        public Task<IReadOnlyCollection<HorizonUag>> GetUagsAsync(CancellationToken cancellationToken) {
            // Array.Empty returns a shared empty array, so no allocation is made per call.
            return Task.FromResult((IReadOnlyCollection<HorizonUag>)Array.Empty<HorizonUag>());
        }
        public Task<IReadOnlyCollection<HorizonUagNic>> GetUagNicsAsync(CancellationToken cancellationToken) {
            return Task.FromResult((IReadOnlyCollection<HorizonUagNic>)Array.Empty<HorizonUagNic>());
        }
    }
}
