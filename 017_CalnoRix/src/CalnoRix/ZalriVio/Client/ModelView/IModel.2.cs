/*
 * A disposable model whose On methods register reset, add, remove and update callbacks and return
 * the model itself, so registrations chain. It also exposes view and resource descriptors, an int
 * id, and filter invalidation for given records.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ModelView
{
	public interface IModel : IDisposable
	{
		IModel OnReset(Action<IEnumerable<ViewRecord>> calback);
		IModel OnAdd(Action<ViewRecord> callback);
		IModel OnRemove(Action<ViewRecord> callback);
		IModel OnUpdate(Action<ViewRecordUpdate> callback);
		ViewDescriptor ViewDescriptor { get; }
		ResourceDescriptor ResourceDescriptor { get; }
	    int Id { get; }
	    void InvalidateFilter(IEnumerable<paRecord> records);
	    void DebugFormat(string format, params object[] args);
	    void Activate();
	    bool IsActivated { get; }
	}
}
