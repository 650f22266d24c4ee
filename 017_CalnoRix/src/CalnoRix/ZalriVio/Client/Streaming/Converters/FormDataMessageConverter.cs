/*
 * Builds the multipart form-data body for uploading one file. The given file stream becomes the
 * "file" part under the file's name, and string parts carry the organization, table, schema
 * version, timestamp, checksum, monitor id, retry count and the JWT token held since construction.
 * The returned content wraps the stream instead of copying it, so the stream must stay open and
 * readable until the content has been sent.
 */
using System.Net.Http;
using System.IO;
using CalnoRix.ZalriVio.Client.Jwt;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.HistoricalReporting;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class FormDataMessageConverter
    {
        private const string AUTH_TOKEN_INFO = "token";
        private const string FILE_UPLOADING_FIELD = "file";

        private readonly JwtMeta _jwtMeta;

        public FormDataMessageConverter(JwtMeta jwtMeta)
        {
            _jwtMeta = jwtMeta;
        }

        public HttpContent BuildContent(FileStream fileStream, FileForUpload fileData, PacketDescription packetDesc)
        {
            // These part names are the field names sent in the request, so renaming one changes
            // the wire format. Both creationTime and updateTime carry the packet TimeStamp as
            // epoch milliseconds, and retries_count is the file's UploadTries.
            var content = new MultipartFormDataContent
            {
                { new StreamContent(fileStream),        FILE_UPLOADING_FIELD, fileData.FileName },
                { new StringContent(packetDesc.OrgId.ToString()), "organizationUUID" },
                { new StringContent(fileData.TableName ), "entityType" },
                { new StringContent(packetDesc.SchemaVersion.ToString()), "schemaVersion" },
                { new StringContent(ActivityFormatter.GetEpocInMilliseconds(packetDesc.TimeStamp).ToString()), "creationTime" },
                { new StringContent(ActivityFormatter.GetEpocInMilliseconds(packetDesc.TimeStamp).ToString()), "updateTime" },
                { new StringContent(fileData.Hash), "checksum" },
                { new StringContent(packetDesc.MonitorId), "monitorId" },
                { new StringContent(_jwtMeta?.JwtToken), AUTH_TOKEN_INFO },
                { new StringContent(fileData.UploadTries.ToString()), "retries_count" },
            };

            return content;
        }
    }
}
