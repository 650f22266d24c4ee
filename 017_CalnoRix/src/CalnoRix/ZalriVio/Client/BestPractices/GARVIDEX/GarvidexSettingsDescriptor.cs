/*
 * Splits one GARVIDEXItem into four editable groups: general settings (name, description and id),
 * the input dictionary with its template descriptor, the rules collection, and a behaviors
 * summary. The parameterless constructor starts every group empty. The item constructor fills the
 * general settings first, then the input, rules and behaviors from the item. Behavior values are
 * read by behavior id from the item's behavior collection, with fixed defaults for any that are
 * absent.
 */
using System.Collections.Generic;
using CalnoRix.DrateVio.Lib;
using CalnoRix.DrateVio.Lib.Rules;
using CalnoRix.DrateVio.Lib.GARVIDEX;
using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.ZalriVio.Client.BestPractices.Repository;
using BehaviorsTypes = CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;

namespace CalnoRix.ZalriVio.Client.BestPractices.GARVIDEX
{
    /// <summary>
    /// Flattens an GARVIDEX item into the input, rules, behavior and general-settings groups used for
    /// editing.
    /// </summary>
    public class GarvidexSettingsDescriptor
    {
        private Dictionary<string, object> _inputDict;

        private TemplateDescriptor _templateDescriptor;

        private GarvidexRulesCollection _rules;

        private GarvidexBehaviorsSettings _garvidexBehaviorsSettings;

        private GarvidexGeneralSettings _generalSettings;
        
        /// <summary>
        /// TemplateDescriptor is left null here; only the item constructor sets it.
        /// </summary>
        public GarvidexSettingsDescriptor()
        {
            Rules = new GarvidexRulesCollection();
            BehaviorsSettings = new GarvidexBehaviorsSettings();
            GeneralSettings = new GarvidexGeneralSettings();
            InputDict = new Dictionary<string, object>();
        }

        public GarvidexSettingsDescriptor(GARVIDEXItem selected)
        {
            // Only Description, Name and Id are copied into the general settings.
            GeneralSettings = new GarvidexGeneralSettings()
            {
                Description = selected.Description,
                Name = selected.Name,
                Id = selected.Id
            };

            GetInput(selected);
            GetRules(selected);
            GetbehaviorSettings(selected);
        }

        private void GetbehaviorSettings(GARVIDEXItem selected)
        {
            // Each behavior is optional. When one is missing, its setting keeps its default:
            // DaAgent, OriginalProcess, a timeout of 0 or a validity of 0.
            eGarvidexCredentialType credentialsType = eGarvidexCredentialType.DaAgent;

            BPBehavior credBehavior;
            if (selected.BehaviorsCollection.TryGetValue((int)BPBehaviorConsts.RequestCredentials, out credBehavior))
            {
                // The stored behavior is cast to its concrete type, so a behavior of another type
                // under this id throws InvalidCastException.
                credentialsType = ((BehaviorsTypes.RequestCredentialsBehavior)credBehavior).RequestCredentials ? eGarvidexCredentialType.Credentials : eGarvidexCredentialType.DaAgent;
            }

            ExecutionContext execContext = ExecutionContext.OriginalProcess;
            BPBehavior contextBehavior;
            if (selected.BehaviorsCollection.TryGetValue((int)BPBehaviorConsts.ExecutionContext, out contextBehavior))
            {
                // ExecutionContextCode is converted to the enum by a plain cast, so a code with no
                // named member still passes through as a number.
                execContext = (ExecutionContext)((BehaviorsTypes.ExecutionContextBehavior)contextBehavior).ExecutionContextCode;
            }

            int timeOut = 0;
            BPBehavior timeOutBehavior;
            if (selected.BehaviorsCollection.TryGetValue((int)BPBehaviorConsts.Timeout, out timeOutBehavior))
            {
                // The timeout is already stored in seconds and is copied unchanged.
                timeOut = ((BehaviorsTypes.TimeoutBehavior)timeOutBehavior).TotalSeconds;
            }

            int validityInSeconds = 0;
            BPBehavior valBehavior;
            if (selected.BehaviorsCollection.TryGetValue((int)BPBehaviorConsts.Validity, out valBehavior))
            {
                // Validity is stored in minutes and converted to seconds here: 15 minutes gives
                // 900 seconds.
                validityInSeconds = ((BehaviorsTypes.ValidityBehavior)valBehavior).TotalMinutes * 60;
            }

            // CredentialsDescription and OtherComputerDescription come straight from the item, not
            // from its behaviors.
            BehaviorsSettings = new GarvidexBehaviorsSettings()
            {
                CredentialsType = credentialsType,
                ExecutionContext = execContext,
                TimeoutInSeconds = timeOut,
                ValidityInSeconds = validityInSeconds,
                CredentialsDescription = selected.CredentialsDescription,
                OtherComputerDescription = selected.OtherComputerDescription,
            };

        }

        private void GetRules(GARVIDEXItem selected)
        {
            Rules = selected.GetGarvidexRulesCollection();
        }

        private void GetInput(GARVIDEXItem selected)
        {
            // The template is looked up by the item's TemplateId in the static
            // TemplateRepository.Repository.
            TemplateDescriptor templateDescriptor = TemplateRepository.Repository.GetTemplateById(selected.TemplateId);
            TemplateDescriptor = templateDescriptor;          
            // The same dictionary instance as the item's is kept, so edits made through InputDict
            // reach the GARVIDEX item too.
            InputDict = selected.InputStringDictionary;
        }
        public Dictionary<string, object> InputDict
        {
            get { return _inputDict; }
            set { _inputDict = value; }
        }


        public TemplateDescriptor TemplateDescriptor
        {
            get { return _templateDescriptor; }
            set { _templateDescriptor = value; }
        }

        public GarvidexRulesCollection Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }

        public GarvidexBehaviorsSettings BehaviorsSettings
        {
            get { return _garvidexBehaviorsSettings; }
            set { _garvidexBehaviorsSettings = value; }
        }

        public GarvidexGeneralSettings GeneralSettings
        {
            get { return _generalSettings; }
            set { _generalSettings = value; }
        }

    }
}
