/*
 * Keeps an editable copy of the agent configuration rules apart from the last saved snapshot, and
 * binds that copy to a grid. The constructor deep-copies existingConfig into NewConfig and wraps
 * its rules in rulesSource. AddRule, DeleteRules and EditRule change NewConfig and push a new list
 * through rulesSource, whose subscriber rebinds the grid and re-evaluates IsContentDirty.
 * SaveDataToConfigFile audits the change first, then replaces the snapshot with clones of
 * NewConfig, so the dirty check afterwards compares against the saved state.
 */
using System;
using System.Collections.Generic;
using System.Dataflow;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using paConsole.UI.AgentConfigurationControls;
using paConsole.UI.Dialogs;
using Auditing;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.AgentConfiguration;
using System.Threading.Tasks;
using CalnoRix.ZalriVio;
using CalnoRix.Services;

namespace paConsole.UI.ServiceMonitoring
{
    public class AgentConfigurationSettingsManager
    {
        /// <summary>
        /// The list shown in the grid. Its order is the row order that DeleteRules and EditRule
        /// index into.
        /// </summary>
        private VariableSource<List<AgentConfigurationRule>> _rulesSource;
        public VariableSource<List<AgentConfigurationRule>> rulesSource
        {
            get
            {
                return _rulesSource;
            }
            set
            {
                _rulesSource = value;
            }
        }

        /// <summary>
        /// Snapshot of the last saved rules. It is replaced only by a save and never edited in
        /// place, so CheckIfChanged and the audit's old values can compare against it.
        /// </summary>
        private ServicesConfigurationSettings _existingConfig;
        private ServicesConfigurationSettings existingConfig
        {
            get
            {
                return _existingConfig;
            }
            set
            {
                _existingConfig = value;
            }
        }

        private readonly ServicesConfigurationSettings _newConfig;
        public ServicesConfigurationSettings NewConfig
        {
            get
            {
                return _newConfig;
            }
        }

        //Determine whether the new config has changed hence should be saved
        private readonly Source<bool> _isContentDirty;
        public Source<bool> IsContentDirty
        {
            get
            {
                return _isContentDirty;
            }
        }

        private DataGridViewX _gridRules;
        private DataGridViewX GridRules
        {
            get
            {
                return _gridRules;
            }
            set
            {
                _gridRules = value;
            }
        }

        private IAuditingManager _auditingManager;
        private ActionAuditLogEntry _auditEntry;


        /// <summary>
        /// Rules are copied in order of their values, and each one is cloned. Edits made through
        /// NewConfig therefore leave the passed-in config untouched.
        /// </summary>
        public AgentConfigurationSettingsManager(DataGridViewX gridRules, ServicesConfigurationSettings config)
        {
            //Init
            GridRules = gridRules;

            //Store existing data for save operation
            existingConfig = config;

            //Create new data for internal changes
            _newConfig = new ServicesConfigurationSettings(); // must be non-null
            NewConfig.Rules = new CalnoRix.Configuration.KeyedConfigurationCollection<AgentConfigurationRule>(); // must be non-null                        

            //Must not edit the existing config but we need this for bookkeeping
            foreach (var pair in (existingConfig.Rules.OrderBy(o => o.Value).ToDictionary(o => o.Key, o => o.Value)))
            {
                var newValue = (AgentConfigurationRule)pair.Value.Clone(); //deep copy
                KeyValuePair<string, AgentConfigurationRule> newPair = new KeyValuePair<string, AgentConfigurationRule>(pair.Key, newValue);
                NewConfig.Rules.Add(newPair);
            }

            // The dirty state is computed on demand by CheckIfChanged rather than stored.
            _isContentDirty = new FuncSource<bool>(CheckIfChanged);

            //Init with NewConfig
            _rulesSource = new VariableSource<List<AgentConfigurationRule>>(NewConfig.Rules.Values.ToList());
            // From here on, every SetValue rebinds the grid and refreshes the dirty flag.
            _rulesSource.Subscribe(OnDataSourceUpdate);

            if (_auditingManager == null)
            {
                _auditingManager = ServiceDirector.TryGetService<Auditing.Interfaces.IActionAuditingManager>(null);
            }
        }

        internal async Task SaveDataToConfigFile(bool runAudit = true)
        {
            // Auditing runs before the snapshot is replaced, so the audit entry records the
            // pre-save rules as the old values.
            if (runAudit) 
            {
                await runAuditing().ConfigureAwait(false);
            }

            // The snapshot is rebuilt from clones so that later edits to NewConfig cannot leak
            // into it.
            existingConfig = new ServicesConfigurationSettings(); // must be non-null

            foreach (var pair in NewConfig.Rules)
            {
                var newValue = (AgentConfigurationRule)pair.Value.Clone(); //deep copy
                KeyValuePair<string, AgentConfigurationRule> newPair = new KeyValuePair<string, AgentConfigurationRule>(pair.Key, newValue);
                existingConfig.Rules.Add(newPair);
            }

            // After the copy, NewConfig and the snapshot hold equal rules, so the dirty flag can
            // drop to false.
            this.IsContentDirty.Deliver();

            // _auditEntry is set by OnSaveForAudit. After the save it is marked Completed and
            // inserted again.
            if (this._auditEntry != null)
            {
                _auditEntry.Status = ActionStatus.Completed;
                await _auditingManager.InsertLogEntry(_auditEntry).ConfigureAwait(false);
            }              
        }

        private async Task<bool> runAuditing()
        {
            return await _auditingManager.RunAudit(() => OnSaveForAudit());
        }


        #region events

        private void OnDataSourceUpdate(List<AgentConfigurationRule> DataSource)
        {
            // Clearing the source first makes the grid rebind even when the same list instance
            // comes back, as it does from DeleteRules.
            GridRules.DataSource = null;
            GridRules.Refresh();
            GridRules.DataSource = DataSource;

            this.IsContentDirty.Deliver();
        }

        /// <summary>
        /// A null rule is ignored. The list is rebuilt from NewConfig, so the new rule appears
        /// wherever the keyed collection places it.
        /// </summary>
        public void AddRule(AgentConfigurationRule rule)
        {
            if (rule == null)
            {
                return;
            }
            NewConfig.Rules.Add(rule);
            List<AgentConfigurationRule> rules = new List<AgentConfigurationRule>();
            foreach (var kvp in NewConfig.Rules)
            {
                rules.Add(kvp.Value);
            }
            this.rulesSource.SetValue(rules);
        }

        /// <summary>
        /// removedIndex is a row in rulesSource.Value. An index outside the list throws from the
        /// List indexer.
        /// </summary>
        public void DeleteRules(int removedIndex)
        {
            AgentConfigurationRule removedRule = this.rulesSource.Value[removedIndex];

            if (NewConfig.Rules.ContainsKey(removedRule.GetKey()))
            {
                NewConfig.Rules.Remove(removedRule.GetKey());
            }

            // The same list instance is handed back to SetValue so that subscribers still fire.
            this.rulesSource.Value.Remove(removedRule);
            this.rulesSource.SetValue(this.rulesSource.Value);
        }

        public void EditRule(AgentConfigurationRule rule, int rowIndex)
        {
            if (rule == null)
            {
                return;
            }
            // NewConfig and LastModified change only when a rule with this key already exists. The
            // grid list is updated either way.
            if (NewConfig.Rules.ContainsKey(rule.GetKey()))
            {        
                this.NewConfig.Rules[rule.GetKey()] = rule;
                this.NewConfig.LastModified = DateTime.UtcNow.Ticks;
            }
            // Replaces one row in place. With rows [A, B, C] and rowIndex 1, the result is [A] +
            // [rule] + [C]; a rowIndex past the end appends the rule instead.
            var list = rulesSource.Value.Take(rowIndex).Concat(new AgentConfigurationRule[] { rule }).Concat(rulesSource.Value.Skip(rowIndex + 1)).ToList();
            this.rulesSource.SetValue(list);
        }
        #endregion

        /// <summary>
        /// After each binding, hides the Name and RuleId columns, checking first that each column
        /// exists.
        /// </summary>
        public void DataBindingComplete(DataGridViewBindingCompleteEventArgs eventArgs) 
        {
            if (this.GridRules.Columns["Name"] != null)
            {
                this.GridRules.Columns["Name"].Visible = false;
            }
            if (this.GridRules.Columns["RuleId"] != null)
            {
                this.GridRules.Columns["RuleId"].Visible = false;
            }
        }

        /// <summary>
        /// Both sides are sorted by Name, so reordering alone does not count as a change.
        /// SequenceEqual then compares the rules using the rule type's own equality.
        /// </summary>
        private bool CheckIfChanged()
        {
            return !(
                this.NewConfig.Rules.Values.OrderBy(r => r.Name).SequenceEqual(this.existingConfig.Rules.Values.OrderBy(r => r.Name)) 
                ); 
        }


        /// <summary>
        /// Called through RunAudit. It stores the entry in _auditEntry so SaveDataToConfigFile can
        /// complete it later.
        /// </summary>
        private async Task OnSaveForAudit()
        {
            var auditId = Guid.NewGuid();
            _auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(auditId.ToString(), "Edit Service Monitoring Settings", null, null);
            _auditEntry.ObjectType = "Settings";
            _auditEntry.ObjectGuid = Guid.NewGuid().ToString();
            _auditEntry.GroupId = Guid.NewGuid().ToString();

            string oldVal = string.Empty;
            string newVal = string.Empty;
            // The old and new values are each rule joined with ", ", logged under the snapshot's
            // Type.
            oldVal = this.existingConfig.Rules.Select(v => v.Value).Cast<AgentConfigurationRule>().ConcatToString(", ");
            newVal = this.NewConfig.Rules.Select(v => v.Value).Cast<AgentConfigurationRule>().ConcatToString(", ");
            AuditEntryCreator.AddChangeToDetails(_auditEntry.Details, this.existingConfig.Type.ToString(), oldVal, newVal);
            await _auditingManager.InsertLogEntry(_auditEntry);
        }

    }
}
