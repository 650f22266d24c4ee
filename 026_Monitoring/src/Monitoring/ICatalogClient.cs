/*
 * Asynchronously fetches catalog descriptors, using the decorator passed in by the caller for the
 * HTTP call.
 */
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Monitoring
{
    internal interface ICatalogClient
    { 
        Task<IEnumerable<CatalogDescriptor>> GetCatalogAsync(IHttpCallDecorator decorator);
    }
}
