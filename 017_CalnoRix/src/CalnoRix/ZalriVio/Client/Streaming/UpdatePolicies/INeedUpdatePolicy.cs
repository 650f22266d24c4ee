/*
 * Declares whether an IFieldData needs updating with a new value at a timestamp for an event type.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies
{
	public interface INeedUpdatePolicy
	{
		bool IsNeedUpdate(DateTime progressiveRecordData, IFieldData currField, object newValue, DateTime timestamp, EventTypeEnum eventType);
	}
}
