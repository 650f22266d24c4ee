/*
 * Stores drill-down rules grouped by table and turns rule values into audit text.
 * DrillDownConfiguration keeps one DrilldownViewConfig per table display name, and each view keeps
 * its DrilldownRuleConfig entries keyed by DrillDownRuleID. SetRule, TryGetRule and Remove all go
 * through those two keyed lookups. TryGetRule also treats "Computers" and "Machines" as
 * interchangeable table names. TranslateSource and DrillDownRuleTranslator turn stored values into
 * audit text, and DrillDownRuleTranslator converts a Priority into the rule's 1-based position
 * among rules of the same table and Type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Auditing;
using log4net;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Validation;
using System.Configuration;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ConfigurationAuditing;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.XenDesktop;
using System.Runtime.CompilerServices;
namespace CalnoRix.ZalriVio.Client
{
    public class DrillDownConfiguration
    {
        /// <summary>
        /// Keyed by table display name: SetRule inserts under From.TableNameDisplay, and
        /// DrilldownViewConfig.GetKey returns TableDisplayName.
        /// </summary>
        KeyedConfigurationCollection<DrilldownViewConfig> _rulesByTable;
       
        /// <summary>
        /// A call with no arguments, as in Default, binds to this constructor rather than the
        /// optional-parameter one, so it yields a regular (non-script-action) collection.
        /// </summary>
        public DrillDownConfiguration()
        {
            RulesByTable = new KeyedConfigurationCollection<DrilldownViewConfig>();
            // Both constructors start UserApprovedCommonConfig at 1.
            UserApprovedCommonConfig = 1;
            IsScriptActionCollection = (short)0;
        }
        public DrillDownConfiguration(short isScriptActionCollection=(short)0)
        {
            RulesByTable = new KeyedConfigurationCollection<DrilldownViewConfig>();
            UserApprovedCommonConfig = 1;
            IsScriptActionCollection = isScriptActionCollection;
        }
        public static DrillDownConfiguration Default
        {
            get { return new DrillDownConfiguration(); }
        }
        /// <summary>
        /// Passing 1 marks the collection as holding script-action rules.
        /// </summary>
        public static DrillDownConfiguration DefaultScriptAction
        {
            get { return new DrillDownConfiguration((Int16)1); }
        }
        
        /// <summary>
        /// Rules for a given Table
        /// </summary>
        [CalnoRix.Configuration.ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<DrilldownViewConfig> RulesByTable
        {
            get { return _rulesByTable; }
            set { _rulesByTable = value; }
        }

        short _userApprovedCommonConfig;
        [CalnoRix.Configuration.ConfigAttribute(Category = "CustomDrillDownAgreement")]
        public short UserApprovedCommonConfig
        {
            get { return _userApprovedCommonConfig; }
            set { _userApprovedCommonConfig = value; }
        }

        short _isScriptActionCollection;
        /// <summary>
        /// Determines the collection type
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute()]
        public short IsScriptActionCollection
        {
            get { return _isScriptActionCollection; }
            set { _isScriptActionCollection = value; }
        }


        /// <summary>
        /// Uses the rule's own source table and ID, so the rule is removed from whichever view it
        /// was stored under.
        /// </summary>
        public void Remove(DrilldownRuleConfig ruleConfig)
        {
            Remove(ruleConfig.From.TableNameDisplay, ruleConfig.DrillDownRuleID);
        }
        public void Remove(string tableName, string itemID)
        {
            DrilldownViewConfig dvConfig;
            // Unlike TryGetRule and SetRule, the table name goes through
            // ConvertNameInCaseIsComputerTableName before the lookup. A missing table or rule ID
            // leaves everything unchanged, and the Remove result is not used.
            if (RulesByTable.TryGetValue(ZalriVioSchema.ConvertNameInCaseIsComputerTableName(tableName),out dvConfig))
            {
                if (dvConfig.Rules.ContainsKey(itemID))
                {
                    var res = dvConfig.Rules.Remove(itemID);
                }
            }
        }

        public bool TryGetRule(string tableName, string ItemId, out DrilldownRuleConfig drilldownConfig)
        {
            // The out value starts as null so that every false path returns null unless a
            // TryGetValue call below sets it.
            drilldownConfig = null;
            DrilldownViewConfig dvConfig;

                   
            // If the table exists but lacks the rule, the code falls through to the alias checks
            // below rather than returning false.
            if (RulesByTable.TryGetValue(tableName, out dvConfig))
            {
                if (dvConfig.Rules.TryGetValue(ItemId, out drilldownConfig))
                {
                    return true;
                }
            }
            // "Computers" and "Machines" act as aliases. For example, a rule stored under
            // "Machines" is still found when asked for under "Computers", and the other way round.
            // Any other table name only gets the exact lookup above.
            if (tableName == "Computers")
            {
                if (RulesByTable.TryGetValue("Machines", out dvConfig))
                {
                    return dvConfig.Rules.TryGetValue(ItemId, out drilldownConfig);
                }
            }
            if (tableName == "Machines")
            {
                if (RulesByTable.TryGetValue("Computers", out dvConfig))
                {
                    return dvConfig.Rules.TryGetValue(ItemId, out drilldownConfig);
                }
            }
            return false;
        }

        public bool TryGetRule(DrilldownRuleConfig config, out DrilldownRuleConfig drilldownConfig)
        {
            return TryGetRule(config.From.TableNameDisplay, config.DrillDownRuleID, out drilldownConfig);
        }

        /// <summary>
        /// Adds or replaces a rule. Its table view is created empty on first use, then the rule is
        /// written under its ID, so a second rule with the same ID overwrites the first.
        /// </summary>
        public void SetRule(DrilldownRuleConfig config)
        {
            DrilldownViewConfig dvConfig;
            string tableName = config.From.TableNameDisplay;
            if (!RulesByTable.TryGetValue(tableName, out dvConfig))
            {
                // The view's TableDisplayName is set to the same string used as the key, which
                // keeps GetKey consistent with this entry.
                RulesByTable[tableName] = new DrilldownViewConfig(tableName);
            }
            RulesByTable[tableName].Rules[config.DrillDownRuleID] = config;
        }
    }

    /// <summary>
    /// Identity comes from DrillDownRuleID, which is returned by GetKey, ObjectGuid and used as the
    /// key in DrilldownViewConfig.Rules.
    /// </summary>
    public class DrilldownRuleConfig : CalnoRix.Configuration.IKeyedItem,IConfigurationAuditElement
    {
        string _drillDownRuleID;
        DrillDownCell _from;
        DrillDownToCell _to;
        bool _isCommon;
        Int16 _enabled;
        int _priority;
        bool _isIgnoreVirtualExpert;

        public DrilldownRuleConfig()
        {
            // Each new rule gets a fresh GUID string as its ID and starts enabled (1), with empty
            // source and target cells, IsCommon false and Priority 0.
            this.DrillDownRuleID = Guid.NewGuid().ToString();
            this.Enabled = 1;
            this.From = new DrillDownCell();
            this.To = new DrillDownToCell();
            this.IsIgnoreVirtualExpert = false;
        }

        /// <summary>
        /// Keeps the same DrillDownRuleID, so passing the copy to SetRule replaces the original
        /// rule. From and To are built with their own copy constructors, and ObjectPath is left
        /// null.
        /// </summary>
        public DrilldownRuleConfig(DrilldownRuleConfig clone)
        {
            this.DrillDownRuleID = clone.DrillDownRuleID;
            this.From = new DrillDownCell(clone.From);
            this.To = new DrillDownToCell(clone.To);
            this.IsCommon = clone.IsCommon;
            this.Enabled = clone.Enabled;
            this.Priority = clone.Priority;
            this.IsIgnoreVirtualExpert = clone.IsIgnoreVirtualExpert;
        }

        [CalnoRix.Configuration.ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string DrillDownRuleID
        {
            get { return _drillDownRuleID; }
            set { _drillDownRuleID = value; }
        }

        /// <summary>
        /// Source
        /// </summary>
        [CalnoRix.Configuration.ConfigElement(AuditOnUpdate = true, AuditName = "VirtualExpertRuleSource")]
        public DrillDownCell From
        {
            get { return _from; }
            set { _from = value; }
        }

        /// <summary>
        /// Target
        /// </summary>
        [CalnoRix.Configuration.ConfigElement(AuditOnUpdate=true, AuditName = "VirtualExpertRuleTarget")]
        public DrillDownToCell To
        {
            get { return _to; }
            set { _to = value; }
        }

        /// <summary>
        /// Common rule or private
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute(AuditValTranslator = typeof(TranslateSource), AuditName = "Rule Source", AuditOnUpdate = true)]
        public bool IsCommon
        {
            get { return _isCommon; }
            set { _isCommon = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<NoYes>), AuditName = "Enabled")]
        public Int16 Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute(AuditValTranslator = typeof(IDrilldownRuleIndexTranslator), AuditName = "Order")]
        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute(AuditValTranslator = typeof(YesNoTranslator), AuditName = "Ignore by Virtual Expert")]
        public bool IsIgnoreVirtualExpert
        {
            get { return _isIgnoreVirtualExpert; }
            set { _isIgnoreVirtualExpert = value; }
        }

        public string ObjectType
        {
            get { return "Settings"; }
        }

        public string ObjectGuid
        {
            get { return DrillDownRuleID; }
        }

        public string Type
        {
            // Derived from the target cell. DrillDownRuleTranslator compares this string to group
            // rules when it numbers priorities.
            get { return To.IsActionRule ? "Script Action Rule" : "Contextual Navigation Rule"; }
        }

        public string GetKey()
        {
            return DrillDownRuleID;
        }

        string _objectPath;
        public string ObjectPath
        {
            get { return _objectPath; }
            set { _objectPath = value; }
        }

        public string sName
        {
            get { return ""; }
        }

        /// <summary>
        /// Goes through ConfigManager.CloneElement rather than the copy constructor above.
        /// </summary>
        public DrilldownRuleConfig Clone()
        {
            return ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Merges customItem into this rule with MergeCommonConfigurationElement, then merges the
        /// From and To cells separately whenever this rule has them.
        /// </summary>
        public void FillValidChangedField(DrilldownRuleConfig customItem)
        {
            IncidentTriggerConfig.MergeCommonConfigurationElement(this, customItem);
            if (this.From != null)
            {
                IncidentTriggerConfig.MergeCommonConfigurationElement(this.From, customItem.From);
            }
            if (this.To != null)
            {
                IncidentTriggerConfig.MergeCommonConfigurationElement(this.To, customItem.To);
            }
        }

    }

    public class TranslateSource : AuditValTranslator
    {
        public TranslateSource(object cong)
            : base(cong)
        {

        }

        /// <summary>
        /// Maps IsCommon for audit display: true becomes "Community" and false becomes "Local". A
        /// non-bool value fails the cast.
        /// </summary>
        public override object GetVal(object val)
        {
            return ((bool)val) ? "Community" : "Local";
        }
    }
    /// <summary>
    /// A table's set of rules, keyed in DrillDownConfiguration.RulesByTable by TableDisplayName.
    /// </summary>
    public class DrilldownViewConfig : CalnoRix.Configuration.IKeyedItem
    {
        public DrilldownViewConfig()
        {
            Rules = new KeyedConfigurationCollection<DrilldownRuleConfig>();
        }
        public DrilldownViewConfig(string tableDisplayName, KeyedConfigurationCollection<DrilldownRuleConfig> rules=null)
        {
            this.TableDisplayName = tableDisplayName;
            // A null rules argument gets a new empty collection. Otherwise the passed collection
            // object itself is stored, so later changes through either reference affect both.
            if (rules == null)
            {
                Rules = new KeyedConfigurationCollection<DrilldownRuleConfig>();
            }
            else
            {
                this.Rules = rules;
            }
        }

        string _tableDisplayName;
        KeyedConfigurationCollection<DrilldownRuleConfig> _rules;

        [CalnoRix.Configuration.ConfigAttribute(IsCollectionKey = true)]
        public string TableDisplayName
        {
            get { return _tableDisplayName; }
            set { _tableDisplayName = value; }
        }

        [CalnoRix.Configuration.ConfigElement(AuditName = "Rule", IsCollection = true)]
        public KeyedConfigurationCollection<DrilldownRuleConfig> Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }







        #region IKeyedItem Members

        public string GetKey()
        {
            return TableDisplayName;
        }

        #endregion

        public DrilldownViewConfig Clone()
        {
            return ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Merges the view's own fields first, then its Rules collection when this view has one.
        /// </summary>
        public void FillValidChangedField(DrilldownViewConfig customItem)
        {
            IncidentTriggerConfig.MergeCommonConfigurationElement(this, customItem);
            if (this.Rules != null)
            {
                IncidentTriggerConfig.MergeCommonConfigurationElement(this.Rules, customItem.Rules);
            }
        }
    }

    /// <summary>
    /// Audit translator for Priority, shown under the name "Order". It reports a rule's rank
    /// instead of the raw priority number.
    /// </summary>
    public class DrillDownRuleTranslator : AuditValTranslator, IDrilldownRuleIndexTranslator, IAuditValTRanlator
    {
        public DrillDownRuleTranslator(Func<VirtualExpertManager> virtualExpertManagerAccessor) : base(null) 
        {
            this.virtualExpertManagerAccessor = virtualExpertManagerAccessor;
        }

        /// <summary>
        /// Without the owning rule there is no context to rank against, so the value is returned
        /// unchanged.
        /// </summary>
        public override object GetVal(object val)
        {
            return val;
        }

        readonly Func<VirtualExpertManager> virtualExpertManagerAccessor;


        /// <summary>
        /// Ranks the rule within its table. It parses val as a priority, keeps the table's rules
        /// whose Type matches, sorts them by Priority descending and returns the 1-based position
        /// of the first matching priority. For example, priorities 9, 5, 2 with val "5" give index
        /// 1, so it returns 2. An unmatched priority gives -1 + 1 = 0. Any exception, such as a
        /// non-numeric val, a non-rule instance or an unknown table, returns val unchanged.
        /// </summary>
        public override object GetVal(object val, object instance)
        {
            try
            {
                var valIndex = int.Parse(val.ToString());
                var context = instance as DrilldownRuleConfig;
                var manager = virtualExpertManagerAccessor();
                var tableName = context.From.TableNameDisplay;
                var Type = context.Type;
                var list = manager.DrillDownRules[tableName].Where(c => c.Value.ConfigElement.Type == Type).ToList();
                // Higher priority comes first, so the highest-priority rule is shown as position
                // 1.
                var rules = list.OrderByDescending(c => c.Value.Priority).ToList();
                return rules.FindIndex(c => c.Value.Priority == valIndex) + 1;
            }
            catch
            {
                return val;
            }
        }
    }
}
