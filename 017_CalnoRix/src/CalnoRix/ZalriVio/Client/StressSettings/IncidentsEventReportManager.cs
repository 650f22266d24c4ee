/*
 * Counts incidents per table and reports the counts to a stats controller every five minutes. The
 * constructor fills the table set once from the incident entities collection, and incidents for
 * any other table are ignored. A timer calls ReportIncidentEvent, which sends a table-to-count
 * array as the "NewIncidentsCountPerTable" event and then sets every counter back to zero.
 * Counters change through Interlocked calls because the timer callback runs on a thread pool
 * thread, apart from the code that records incidents.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Incidents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.StressSettings
{
	public class IncidentsEventReportManager
	{
		private readonly Dictionary< string, IncidentCounter > _dictTableIncidentCount;
		private		CalnoRix.ZalriVio.Stats.IStatsController _statsController = null;
		private readonly Timer _timerReportTask;
		private static readonly ILog _logger = LogManager.GetLogger( "CalnoRix.ZalriVio.Client.AlertsFactory" );
		private const int TIME_TO_WAIT_MILLISECONDS = (60 * 5) * 1000; // 5 minitues

		public IncidentsEventReportManager( CalnoRix.ZalriVio.Stats.IStatsController statsController )
		{
			_statsController = statsController;
			_dictTableIncidentCount = new Dictionary< string, IncidentCounter >();

			InitTables();

			// Due time and period are both 300,000 ms, so the first report comes five minutes
			// after construction and the next ones every five minutes.
			_timerReportTask = new Timer( ReportIncidentEvent, null, IncidentsEventReportManager.TIME_TO_WAIT_MILLISECONDS, IncidentsEventReportManager.TIME_TO_WAIT_MILLISECONDS );
		}

		private void InitTables()
		{
			try {
				List< string > tblNames = IncidentsEntitiesCollection.Current.GetTablesNamesFromEntityToTable();
				foreach (string tblName in tblNames) {
					if (!_dictTableIncidentCount.ContainsKey( tblName )) {
						_dictTableIncidentCount.Add( tblName, new IncidentCounter() );
					}
				}
			} catch (Exception ex) {
				// The error is only logged; the manager keeps running with whatever tables were
				// added before the failure, possibly none.
				_logger.Error( $"InitTable - {ex}" );
			}
		}

		public void Clear()
		{
			_dictTableIncidentCount.Clear();
			// Emptying the table set first makes later incidents be skipped, and a period of -1
			// stops further reports.
			_timerReportTask.Change( -1, -1 ); // stop timer
		}

		public void UpdateIncidentsDeltaDictionary( Incident incident )
		{
			// Incidents whose table was not present when the tables were loaded are dropped
			// without counting.
			if (!_dictTableIncidentCount.ContainsKey( incident.Trigger.TableName ))
				return;

			var tbl = _dictTableIncidentCount[incident.Trigger.TableName];
			tbl.Increment( 1 );
		}

		public void ReportIncidentEvent( object state )
		{
			if (_statsController == null) {
				if (_logger.IsDebugEnabled) {
					_logger.Debug("ReportIncidentEvent - stats controller is null");
				}
				return;
			}
			if (_logger.IsDebugEnabled) {
				_logger.Debug("ReportIncidentEvent - start");
			}
			// Each count is boxed to object to fit the event's tuple payload, e.g. ("Alerts", 3).
			var firedIncidentCounters = _dictTableIncidentCount.Select(pair => Tuple.Create(pair.Key, (object)pair.Value.Count)).ToArray();
			_statsController.ReportEvent("NewIncidentsCountPerTable", null, null, firedIncidentCounters);
			this.ClearReportIncidentEvent();
		}

		private void ClearReportIncidentEvent()
		{
			if (_logger.IsDebugEnabled) {
				_logger.Debug("ReportIncidentEvent - clear started");
			}
			// Keys are copied to an array before the loop; SetCount changes only the counter
			// objects, never the dictionary itself.
			var tables = _dictTableIncidentCount.Keys.ToArray();
			foreach (var tblName in tables) {
				_dictTableIncidentCount[tblName].SetCount( 0 );
			}
			if (_logger.IsDebugEnabled) {
				_logger.Debug("ReportIncidentEvent - clear ended");
			}
		}

		internal class IncidentCounter
		{
			public int Count;

			public void Increment( int num )
			{
				System.Threading.Interlocked.Add( ref Count, num );
			}

			public void SetCount( int num )
			{
				System.Threading.Interlocked.Exchange( ref Count, num );
			}
		}
	}
}
