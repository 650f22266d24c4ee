using System.Collections.Generic;
using log4net;

namespace CalnoRix.Configuration.Audit
{
    /// <summary>
    /// Creates the engine's audit entries and hands each finished entry to the registered audits.
    /// An entry is always written to the log as well.
    /// </summary>
    public class ConfigurationAuditFactory
    {
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.Configuration.Audit");

        private readonly List<IConfigurationAudit> _audits = new List<IConfigurationAudit>();

        public static ConfigurationAuditFactory Current { get; } = new ConfigurationAuditFactory();

        public void Register(IConfigurationAudit audit)
        {
            lock (_audits)
            {
                _audits.Add(audit);
            }
        }

        public ConfigurationLogEntry CreateEntry(string action, object data)
        {
            return new ConfigurationLogEntry(action, data);
        }

        public void FlushAudit(ConfigurationLogEntry entry)
        {
            FlushAudit(entry, null);
        }

        public void FlushAudit(ConfigurationLogEntry entry, object result)
        {
            entry.Result = result;
            Log.InfoFormat("Configuration audit: {0} {1}", entry.Action, entry.Data);
            IConfigurationAudit[] audits;
            lock (_audits)
            {
                audits = _audits.ToArray();
            }
            foreach (IConfigurationAudit audit in audits)
            {
                audit.LogEntry(entry);
            }
        }
    }
}
