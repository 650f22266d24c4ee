/*
 * Tests whether a record is in scope, raises ScopeChanged, and creates or removes per-model
 * observables under a settable root folder path.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ModelView
{
	public interface IViewScope
    {
	    string RootFolderPath { get; set; }

        bool IsInScope(paRecord record);
		event EventHandler ScopeChanged;
        DBRecordObservable CreateObservable(IModel model);
        void RemoveModel(IModel model);
	}
}
