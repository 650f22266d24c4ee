/*
 * Disposable async HTTP contract: string posts to relative URLs, compressed JSON posts with a JWT
 * flag that defaults to true, and requests built from header and parameter tuples.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IWebClient : IDisposable, ICloudServicesConsumer
    {
        Task<string> PostData(string relativeUrl, string postContent);
        Task<bool> CompressJsonAndPost(string relativeUrl, string postContent, bool authorizeWithJWT = true);
        TimeSpan DefaultTimeout { get; }
        Task<HttpResponseMessage> GetResponse(string serviceUrl, Tuple<string, string>[] headers, Tuple<string, string>[] paramStrings);
    }
}
