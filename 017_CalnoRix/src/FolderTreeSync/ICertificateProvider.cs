/*
 * Loads a gRPC KeyCertificatePair from a given certificate path.
 */
using Grpc.Core;

namespace FolderTreeSync
{
    internal interface ICertificateProvider
    {
        KeyCertificatePair LoadCertificatePair(string certificatePath);
    }
}
