/*
 * Removes stored failure records older than a caller-given cutoff from the records database, with
 * one method for each record type. Each method queries its record type, filters the result on a
 * date property with a strict less-than, deletes the matches in a single batch call only when
 * there are any, and writes a start log line and an end log line with the count.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState
{
    internal class RegistrationFailureEventsService : IRegistrationFailureEventsService
    {
        private readonly IRecordsDB _recordsDb;
        private static readonly ILog _logger = LogManager.GetLogger("RegistrationFailureEventsService");
        public RegistrationFailureEventsService(IRecordsDB recordsDb)
        {
            // A null database is rejected here so the delete methods can use the field without
            // checking it.
            _recordsDb = recordsDb ?? throw new System.ArgumentNullException(nameof(recordsDb));
        }

        public void DeleteRegistrationFailureEvents(System.DateTime eventRecordingTime)
        {
            _logger.Info($"event_name=deletingRegistrationFailureEvents eventRecordingTime={eventRecordingTime}");
            // The comparison is strict, so a record stamped exactly at the cutoff is kept: a
            // cutoff of 10:00 deletes a 09:59 record but not a 10:00 one.
            List<paRecord> recordsToDelete = _recordsDb.Query("RegistrationFailureEvents")
                .Where(r => r.GetPropertyData<System.DateTime>("EventRecordingTimeUTC") < eventRecordingTime).ToList();
            // The batch call is skipped for an empty list, but the end log line below still
            // reports a count of zero.
            if (recordsToDelete.Count > 0)
            {
                _recordsDb.DeleteBatch(recordsToDelete);
            }
            _logger.Info($"event_name=deletedRegistrationFailureEvents eventRecordingTime={eventRecordingTime} count={recordsToDelete.Count}");

        }

        public void DeleteCitrixConnectionFailureLogs(System.DateTime eventRecordingTime)
        {
            _logger.Info($"event_name=deletingCitrixConnectionFailureLogs eventRecordingTime={eventRecordingTime}");
            // Records whose Source equals the StoreFront Event Log string are kept whatever their
            // FailureDate. C# string inequality is ordinal and case-sensitive, so only an exact
            // match is kept.
            var xenAppConnectionLogstoDelete = _recordsDb.Query("CitrixConnectionFailureLog")
                .Where(r => r.GetPropertyData<System.DateTime>("FailureDate") < eventRecordingTime)
                .Where(r => r.GetPropertyData<string>("Source") != "StoreFront Event Log")
                .ToList();

            if (xenAppConnectionLogstoDelete.Count > 0)
            {
                _recordsDb.DeleteBatch(xenAppConnectionLogstoDelete);
            }

            _logger.Info($"event_name=deletedCitrixConnectionFailureLogs eventRecordingTime={eventRecordingTime} count={xenAppConnectionLogstoDelete.Count}");

        }
    }
}
