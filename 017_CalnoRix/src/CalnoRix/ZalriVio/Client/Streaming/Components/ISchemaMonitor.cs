/*
 * Start-stop service that is initialised with a starting schema version, holds the current version
 * and schema service URL, exposes SchemaChangedEvent carrying a Version, and fetches the current
 * version asynchronously.
 */
using CalnoRix.ZalriVio.Infra;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public interface ISchemaMonitor : IStartStop
    {
        Version CurrSchemaVersion { get; }
        String SchemaServiceURL { get; }
        event Action<Version> SchemaChangedEvent;
        bool Init(Version currSchemaVersion);
        Task<Version> GetCurrentSchemaVersionAsync(string monitorVersion, string orgId, string jwt);
    }
}
