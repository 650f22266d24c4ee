/*
 * Collects drilldown configuration rule models into three sets (added, updated, deleted), each
 * indexed by the key the model's GetKey returns. A model with the same key as one already in a set
 * replaces it, so each set keeps only the last model given per key. AddOrUpdate sends a model to
 * Updated only when its key is already there, and otherwise to Added. ModelHasChanges and GetModel
 * look only at Added and Updated, so a key that is only in Deleted counts as unchanged and has no
 * model.
 */
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Models;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration.Communicaton.Models;
using ZalriVio.ConfigurationModels.Models.UserPreferences;
using ZalriVio.Common.ValueObjects;
using ZalriVio.Common.Enums;
using paCompute.Core;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class DrilldownConfigurationRulesUpdate
    {
        /// <summary>
        /// The readonly fields fix only the dictionary references, so callers can still read and
        /// change their contents directly.
        /// </summary>
        public readonly Dictionary<string, DrilldownConfigurationRuleModel> Added;
        public readonly Dictionary<string, DrilldownConfigurationRuleModel> Updated;
        public readonly Dictionary<string, DrilldownConfigurationRuleModel> Deleted;

        public DrilldownConfigurationRulesUpdate()
        {
            Added = new Dictionary<string, DrilldownConfigurationRuleModel>();
            Updated = new Dictionary<string, DrilldownConfigurationRuleModel>();
            Deleted = new Dictionary<string, DrilldownConfigurationRuleModel>();
        }

        public void Add(DrilldownConfigurationRuleModel model)
        {
            // Assigning through the indexer overwrites an existing entry instead of throwing on a
            // duplicate key, as Dictionary.Add would.
            Added[model.GetKey()] = model;
        }

        public void Update(DrilldownConfigurationRuleModel model)
        {
            Updated[model.GetKey()] = model;
        }

        public void Delete(DrilldownConfigurationRuleModel model)
        {
            Deleted[model.GetKey()] = model;
        }
        
        public void AddOrUpdate(DrilldownConfigurationRuleModel model)
        {
            var key = model.GetKey();
            // For example, if Update was called earlier with a model whose key is "k", a later
            // model with key "k" replaces that entry. With no such entry, the model goes to Added,
            // even when Added already holds "k".
            if (Updated.ContainsKey(key))
                Updated[model.GetKey()] = model;
            else
                Added[model.GetKey()] = model;
        }

        public bool ModelHasChanges(string key)
        {
            // Deleted is not consulted, so a key that is only in Deleted returns false.
            return Added.ContainsKey(key) || Updated.ContainsKey(key);
        }
        
        public DrilldownConfigurationRuleModel GetModel(string key)
        {
            // Added is checked first, so when both sets hold the key, the Added model wins.
            if (Added.TryGetValue(key, out var model))
                return model;
            if (Updated.TryGetValue(key, out model))
                return model;
            return null;
        }
    }
}
