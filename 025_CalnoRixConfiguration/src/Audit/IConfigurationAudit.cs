/*
 * Audit contract that accepts configuration log entries, each classed as Information, Warning or
 * Error.
 */
namespace CalnoRix.Configuration.Audit
{
	public enum ConfigurationLogEntryType
	{
		Information,
		Warning,
		Error
	}
	public interface IConfigurationAudit
	{
		void LogEntry(ConfigurationLogEntry entry);
	}
}
