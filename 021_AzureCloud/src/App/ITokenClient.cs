/*
 * Requests an access token asynchronously for a file SAS URI, authorized by the given header.
 */
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    internal interface ITokenClient
    {
        Task<string> RequestAccessToken(AuthenticationHeaderValue authenticationHeaderValue, string fileSasUri, CancellationToken cancellationToken);
    }
}
