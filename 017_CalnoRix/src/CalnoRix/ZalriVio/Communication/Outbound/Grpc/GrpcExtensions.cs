using Grpc.Core;

namespace CalnoRix.ZalriVio.Communication.Outbound.Grpc
{
    public static class GrpcExtensions
    {
        /// <summary>
        /// The headers by which the outbound server authenticates an agent's call: its personal
        /// access token and the computer it was issued to.
        /// </summary>
        public static Metadata CreateMetadata(string pat, string computerName)
        {
            return new Metadata
            {
                { "pat", pat.ToGrpcString() },
                { "computer-name", computerName.ToGrpcString() }
            };
        }
    }
}
