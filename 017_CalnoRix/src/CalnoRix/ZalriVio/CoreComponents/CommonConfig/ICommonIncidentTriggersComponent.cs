/*
 * Contract exposing a read-only, string-keyed map of incident trigger models and one event for
 * trigger updates.
 */
using ZalriVio.ConfigurationModels.Models.Triggers;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
    public interface ICommonIncidentTriggersComponent
    {
        IReadOnlyDictionary<string, IncidentTriggerModel> CommonTriggers { get; }
        event EventHandler<CommonTriggersUpdatedEventArgs> CommonTriggersUpdated;
    }
}
