/*
 * Declares an internal, asynchronous source of HorizonUag and HorizonUagNic collections, where a
 * CancellationToken can cancel each call.
 */
namespace HorizonViewAccessor
{
    using System.Threading.Tasks;
    using System.Threading;
    using System.Collections.Generic;

    using HorizonCommon.HorizonObjects;

    interface IHorizonUagProvider {
        Task<IReadOnlyCollection<HorizonUag>> GetUagsAsync(CancellationToken ct);
        Task<IReadOnlyCollection<HorizonUagNic>> GetUagNicsAsync(CancellationToken ct);
    }
}
