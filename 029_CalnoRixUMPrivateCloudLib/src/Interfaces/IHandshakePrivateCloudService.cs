/*
 * Handshake service contract; HandshakePrivateCloudClient implements its one operation, GetWcfURL,
 * as a SOAP call.
 */
using CalnoRix.UMPrivateCloud.Lib.Data;
using CalnoRix.UMPrivateCloud.Lib.Data.Redirect;

namespace CalnoRix.UMPrivateCloud.Lib.Interfaces
{
    public interface IHandshakePrivateCloudService
    {
        CalnoRix.UMPrivateCloud.Lib.Data.Redirect.PrivateRedirectResponse GetWcfURL(CalnoRix.UMPrivateCloud.Lib.Data.Redirect.PrivateRedirectRequest request);
    }
}
