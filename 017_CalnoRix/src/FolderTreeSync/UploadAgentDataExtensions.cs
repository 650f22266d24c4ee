/*
 * Translates upload-agent requests and responses between gRPC module-data messages and the
 * remediation data structures, in both directions. Request strings pass through the FromGrpcString
 * and ToGrpcString helpers, while file content moves between a protobuf ByteString and a
 * MemoryStream. Responses carry only the Success flag.
 */
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf;
using System.IO;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    internal static class UploadAgentDataExtensions
    {
        public static
        CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataMessage
        ToDataMessage(
        this UploadAgentDataRequestModuleData moduleData)
        {
            var result = new CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataMessage
            {
                OrgId = moduleData.OrgId.FromGrpcString(),
                RequestId = moduleData.RequestId.FromGrpcString(),
                EncryptedRequestId = moduleData.EncryptedRequestId.FromGrpcString(),
                RemediationUploaderUrl = moduleData.RemediationUploaderUrl.FromGrpcString(),
                ChannelID = moduleData.ChannelId.FromGrpcString()
            };

            // A null FileData leaves FileStream null. Otherwise the bytes are copied into a new
            // MemoryStream whose position starts at zero, so a reader gets the whole file from the
            // start.
            result.FileStream =
                moduleData.FileData != null
                    ? new MemoryStream(moduleData.FileData.ToByteArray())
                    : null;
            return result;
        }

        public static CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse
        ToDataResponse(
        this UploadAgentDataResponseModuleData responseData)
        {
            return new CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse
            {
                Success = responseData.Success
            };
        }

        public static UploadAgentDataRequestModuleData
        ToGrpcRequest(
        this CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataMessage message)
        {
            // fileBytes stays null when there is no stream, and that null is then written as
            // ByteString.Empty rather than as a missing field.
            byte[] fileBytes = null;
            if (message.FileStream != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // CopyTo reads from the stream's current position, so a stream already read to
                    // its end yields zero bytes. The source stream is neither rewound nor disposed
                    // here.
                    message.FileStream.CopyTo(ms);
                    fileBytes = ms.ToArray();
                }
            }

            // Because a missing stream becomes ByteString.Empty, mapping the result back through
            // ToDataMessage gives an empty MemoryStream rather than a null FileStream, so a null
            // stream does not survive a round trip.
            var result = new UploadAgentDataRequestModuleData
            {
                OrgId = message.OrgId.ToGrpcString(),
                RequestId = message.RequestId.ToGrpcString(),
                EncryptedRequestId = message.EncryptedRequestId.ToGrpcString(),
                RemediationUploaderUrl = message.RemediationUploaderUrl.ToGrpcString(),
                ChannelId = message.ChannelID.ToGrpcString(),
                FileData = fileBytes != null ? ByteString.CopyFrom(fileBytes) : ByteString.Empty
            };
            return result;
        }

        public static UploadAgentDataResponseModuleData
        ToGrpcResponse(
        this CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse response)
        {
            return new UploadAgentDataResponseModuleData
            {
                Success = response.Success
            };
        }
    }
}
