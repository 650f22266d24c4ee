/*
 * Serves a schema held in memory instead of calling a service. GetSchema ignores its arguments and
 * returns the stored JSON, the base class then validates and unpacks it, and Dispose has nothing
 * to release.
 */
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using log4net;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class RetrieveSchemaServiceOffline : RetrieveSchemaServiceBase
    {
        private readonly string _schemaJson;

        protected override string GetSchema(string monitoprVersion, string orgId, string jwt)
        {
            return _schemaJson;
        }

        public override void Dispose() { }
    }
}
