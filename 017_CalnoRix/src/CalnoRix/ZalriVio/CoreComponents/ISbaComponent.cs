/*
 * Declares the SBA contract: the batch update from InitializeBatchUpdate is sent with
 * SubmitChanges, and separate events exist for a successful and a failed update.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents.Events;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ISbaComponent
    {
        event EventHandler<SbaUpdatedEventArgs> SbaUpdated;
        event EventHandler<SbaUpdateFailedEventArgs> SbaUpdateFailed;

        BatchSbaUpdate InitializeBatchUpdate();

        Task SubmitChanges(BatchSbaUpdate update, bool backgroundOperation);
    }
}
