using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Cache
{
	/// <summary>
	///     Stores a subset of counter values that must be regularly updated at a slow pace.
	/// </summary>
	public class CounterAggregationSet : Dictionary<string, CounterAggregation>
	{
		/// <summary>
		/// Time of the latest connected/disconnected flip; while disconnected it marks the start of
		/// the current outage.
		/// </summary>
		private DateTime _lastConnectionStatusChangeTime;
		private readonly object _lockConnectionStatus = new object();

		private bool _machineConnected = true;
		private TimeSpan _timeDisconnecting = TimeSpan.Zero;

		/// <summary>
		///     Current time connectivity status for machine associated with this aggregation data.
		/// </summary>
		public bool IsConnected
		{
			get => _machineConnected;
			// This flag setter is supposed to be called *only* by MarkConnected and MarkDisconnected.
			private set => _machineConnected = value;
		}

		public DateTime LastConnectionStatusChangeTime
		{
			get => _lastConnectionStatusChangeTime;
			set => _lastConnectionStatusChangeTime = value;
		}

		public TimeSpan DisconnectDuration
		{
			get => _timeDisconnecting;
			// This flag setter is supposed to be called *only* by MarkConnected.
			private set => _timeDisconnecting = value;
		}

		/// <summary>
		/// Only the first call in a disconnected run records the time, so repeated calls never move
		/// the outage start. The elapsedTime argument is not used.
		/// </summary>
		internal void MarkDisconnected(long elapsedTime, DateTime timestampUtc)
		{
			lock (_lockConnectionStatus)
			{
				if (IsConnected)
				{
					IsConnected = false;
					LastConnectionStatusChangeTime = timestampUtc;
				}
			}
		}

		/// <summary>
		/// Adds the outage length to DisconnectDuration once per reconnect. For example,
		/// disconnected at 10:00:00 and reconnected at 10:00:30 adds 30 seconds. A connected set
		/// ignores the call.
		/// </summary>
		internal void MarkConnected(long elapsedTime, DateTime timestampUtc)
		{
			lock (_lockConnectionStatus)
			{
				if (!IsConnected)
				{
					IsConnected = true;
					DisconnectDuration += timestampUtc - LastConnectionStatusChangeTime;
					LastConnectionStatusChangeTime = timestampUtc;
				}
			}
		}

		public void Update(FieldActivitySettings fieldSettings, IActivityStateElapsed state, PerfData counter, long elapsed, DateTime timestampUtc)
		{
			// Any counter update counts as proof the machine is reachable, so it closes an open
			// outage before the value is stored.
			MarkConnected(elapsed, timestampUtc);

			if (TryGetValue(fieldSettings.FieldName, out var aggregation))
			{
				aggregation.Update(fieldSettings, state, counter);
				return;
			}
			// The first update for a field name creates its aggregation; later ones update it in
			// place.
			this[fieldSettings.FieldName] = new CounterAggregation(fieldSettings, state, counter);
		}
	}

	public class CounterSample
	{
		public float Min, Max, Last, AVG;
		public string Tag;
		public string CounterName;
		public bool NAEnableMode;

		/// <summary>
		/// Only the name and the NA tag are set; the numeric fields stay 0.
		/// </summary>
		public static CounterSample CreateNA(string counterName) => new CounterSample
		{
			CounterName = counterName,
			Tag = PerfData.NA.Tag
		};
	}
}
