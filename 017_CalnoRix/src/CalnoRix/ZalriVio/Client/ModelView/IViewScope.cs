/*
 * Defines what a Model needs from its view scope: a scope-change event, an in-scope test per
 * record, an observable factory and deregistration.
 */
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using System;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    public interface IViewScope
    {
        event EventHandler ScopeChanged;

        void RemoveModel(Model model);
        bool IsInScope(paRecord rr);

        /// <summary>
        /// Model calls this again at every new snapshot cycle, passing itself.
        /// </summary>
        DBRecordObservable CreateObservable(Model model);
    }
}
