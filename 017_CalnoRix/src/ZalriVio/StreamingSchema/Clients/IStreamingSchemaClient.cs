using System;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.StreamingSchema.Contracts;

namespace ZalriVio.StreamingSchema.Clients
{
    /// <summary>
    /// The streaming schema service: the current schema version, and the schema itself.
    /// </summary>
    public interface IStreamingSchemaClient : IDisposable
    {
        Uri ServiceUri { get; }

        string Jwt { get; set; }

        Task<ServiceResponse<string>> GetSchemaVersion(GetSchemaVersionRequest request);

        Task<ServiceResponse<string>> GetSchema(StreamingSchemaRequest request);
    }
}
