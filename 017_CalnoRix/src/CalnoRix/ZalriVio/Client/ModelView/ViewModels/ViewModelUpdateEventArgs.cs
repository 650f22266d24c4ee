using System;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.Enums;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    /// <summary>
    /// Event data raised with a batch of view record changes and the view model they belong to.
    /// </summary>
    public class ViewModelUpdateEventArgs : EventArgs
    {
        /// <summary> A batch of updates. </summary>
        OrderedEventBuffer<ViewRecord, ViewRecord, ViewRecordUpdate> oUpdateBatch;

        /// <summary> The model whose changes this batch is reporting. </summary>
        ViewModel oModel;

        /// <summary> Constructor. </summary>
        public ViewModelUpdateEventArgs(ViewModel viewModel, OrderedEventBuffer<ViewRecord, ViewRecord, ViewRecordUpdate> batch)
        {
            this.Model = viewModel;
            // The batch is stored as passed, with no copy or null check, and this class exposes no
            // accessor for it.
            this.oUpdateBatch = batch;
        }

        /// <summary> The model whose changes this batch is reporting. </summary>
        public ViewModel Model
        {
            get { return this.oModel; }
            private set { this.oModel = value; }
        }
    }
}
