/*
 * Builds a gRPC UserInfo message from a domain user-info object: strings go through ToGrpcString,
 * EnvId through ToProtoGuid, and token bytes become a ByteString.
 */
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf;
using System.Linq;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    internal static class UserInfoExtensions
    {
        public static UserInfo ToGrpcUserInfo(this CalnoRix.ZalriVio.paUserInfo userInfo)
        {
            // Null UserTokens map to ByteString.Empty instead of being passed to CopyFrom.
            var result = new UserInfo
            {
                UserName = userInfo.UserName.ToGrpcString(),
                OrgName = userInfo.OrgName.ToGrpcString(),
                UserTokens = userInfo.UserTokens != null ? ByteString.CopyFrom(userInfo.UserTokens) : ByteString.Empty,
                OperatorMachine = userInfo.OperatorMachine.ToGrpcString(),
                NtAccountName = userInfo.NTAccountName.ToGrpcString(),
                ProcessId = userInfo.ProcessId,
                EnvId = userInfo.EnvId.ToProtoGuid()
            };
            // SecureData is a read-only repeated field, so entries are added rather than assigned.
            // A null source adds nothing, and each Key/Value entry becomes one UserInfoSecureData.
            result.SecureData.Add(userInfo.SecureData?.Select(entry => new UserInfoSecureData { Key = entry.Key, Value = entry.Value }) ?? Enumerable.Empty<UserInfoSecureData>());
            return result;
        }
    }
}
