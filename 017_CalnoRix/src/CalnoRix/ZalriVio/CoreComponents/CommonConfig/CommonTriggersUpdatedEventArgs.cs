/*
 * Carries a changeset of incident trigger models to event handlers; the constructor rejects a null
 * changeset with ArgumentNullException, so a newly built instance always holds one.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;

namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
    public class CommonTriggersUpdatedEventArgs : EventArgs
    {
        public Changeset<IncidentTriggerModel> Changeset;
        public CommonTriggersUpdatedEventArgs(Changeset<IncidentTriggerModel> changeset)
        {
            Changeset = changeset ?? throw new ArgumentNullException(nameof(changeset));
        }
    }
}
