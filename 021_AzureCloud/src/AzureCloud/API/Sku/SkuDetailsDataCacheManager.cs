using System.Collections.Concurrent;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models.SKU;

namespace AzureCloud.API.Sku
{
    /// <summary>
    /// The SKU details read so far, by name, resource type and location; a later detail of the
    /// same key replaces the earlier one.
    /// </summary>
    public sealed class SkuDetailsDataCacheManager : ISkuDetailsDataCache
    {
        private readonly ConcurrentDictionary<SkuKey, SkuDetail> _skuDetails = new ConcurrentDictionary<SkuKey, SkuDetail>();

        public SkuDetail GetSkuDetails(SkuKey key) => _skuDetails.TryGetValue(key, out var skuDetail) ? skuDetail : null;

        public void AddOrUpdateSkuDetail(SkuDetail skuDetail)
        {
            _skuDetails[new SkuKey(skuDetail.Name, skuDetail.resourceType, skuDetail.Location)] = skuDetail;
        }

        public void ClearData() => _skuDetails.Clear();
    }
}
