/*
 * Supplies the monitor version, the JWT and the org Guid for schema requests. Its session property
 * is write-only.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface ISchemaRequestParamsProvider
    {
        ZalriVioSession Session { set; }
        string MonitorVersion { get; }
        string JWT { get; }
        System.Guid OrgId { get; }
    }
}
