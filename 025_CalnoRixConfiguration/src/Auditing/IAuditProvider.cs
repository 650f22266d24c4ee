/*
 * Audit sink contract that sends one audit message per call.
 */
namespace CalnoRix.Configuration.Auditing
{
	public interface IAuditProvider
	{
		void Send(AuditMessage message);
	}
}
