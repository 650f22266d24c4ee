/*
 * Declares updating an IFieldData from ITimedData with a value, time and event type under a
 * settable INeedUpdatePolicy, plus aligning a field and summarizing one at a time.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters
{
	public interface IFieldDataUpdater
	{
		DataUpdaterEnum DataUpdaterType { get; }

		INeedUpdatePolicy UpdatePolicy { get; set; }

		IFieldData GetSummarizedFieldData(ITimedData timedData, IFieldData currField, DateTime updateTime);

		void AlignData(IFieldData fieldData);

		bool TryUpdate(ITimedData timedData, IFieldData currField, object updatedValue, DateTime updateTime, EventTypeEnum eventType);
	}
}
