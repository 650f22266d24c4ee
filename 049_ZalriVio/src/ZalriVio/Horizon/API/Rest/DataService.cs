/*
 * Generic REST-backed read service. The constructor resolves the endpoint URL, paging and
 * frequency for the REST type R, gets a client for that frequency, and fixes query options keyed
 * by Id. Every public read goes through GetAll, which queries the whole endpoint, and then
 * converts the R records to T with the supplied converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;

namespace ZalriVio.Horizon.API.Rest {
    public class DataService<T, R> : IDataService<T> where R : RestObject {

        private readonly ILog _logger;

        private readonly string _url;

        private ZalriVio.Horizon.API.Interfaces.IHorizonClient<R> _httpClient;

        protected IConverter<T, R> _converter;

        private readonly ZalriVio.Horizon.API.Interfaces.QueryOptions<R> _queryOptions;

        public DataService(IClientProvider clientProvider, IUrlProvider urlProvider, IConverter<T, R> converter) {
            UrlInfo info = urlProvider.GetUrlInfo(typeof(R));

            _url = info.Url;
            _httpClient = clientProvider.GetDataClient<R>(info.Frequency);
            _converter = converter;
            // Records are keyed by Id and compared with RestObjectComparer, and the same options
            // object is reused for every query.
            _queryOptions = new ZalriVio.Horizon.API.Interfaces.QueryOptions<R>()
            {
                KeySelector = x => x.Id,
                Paging = info.Paging,
                Comparer = new RestObjectComparer<R>()
            };
            _logger = LogManager.GetLogger(this.GetType());
        }

        protected Task<QueryResponse<R>> GetAll() {
            return _httpClient.QueryDataAsync(new ZalriVio.Horizon.API.Interfaces.DataRequest(_url), _queryOptions);
        }

        public async Task<IEnumerable<T>> GetAllRecords() {
            var result = await GetAll();
            // A null or failed response yields null rather than an empty sequence, and ToArray
            // converts every record right away.
            if(result == null || result.Failed) {
                return null;
            }

            return result.Data.Select(_converter.Convert).ToArray();
        }

        public async Task<T> GetRecordById(string id) {
            var result = await GetAll();
            if(result == null || result.Failed) {
                return default(T);
            }

            // The lookup by id is left to the response object, and both a failed fetch and an
            // unknown id give default(T), which is null for reference types.
            R info = result.GetRecordById(id);
            if(info == null) {
                _logger.Warn($"{typeof(T)} not found id {id}");
                return default(T);
            }

            return _converter.Convert(info);
        }
    }
}
