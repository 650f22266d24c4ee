using System;
using System.Collections.Generic;

namespace ZalriVio.Core.Client.Managers
{
    /// <summary>
    /// Trigger base manager logic for all agent conditions
    /// </summary>
    internal class TriggersManager
    {
        /// <summary>
        /// Uses for ensure that some action applied whole triggers
        /// </summary>
        public readonly Dictionary<string, IcidentsManager> Instances;

        /// <summary>
        /// Event Handler for action that applied to concrete trigger
        /// </summary>
        public event Action<string, int> OnIcidentAction;

        public TriggersManager(IEnumerable<string> triggerIds)
        {
            // Keys are trigger ids; a repeated id overwrites the earlier entry, so each id ends up
            // with exactly one condition set.
            Instances = new Dictionary<string, IcidentsManager>();
            foreach (var triggerId in triggerIds)
            {
                // Each condition set holds a back reference to this manager so that its actions
                // can be raised through OnIcidentAction.
                Instances[triggerId] = new IcidentsManager(triggerId, this);
            }
        }

        /// <summary>
        /// Resets the conditions of every trigger.
        /// </summary>
        public void ResetAllConditions()
        {
            Instances.Values.ForEach(p => p.ResetConditions());
        }

        /// <summary>
        /// Sends event about applied to trigger action
        /// </summary>
        internal void TriggerOnAction(string triggerID, int triggerCode)
        {
            // Subscribers are optional; with none attached the action is dropped.
            OnIcidentAction?.Invoke(triggerID, triggerCode);
        }

        /// <summary>
        /// Set New Settings to Triggers according with ids
        /// </summary>
        internal void ApplyNewSettingsToIcidents(int newSettingIndex, string[] iids)
        {
            // Every trigger has the same fixed number of conditions, so the index must fall within
            // that count or this throws IndexOutOfRangeException.
            foreach (var iidsKey in Instances.Values)
            {
                // The same ids are applied to the condition with this index on every trigger, not
                // just on one.
                iidsKey.Conditions[newSettingIndex].SetCurrentSetting(iids);
            }
        }

        /// <summary>
        /// Resets the condition with the given index for all triggers
        /// </summary>
        internal void ResetConditions(int newSettingIndex)
        {
            foreach (var incident in Instances.Values)
            {
                // The index must be within the per-trigger condition count, as in
                // ApplyNewSettingsToIcidents.
                incident.Conditions[newSettingIndex].ResetConditions();
            }
        }

        /// <summary>
        /// Passes the monitor state to every condition of all triggers
        /// </summary>
        internal void SetMonitorState(string triggerID)
        {
            foreach (var incident in Instances.Values)
            {
                foreach (var condition in incident.Conditions)
                {
                    // The same trigger id is passed to every condition of every trigger, not only
                    // to the trigger it names.
                    condition.SetMonitorState(triggerID);
                }
            }
        }
    }
}
