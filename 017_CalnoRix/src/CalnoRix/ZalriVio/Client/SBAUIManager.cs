/*
 * Keeps a set of script IDs referenced by enabled incident triggers, so callers can ask whether a
 * given script is used or whether any is. The constructor fetches the console engine and
 * subscribes to configuration, trigger and SBA events. A configuration load, trigger update or
 * trigger removal rebuilds the whole set from all triggers, while an added trigger only adds its
 * own IDs and a removed SBA only drops its root ID. Enabled is a separate flag that raises
 * EnabledChanged when it actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Stats;
using ZalriVio.ConfigurationModels.Models.Triggers;

namespace CalnoRix.ZalriVio.Client
{
    public class SBAUIManager : IUIComponentsManager
    {
        private const string OUTPUT_DESTINATION_ACTION_ID_FIELD = "ActionID";

        public event EventHandler EnabledChanged;

        private readonly paConsoleEngine mConsoleEngine;
        private IIncidentTriggersComponent m_incidentTriggers;
        private ISbaComponent m_sbaComponent;
        private bool m_Enabled = true;
        private HashSet<string> scriptsInUse = new HashSet<string>();  // script id that is used from trigger

        public SBAUIManager()
        {
            // The service director must hand back a paConsoleEngine, since every later line in the
            // constructor dereferences it.
            mConsoleEngine = CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;

            mConsoleEngine.PublicConfiguration.PublicConfigurationLoaded += PublicConfiguration_PublicConfigurationLoaded;

            m_incidentTriggers = mConsoleEngine.GetProvider<IIncidentTriggersComponent>();
            m_incidentTriggers.IncidentTriggerAdded += IncidentTriggers_IncidentTriggerAdded;
            m_incidentTriggers.IncidentTriggerRemoved += IncidentTriggers_IncidentTriggerRemoved;
            m_incidentTriggers.IncidentTriggerUpdated += IncidentTriggers_IncidentTriggerUpdated;

            m_sbaComponent = mConsoleEngine.GetProvider<ISbaComponent>();
            m_sbaComponent.SbaUpdated += SbaComponent_SbaUpdated;
        }

        private void PublicConfiguration_PublicConfigurationLoaded(object sender, CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            UpdateScriptInTriggerList();
        }

        private void IncidentTriggers_IncidentTriggerAdded(object sender, IncidentTriggerEventArgs e)
        {
            var scripts = GetScriptsFromTriggerActions(new List<IncidentTriggerModel> { e.IncidentTrigger });
            // Merges into the existing set instead of rebuilding, so IDs contributed by other
            // triggers stay.
            scriptsInUse.AddMany(scripts);
        }

        private void IncidentTriggers_IncidentTriggerUpdated(object sender, IncidentTriggerEventArgs e)
        {
            UpdateScriptInTriggerList();
        }

        private void IncidentTriggers_IncidentTriggerRemoved(object sender, IncidentTriggerEventArgs e)
        {
            // Rebuilding rather than removing this trigger's IDs keeps any IDs that other triggers
            // still reference.
            UpdateScriptInTriggerList();
        }

        private void SbaComponent_SbaUpdated(object sender, SbaUpdatedEventArgs e)
        {
            foreach (var sba in e.RemovedSba)
            {
                // Entries with an empty or null root ID are skipped, since they were never added
                // as script IDs.
                if (!String.IsNullOrEmpty(sba.SBARootId))
                    scriptsInUse.Remove(sba.SBARootId);
            }
        }

        private void UpdateScriptInTriggerList()
        {
            // Replaces the set reference outright, so IDs from triggers that are now disabled or
            // gone drop out.
            scriptsInUse = GetScriptsFromTriggerActions(m_incidentTriggers.GetAllTriggers());

        }

        private HashSet<string> GetScriptsFromTriggerActions(IEnumerable<IncidentTriggerModel> triggers)
        {
            // Example: an enabled trigger with a RunAction action whose properties include
            // ActionID = "X" yields {"X"}; the name match is ordinal and case-sensitive, and null
            // values are dropped.
            return triggers
                .Where(trigger => trigger.Enabled)
                .SelectMany(trigger => trigger.Actions)
                .Where(action => action.TriggerActionType == eIncidentTaskType.RunAction)
                .SelectMany(action => action.Properties)
                .Where(property => string.Equals(property.Name, OUTPUT_DESTINATION_ACTION_ID_FIELD))
                .Select(property => property.Value)
                .Where(val => val != null)
                .ToHashSet();
        }

        #region IUIComponentsManager Members

        public bool Enabled
        {
            set
            {
                // Assigning the current value returns early, so EnabledChanged fires only on a
                // real change.
                if (value == m_Enabled)
                    return;

                m_Enabled = value;

                OnEnabledChanged();
            }
            get
            {
                return m_Enabled;
            }
        }

        private void OnEnabledChanged()
        {
            if (EnabledChanged != null)
                EnabledChanged(this, EventArgs.Empty);
        }


        public bool IsScriptInUse(string sBAId)
        {
            return scriptsInUse.Contains(sBAId);
        }

        public bool IsAAExistsInOrg()
        {
            return scriptsInUse.Any();
        }

        public void EvaluateEnable()
        {

        }

        public void NotifyConfigurationLoaded()
        {

        }

        public void NotifyConfigurationUnloaded()
        {

        }


        #endregion
    }
}
