/*
 * Caches SKU details by SkuKey, with add-or-update and a full clear.
 */
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Sku;

namespace AzureCloud.API.Interfaces
{
    public interface ISkuDetailsDataCache
    {
        SkuDetail GetSkuDetails(SkuKey key);

        void AddOrUpdateSkuDetail(SkuDetail skuDetail);

        void ClearData();
    }
}
