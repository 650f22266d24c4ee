/*
 * Commits audit entries to every registered storage provider through CommitAuditEntry. Action
 * entries with status Completed or Error are committed on a background task after a five-second
 * delay and reported as success at once. All other entries are committed inline, and their result
 * is returned.
 */
using CalnoRix.Core.Auditing;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Auditing
{
	public partial class AuditingDataCollector : AuditingBaseDataCollector
	{
		public AuditingDataCollector(CalnoRix.ZalriVio.CoreComponents.IAuditSettingsComponent component) : base(component)
		{

		}

		public override async Task<bool> AddAuditingData(AuditEntry entry)
		{
			// A null entry counts as success and nothing is written.
			if (entry is null)
			{
				return true;
			}

			if (entry is ActionAuditLogEntry actionAuditLogEntry)
			{
				if (actionAuditLogEntry.Status == ActionStatus.Completed || actionAuditLogEntry.Status == ActionStatus.Error)
				{
					_ = Task.Run(async () =>
							 {
								 await Task.Delay(5000);
								 bool res = await CommitAuditEntry(entry, DataStorageProviders.ToArray());
							 });

					return true;
				}
			}

			return await CommitAuditEntry(entry, DataStorageProviders.ToArray()).ConfigureAwait(false);
		}
	}
}
