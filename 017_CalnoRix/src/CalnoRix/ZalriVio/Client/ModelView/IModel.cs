using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    /// <summary>
    /// A view model: register callbacks with the On methods, then call Activate. Dispose stops
    /// further events.
    /// </summary>
    public interface IModel : System.IDisposable
    {
        void Activate();

        /// <summary>
        /// Indicate that this model is being represented in a block that is visible to the end user.
        /// This may have a performance effect on the observables that will be provisioned for the model,
        /// but it should not change the semantics of the operations upon the model.
        /// </summary>
        bool IsActivated { get; }
        void InvalidateFilter(IEnumerable<paRecord> records);
        /// <summary>
        /// Each On method replaces any earlier callback and returns the model so calls can be
        /// chained.
        /// </summary>
        IModel OnReset(Action<IEnumerable<ViewRecord>> calback);
        IModel OnAdd(Action<ViewRecord> callback);
        IModel OnRemove(Action<ViewRecord> callback);
        IModel OnUpdate(Action<ViewRecordUpdate> callback);
    }
}
