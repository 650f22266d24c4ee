/*
 * Disposable cloud-services consumer that validates a token, given a relative string and header
 * tuples, and returns the raw HttpResponseMessage.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace FolderTreeSync
{
    internal interface ICloudTokenValidator : IDisposable, ICloudServicesConsumer
    {
        Task<HttpResponseMessage> ValidateToken(string relative, Tuple<string, string>[] headers, string token);
    }
}
