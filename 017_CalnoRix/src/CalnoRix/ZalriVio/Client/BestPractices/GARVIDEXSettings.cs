/*
 * Keeps the stored settings of one GARVIDEX entry and copies values into them from a
 * GarvidexSettingsDescriptor. FillSettings copies general values, the four behaviour values, the
 * serialized input parameters and the evaluation rules; UpdateSettings does the same without the
 * parameters and, when any step reports a change, stamps ModifiedAt and ModifiedBy with the
 * current time and the session's user name. Each Fill step compares before writing and returns
 * whether it changed anything, and its string comparisons ignore letter case, so a value differing
 * only in case is neither copied nor counted. The session provider is fetched from ServiceDirector
 * on each use.
 */
namespace CalnoRix.ZalriVio.Client.BestPractices
{
    using global::CalnoRix.Configuration;
    using global::CalnoRix.ZalriVio.Client.BestPractices.GARVIDEX;
    using global::CalnoRix.Services;
    using global::CalnoRix.ZalriVio.SessionProviders;
    using System;
    using System.Collections.Generic;

    public class GARVIDEXSettings : IKeyedItem
    {
        string _id;
        string _Name;
        string _description;
        string _templateId;
        BPAttributes _Attributes;
        KeyedConfigurationCollection<BPBehaviorSettings> _behaviorsCollection;
        /// <summary>
        /// Holds the output of GarvidexParametersObject.SerializeParameters for the template id and
        /// input dictionary; only FillSettings writes it.
        /// </summary>
        string _inputStringDictionarySerialized;
        KeyedConfigurationCollection<EvaluationRule> _evaluationRulesCollection;
        bool _enabled;
        string _credentialsDescription;
        string _otherComputerDescription;

        #region ---- properties ----

        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        [ConfigAttribute()]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        [ConfigAttribute()]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ConfigAttribute()]
        public string TemplateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }

        [ConfigElement()]
        public BPAttributes Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; }
        }

        [ConfigElement(IsCollection = true, Category="GarvidexBehaviorsUpdates")]
        public KeyedConfigurationCollection<BPBehaviorSettings> BehaviorsCollection
        {
            get { return _behaviorsCollection; }
            set { _behaviorsCollection = value; }
        }

        [ConfigAttribute()]
        public string InputStringDictionarySerialized
        {
            get { return _inputStringDictionarySerialized; }
            set { _inputStringDictionarySerialized = value; }
        }

        [ConfigElement(IsCollection=true)]
        public KeyedConfigurationCollection<EvaluationRule> EvaluationRulesCollection
        {
            get { return _evaluationRulesCollection; }
            set { _evaluationRulesCollection = value; }
        }

        [ConfigAttribute()]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [ConfigAttribute()]
        public string CredentialsDescription
        {
            get { return _credentialsDescription; }
            set { _credentialsDescription = value; }
        }

        [ConfigAttribute()]
        public string OtherComputerDescription
        {
            get { return _otherComputerDescription; }
            set { _otherComputerDescription = value; }
        }

        #endregion ---- properties ----

        #region ---- constructors ----
        /// <summary>
        /// Enabled starts true and Attributes, behaviours and rules are created empty; TemplateId,
        /// InputStringDictionarySerialized and the descriptions stay null until a Fill call sets
        /// them.
        /// </summary>
        public GARVIDEXSettings()
        {
            Enabled = true;
            Attributes = new BPAttributes();
            BehaviorsCollection = new KeyedConfigurationCollection<BPBehaviorSettings>();
            EvaluationRulesCollection = new KeyedConfigurationCollection<EvaluationRule>();
        }
        #endregion ---- constructors ----


        #region ---- IKeyedItem members ----
        /// <summary>
        /// Id must be set first, since ToString on a null Id throws; CreateNew assigns a GUID
        /// string for that.
        /// </summary>
        public string GetKey()
        {
            return Id.ToString();
        }
        #endregion ---- IKeyedItem members ----

        public static GARVIDEXSettings CreateNew()
        {
            return new GARVIDEXSettings { Id = Guid.NewGuid().ToString() };
        }


        public void UpdateSettings(GarvidexSettingsDescriptor descriptor)
        {
            // The three steps are separate statements, so each one runs and updates its part even
            // when an earlier one already reported a change; the input parameters are not
            // refreshed here.
            bool generalModified = FillGeneralSettings(descriptor);
            bool behaviorsModified = FillBehaviorsSettings(descriptor.BehaviorsSettings);
            bool rulesModified = FillEvaluationSettings(descriptor.Rules);
            if (generalModified || behaviorsModified || rulesModified)
            {
                IZalriVioSessionProvider sessionProvider = GetSessionProvider();
                // Creation stamps set inside FillGeneralSettings do not count as a change, so a
                // descriptor that matches the stored values leaves ModifiedAt untouched.
                Attributes.ModifiedAt = DateTime.Now;
                Attributes.ModifiedBy = sessionProvider.CurrentSession.AccountContext.Account.UserName;
            }
        }
        private IZalriVioSessionProvider GetSessionProvider()
        {
            return ServiceDirector.GetService<IZalriVioSessionProvider>();
        }
        /// <summary>
        /// Copies everything from the descriptor, parameters included, but ignores the change flags
        /// and sets no modification stamps; CreatedAt and CreatedBy are still filled in if empty.
        /// </summary>
        public void FillSettings(GarvidexSettingsDescriptor descriptor)
        {
            FillGeneralSettings(descriptor);
            FillBehaviorsSettings(descriptor.BehaviorsSettings);
            FillParametersSettings(descriptor.TemplateDescriptor, descriptor.InputDict);
            FillEvaluationSettings(descriptor.Rules);
        }

        /// <summary>
        /// Adds or updates one stored rule per descriptor rule, matched by Id, and returns true on
        /// any addition or change. Stored rules whose Ids are absent from the descriptor are kept.
        /// Example: a descriptor rule "r1" with priority 2 that is not yet stored gets a new item
        /// with Id "r1", the next check sets its Index to 2, and the method returns true.
        /// </summary>
        private bool FillEvaluationSettings(global::CalnoRix.DrateVio.Lib.Rules.GarvidexRulesCollection rules)
        {
            bool modified = false;
            foreach (global::CalnoRix.DrateVio.Lib.Rules.GarvidexRule rule in rules)
            {
                EvaluationRule item;
                if (!EvaluationRulesCollection.TryGetValue(rule.Id, out item))
                {
                    item = new EvaluationRule();
                    item.Id = rule.Id;
                    EvaluationRulesCollection.Add(item);
                    modified = true;
                }

                if (item.Index != rule.Priority)
                {
                    item.Index = rule.Priority;
                    modified = true;
                }

                // ScoreCode stores the severity converted to an int, so the comparison and the
                // stored code both use its numeric value.
                if (item.ScoreCode != Convert.ToInt32(rule.Severity))
                {
                    item.ScoreCode = Convert.ToInt32(rule.Severity);
                    modified = true;
                }

                // A rule without expressions is stored with null XML; if the stored XML was not
                // null, that difference counts as a change.
                string expressionText = null;
                if (rule.RuleExpressions != null)
                {
                    expressionText = rule.RuleExpressions.Serialize();
                }
                if (string.Compare(expressionText, item.EvaluationRulesXML, true) != 0)
                {
                    item.EvaluationRulesXML = expressionText;
                    modified = true;
                }

            }
            return modified;
        }

        /// <summary>
        /// Always overwrites the serialized parameters without comparing and reports no change
        /// flag; UpdateSettings does not call it.
        /// </summary>
        private void FillParametersSettings(global::CalnoRix.DrateVio.Lib.TemplateDescriptor descriptor, Dictionary<string, object> inputDict)
        {
            this.InputStringDictionarySerialized = global::CalnoRix.DrateVio.Lib.GARVIDEX.GarvidexParametersObject.SerializeParameters(
                descriptor.Id.ToString(), inputDict);
        }

        /// <summary>
        /// Each behaviour is stored as a string under its BPBehaviorConsts integer key: the
        /// credentials type and execution context as their integer values, timeout and validity as
        /// seconds. With |= every UpdateBehavior call runs, so all four are written even after the
        /// first reports a change. Example: TimeoutInSeconds of 300 stores "300" under the Timeout
        /// key.
        /// </summary>
        private bool FillBehaviorsSettings(global::CalnoRix.DrateVio.Lib.GARVIDEX.GarvidexBehaviorsSettings behaviorsSettings)
        {
            bool modified = false;
            modified |= UpdateBehavior((int)global::CalnoRix.DrateVio.Lib.Behaviors.BPBehaviorConsts.Credentials,
                 Convert.ToString((int)behaviorsSettings.CredentialsType));
  
            modified |= UpdateBehavior((int)global::CalnoRix.DrateVio.Lib.Behaviors.BPBehaviorConsts.ExecutionContext,
                 Convert.ToString((int)behaviorsSettings.ExecutionContext));
  
            modified |= UpdateBehavior((int)global::CalnoRix.DrateVio.Lib.Behaviors.BPBehaviorConsts.Timeout,
                 Convert.ToString(behaviorsSettings.TimeoutInSeconds));
  
            modified |= UpdateBehavior((int)global::CalnoRix.DrateVio.Lib.Behaviors.BPBehaviorConsts.Validity,
                 Convert.ToString(behaviorsSettings.ValidityInSeconds));

            return modified;
        }
        /// <summary>
        /// The int key is turned into a string for the lookup. A missing behaviour is created with
        /// the value and counts as a change; an existing one is changed only if the values differ
        /// ignoring case, so "300" against a stored "300" returns false.
        /// </summary>
        private bool UpdateBehavior(int key, string value)
        {
            bool modified = false;
            BPBehaviorSettings item;
            if (!BehaviorsCollection.TryGetValue(key.ToString(), out item))
            {
                item = new BPBehaviorSettings(key, value);
                this.BehaviorsCollection.Add(item);
                modified = true;
            }
            else if (string.Compare(item.Value, value, true) != 0)
            {
                item.Value = value;
                modified = true;
            }
            return modified;
        }

        private bool FillGeneralSettings(GarvidexSettingsDescriptor descriptor)
        {
            bool modified = false;
            if (string.Compare(this.Name, descriptor.GeneralSettings.Name, true) != 0)
            {
                this.Name = descriptor.GeneralSettings.Name;
                modified = true;
            }
            if (string.Compare(this.Description, descriptor.GeneralSettings.Description, true) != 0)
            {
                this.Description = descriptor.GeneralSettings.Description;
                modified = true;
            }
            if (string.Compare(this.TemplateId, descriptor.TemplateDescriptor.Id.ToString(), true) != 0)
            {
                this.TemplateId = descriptor.TemplateDescriptor.Id.ToString();
                modified = true;
            }
            // CreatedAt is set only while it still holds DateTime.MinValue, which is on the first
            // fill, and is never counted as a modification.
            if (Attributes.CreatedAt.CompareTo(DateTime.MinValue) == 0)
            {
                Attributes.CreatedAt = DateTime.Now;
            }
            // CreatedBy is filled from the current session's user name only when empty, which
            // needs a session provider with a current session and account.
            if (string.IsNullOrEmpty(Attributes.CreatedBy))
            {
                IZalriVioSessionProvider sessionProvider = GetSessionProvider();
                Attributes.CreatedBy = sessionProvider.CurrentSession.AccountContext.Account.UserName;
            }

            // The two description texts come from the behaviour part of the descriptor but are
            // kept as plain properties here, not as behaviours.
            if (string.Compare(CredentialsDescription, descriptor.BehaviorsSettings.CredentialsDescription, true) != 0)
            {
                CredentialsDescription = descriptor.BehaviorsSettings.CredentialsDescription;
                modified = true;
            }
            if (string.Compare(OtherComputerDescription, descriptor.BehaviorsSettings.OtherComputerDescription, true) != 0)
            {
                OtherComputerDescription = descriptor.BehaviorsSettings.OtherComputerDescription;
                modified = true;
            }

            return modified;
        }
    }


}
