/*
 * Supplies the organization id, monitor version and JWT for schema requests. The id and the JWT
 * are read from the current session on every access.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using static CalnoRix.ZalriVio.Utils;
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class SchemaRequestParamsProvider : ISchemaRequestParamsProvider
    {
        private CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession _session;

        public SchemaRequestParamsProvider(CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session)
        {
            _session = session;
        }

        /// <summary>
        /// Replacing the session makes later reads of OrgId and JWT use the new one. A null session
        /// makes those reads throw NullReferenceException.
        /// </summary>
        public CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession Session
        {
            get => _session;
            set => _session = value;
        }

        public Guid OrgId => _session.OrganizationContext.Organization.OrganizationId;

        public string MonitorVersion => global::CalnoRix.ZalriVio.Utils.MonitorVersion.ToString();

        public string JWT => _session.SessionContext.JWTMeta.JwtToken;
    }
}
