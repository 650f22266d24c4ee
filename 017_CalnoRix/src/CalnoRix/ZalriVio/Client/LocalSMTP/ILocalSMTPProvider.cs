/*
 * Queues incident SMTP actions, sends a test message that reports an out error string, and exposes
 * a working flag.
 */
namespace CalnoRix.ZalriVio.Client.LocalSMTP
{
    public interface ILocalSMTPProvider
	{
		bool IsWorking { get; set; }
		void QueueSendTask(IncidentSMTPAction action);
		bool SendTestMessage(LocalSMTPMessageInfo info, LocalSMTPServerSettings server, out string error);
	}
}
