/*
 * Declares a store of per-record data keyed by RecordIdentifier and fed with TimeStampedRecordData
 * through adds, events, updates, removals and connect or disconnect marks, then summarized as
 * RecordDataSummary items up to an interval end time. Add and AddEvent return nothing, while the
 * update, removal and marking calls return a bool.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
	public interface IRecordsDataRepository
	{
		int Count { get; }

		int LiveCount { get; }

		void Add(RecordIdentifier identifier, TimeStampedRecordData updatedTimeStampedRecordData);

		void AddEvent(RecordIdentifier recordId, TimeStampedRecordData updateData);

		void BeginRead();

		void EndRead();

		void Clear();

		bool Contains(RecordIdentifier recordIdentifier);

		EventTypeEnum GetCurrentState(RecordIdentifier recordIdentifier);

		bool TryMarkAsConnected(RecordIdentifier recordId, TimeStampedRecordData updateData);

		bool MarkAsDisconnected(RecordIdentifier recordId, TimeStampedRecordData updateData);

		IEnumerable<RecordDataSummary> SummarizeCurrentDataState(DateTime intervalEndTime);
		bool TryRemove(RecordIdentifier identifier, TimeStampedRecordData updateData);
		bool TryUpdate(RecordIdentifier recordId, TimeStampedRecordData updateData);
	}
}
