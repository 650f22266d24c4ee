/*
 * Declares the solve configuration contract, exposing the current model and an event for its
 * updates. Its asynchronous SubmitChanges takes a whole replacement model rather than an update
 * object.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ISolveConfigurationComponent
    {
        SolveConfigurationModel SolveConfiguration { get; }
        event EventHandler<SolveConfigurationUpdatedEventArgs> SolveConfigurationUpdated;

        Task SubmitChanges(SolveConfigurationModel configuration);
    }
}
