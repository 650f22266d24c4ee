/*
 * Exposes a record's property collection and its Guid.
 */
using System;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
	public interface IRecordData
    {
		RecordPropertyCollection Properties { get; }
        Guid recordGuid { get; }
    }
}
