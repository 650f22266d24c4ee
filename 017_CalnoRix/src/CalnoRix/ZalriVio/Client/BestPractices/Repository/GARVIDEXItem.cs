/*
 * Wraps a GARVIDEXSettings element as an editable item that raises PropertyChanged for some edits.
 * The settings constructor passes the element's BehaviorsCollection to the base class, stores the
 * element and deserializes its parameter string into InputStringDictionary. Clone builds a new
 * item around ConfigManager.CloneElement's result with the same repository.
 * GetGarvidexRulesCollection turns the evaluation rules into GarvidexRule objects. Update hands
 * off to the base ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.DrateVio.Lib.GARVIDEX;
using CalnoRix.DrateVio.Lib.Enums;
using CalnoRix.DrateVio.Lib.Rules;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    /// <summary>
    /// Wraps an GARVIDEXSettings element for editing; most properties read and write straight through to
    /// Settings, so a null Settings makes them throw.
    /// </summary>
    public class GARVIDEXItem : BPRepositoryBaseItem, INotifyPropertyChanged
    {
        #region Ctor

        /// <summary>
        /// Settings stays null, IsReadonly stays false and InputStringDictionary stays null until
        /// something assigns them.
        /// </summary>
        public GARVIDEXItem() {}

        /// <summary>
        /// IsReadonly is set only after the two-argument constructor has run, so a community item
        /// is editable and any other is read-only; the two-argument constructor on its own leaves
        /// IsReadonly false.
        /// </summary>
        public GARVIDEXItem(GARVIDEXSettings settings, bool isComunity, IBestPracticeRepository bpRepository) : this(settings, bpRepository)
        {
            IsReadonly = !isComunity;
        }
        
        /// <summary>
        /// The null check only guards the base call: the next lines read
        /// Settings.InputStringDictionarySerialized, so a null settings still throws here.
        /// </summary>
        public GARVIDEXItem(GARVIDEXSettings settings, IBestPracticeRepository bpRepository) : base(settings == null ? null : settings.BehaviorsCollection, bpRepository)
        {
            Settings = settings;
            string paramsValidation = null;
            // The validation text returned through paramsValidation is not used, so
            // InputStringDictionary keeps whatever DeserializeParameters returns.
            InputStringDictionary = CalnoRix.DrateVio.Lib.GARVIDEX.GarvidexParametersObject.DeserializeParameters(Settings.InputStringDictionarySerialized, out paramsValidation);
        }
        #endregion Ctor
        #region Dim
        private GARVIDEXSettings _settings;
        private bool _readonly;
        private Dictionary<string, object> _inputStringDictionary;
        #endregion Dim
        #region Public Properties

        public GARVIDEXSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        public bool IsReadonly
        {
            get { return _readonly; }
            private set { _readonly = value; }
        }

        public Dictionary<string, object> InputStringDictionary
        {
            get { return _inputStringDictionary; }
            private set { _inputStringDictionary = value; }
        }

        /// <summary>
        /// The Id, TemplateId, OtherComputerDescription and CredentialsDescription setters write
        /// through without raising PropertyChanged, so bound views are not told about these
        /// changes.
        /// </summary>
        public string Id
        {
            get { return Settings.Id; }
            set { Settings.Id = value; }
        }

        public string Name
        {
            get { return Settings.Name; }
            set
            {
                Settings.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return Settings.Description; }
            set
            {
                Settings.Description = value;
                OnPropertyChanged("Description");
            }
        }

        public string TemplateId
        {
            get { return Settings.TemplateId; }
            set { Settings.TemplateId = value; }
        }

        public string OtherComputerDescription
        {
            get { return Settings.OtherComputerDescription; }
            set { Settings.OtherComputerDescription = value; }
        }

        public string CredentialsDescription
        {
            get { return Settings.CredentialsDescription; }
            set { Settings.CredentialsDescription = value; }
        }

        /// <summary>
        /// Attributes and EvaluationRulesCollection have no setter and return whatever Settings
        /// currently holds.
        /// </summary>
        public BPAttributes Attributes
        {
            get { return Settings.Attributes; }
        }

        public KeyedConfigurationCollection<EvaluationRule> EvaluationRulesCollection
        {
            get { return Settings.EvaluationRulesCollection; }
        }

        public bool Enabled
        {
            get { return Settings.Enabled; }
            set
            {
                Settings.Enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
        #endregion Public Properties
        #region Public Methods
        /// <summary>
        /// The clone is built with the two-argument constructor, so IsReadonly is not carried over
        /// and comes back false.
        /// </summary>
        public GARVIDEXItem Clone()
        {
            return new GARVIDEXItem(CalnoRix.Configuration.ConfigManager.CloneElement<GARVIDEXSettings>(Settings), repository);
        }
        #endregion Public Methods
        #region Private Methods
        /// <summary>
        /// Builds one GarvidexRule per evaluation rule, taking the rule's Index as its priority and
        /// casting ScoreCode straight to Severity, so a code with no matching Severity value passes
        /// through unchecked.
        /// </summary>
        public GarvidexRulesCollection GetGarvidexRulesCollection()
        {
            GarvidexRulesCollection rulesToReturn = new GarvidexRulesCollection();
            // Priority comes from each rule's Index, not from its position in the loop: a rule
            // with Index 3 and ScoreCode 2 becomes Priority 3 and Severity (Severity)2.
            foreach (EvaluationRule evalRule in EvaluationRulesCollection.Values)
            {
                var rule = new GarvidexRule
                {
                    Id = evalRule.Id,
                    Priority = evalRule.Index,
                    RuleExpressions = RuleExpressionsCollection.Deserialize(evalRule.EvaluationRulesXML),
                    Severity = (Severity)evalRule.ScoreCode
                };
                rulesToReturn.Add(rule);
            }
            return rulesToReturn;
        }
        #endregion Private Methods

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion

        /// <summary>
        /// Only ApplyChanges is called here, and no PropertyChanged event is raised.
        /// </summary>
        public void Update()
        {
            ApplyChanges();
        }
    }
}
