/*
 * Exposes a WCF service that purges old rows from two record tables in an injected records
 * database. Each operation queries a table and keeps records whose date property is strictly
 * earlier than the given cutoff. It collects them into a list, deletes them in one batch when any
 * exist, and logs before and after with the count.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Extensions;
using System;
using System.Linq;
using System.ServiceModel;
using log4net;

namespace FolderTreeSync
{
    /// <summary>
    /// A single instance serves concurrent calls, so both methods may run on the same recordsDb at
    /// once. Calls are not marshalled onto the host's synchronization context.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class RegistrationFailureEventsService : IRegistrationFailureEventsService
    {
        private readonly IRecordsDB recordsDb;
        private static readonly ILog logger = LogManager.GetLogger("RegistrationFailureEventsService");

        public RegistrationFailureEventsService(IRecordsDB recordsDb)
        {
            this.recordsDb = recordsDb ?? throw new ArgumentNullException(nameof(recordsDb));
        }

        public void DeleteRegistrationFailureEvents(DateTime eventRecordingTime)
        {
            logger.Info($"event_name=deletingRegistrationFailureEvents eventRecordingTime={eventRecordingTime}");
            // The strict comparison keeps a record stamped exactly at the cutoff. ToList
            // materialises the matches once, so the delete and the logged count use the same set.
            var recordsToDelete = recordsDb.Query("RegistrationFailureEvents")
                                           .Where(record => record.GetPropertyData<DateTime>("EventRecordingTimeUTC") < eventRecordingTime)
                                           .ToList();

            // With no matches DeleteBatch is skipped and the log reports count=0.
            if (recordsToDelete.Count != 0)
            {
                recordsDb.DeleteBatch(recordsToDelete);
            }

            logger.Info($"event_name=deletedRegistrationFailureEvents eventRecordingTime={eventRecordingTime} count={recordsToDelete.Count}");
        }

        public void DeleteCitrixConnectionFailureLogs(DateTime eventRecordingTime)
        {
            logger.Info($"event_name=deletingCitrixConnectionFailureLogs eventRecordingTime={eventRecordingTime}");
            // Only entries whose Source is "StoreFront Event Log" are removed; entries from other
            // sources stay, however old.
            var recordsToDelete = recordsDb.Query("CitrixConnectionFailureLog")
                                           .Where(record =>
                                               record.GetPropertyData<DateTime>("FailureDate") < eventRecordingTime &&
                                               record.GetPropertyData<string>("Source") == "StoreFront Event Log")
                                           .ToList();

            if (recordsToDelete.Count != 0)
            {
                recordsDb.DeleteBatch(recordsToDelete);
            }

            logger.Info($"event_name=deletedCitrixConnectionFailureLogs eventRecordingTime={eventRecordingTime} count={recordsToDelete.Count}");
        }
    }
}
