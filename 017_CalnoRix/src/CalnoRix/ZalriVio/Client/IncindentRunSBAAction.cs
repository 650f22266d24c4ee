/*
 * Decides whether a trigger action may run a script-based action automatically, and records why
 * not when it may not. The constructor reads the action's properties, requires a type, name and
 * ID, then asks the trigger scope whether the monitor may execute that ID. InternalCheck is then
 * called with a repository: it finds the latest installed version and, if the action is still
 * valid, narrows validity through GetDeclineReason. IsValid and DeclineReason carry the outcome
 * from the constructor into InternalCheck.
 */
using System;
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Client
{
    public class IncindentRunSBAAction
    {
        private readonly TriggerAction m_actionType;

        private readonly string m_typeName;
        private readonly string m_name;
        private readonly string m_mailAddress;
        private readonly string m_modifier;
        private readonly string m_actionId;

        private bool m_isValid;

        private AutoActionDeclineReason m_declineReason;

        public IncindentRunSBAAction(TriggerAction action, TriggerScope triggerScope)
        {
            m_actionType = action;

            // Returning here skips all property reads, so the string fields stay null and
            // DeclineReason keeps its default value.
            if (Action == null || triggerScope.IsEmpty)
            {
                IsValid = false;
                return;
            }

            IsValid = true;

            // m_actionId is not set here, so a missing ActionID property leaves it null, which the
            // required-field check treats the same as empty.
            m_typeName = m_name = m_mailAddress = m_modifier = string.Empty;

            TriggerActionProperty property;

            // Each lookup is optional; a missing key leaves the matching field empty.
            if (this.Action.Properties.TryGetValue("ActionType", out property))
            {
                m_typeName = property.Value;
            }

            if (this.Action.Properties.TryGetValue("ActionName", out property))
            {
                m_name = property.Value;
            }

            if (this.Action.Properties.TryGetValue("MailAddress", out property))
            {
                m_mailAddress = property.Value;
            }

            if (this.Action.Properties.TryGetValue("Modifier", out property))
            {
                m_modifier = property.Value;
            }

            if (this.Action.Properties.TryGetValue("ActionID", out property))
            {
                m_actionId = property.Value;
            }

            // Only type, name and ID are required; MailAddress and Modifier may stay empty.
            if (string.IsNullOrEmpty(ActionType) || string.IsNullOrEmpty(ActionName) || string.IsNullOrEmpty(ActionID))
            {
                IsValid = false;
            }

            if (!IsValid)
            {
                DeclineReason = AutoActionDeclineReason.NotSet;
                return;
            }


            // The security check runs only when the required properties exist, and its answer
            // replaces IsValid.
            IsValid = triggerScope.CanBeExecutedByMonitor(ActionID);

            if (!IsValid)
            {
                DeclineReason = AutoActionDeclineReason.DeclinedBySecurity;
            }
        }

        public TriggerAction Action
        {
            get
            {
                return m_actionType;
            }
        }

        public string ActionType
        {
            get
            {
                return m_typeName;
            }
        }

        public string ActionName
        {
            get
            {
                return m_name;
            }
        }

        public string ActionResultRecipient
        {
            get
            {
                return m_mailAddress;
            }
        }

        public string ActionModifier
        {
            get
            {
                return m_modifier;
            }
        }

        public string ActionID
        {
            get
            {
                return m_actionId;
            }
        }

        public bool IsValid
        {
            get
            {
                return m_isValid;
            }

            private set
            {
                m_isValid = value;
            }
        }

        public AutoActionDeclineReason DeclineReason
        {
            get
            {
                return m_declineReason;
            }

            private set
            {
                m_declineReason = value;
            }
        }

        /// <summary>
        /// Call this after the constructor. If the SBA or its installed version is missing, the
        /// result becomes NotSet even when the constructor had already declined for security.
        /// </summary>
        public void InternalCheck(SharedRepository repository)
        {
            SBA sba;
            SBAVersion sbaVersion = null;

            if (repository.SBACollection.TryGetValue(this.ActionID, out sba))
            {
                sbaVersion = sba.LatestInstalledVersion;
            }

            if (sbaVersion == null)
            {
                this.IsValid = false;
                this.DeclineReason = AutoActionDeclineReason.NotSet;

                return;
            }


            // Only an action that is still valid is re-examined, so an earlier DeclinedBySecurity
            // reason is kept.
            if (this.IsValid)
            {
                this.DeclineReason = this.GetDeclineReason(sbaVersion);

                if (this.DeclineReason != AutoActionDeclineReason.Allowed)
                {
                    this.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Checks run in order. An argument that needs user input returns DeclinedBySBASignature
        /// and skips every later check.
        /// </summary>
        private AutoActionDeclineReason GetDeclineReason(SBAVersion sbaVersion)
        {
            AutoActionDeclineReason result = AutoActionDeclineReason.Allowed;

            if (sbaVersion.SBADescriptor.ExecutionDescriptor.Arguments != null && sbaVersion.SBADescriptor.ExecutionDescriptor.Arguments.Count > 0)
            {
                foreach (var item in sbaVersion.SBADescriptor.ExecutionDescriptor.Arguments)
                {
                    if (item.Value.RequiresUserInput())
                    {
                        result = AutoActionDeclineReason.DeclinedBySBASignature;
                        break;
                    }
                }
            }

            if (result == AutoActionDeclineReason.Allowed)
            {
                // Running on another computer needs both ComputerGuid and FQDN. For example, a
                // GUID with an empty FQDN gives DeclinedByDefaultComputer.
                if (sbaVersion.SBADescriptor.ExecutionDescriptor.eExecutionContext == global::CalnoRix.ZalriVio.Store.Domain.SBAExecutionContext.OtherComputer)
                {
                    result = AutoActionDeclineReason.DeclinedByDefaultComputer;
                    if (sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultComputerParams != null)
                    {
                        if (string.IsNullOrEmpty(sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.ComputerGuid) == false)
                        {
                            if (string.IsNullOrEmpty(sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.FQDN) == false)
                            {
                                result = AutoActionDeclineReason.Allowed;
                            }
                        }
                    }
                }

                // This check still runs after a computer decline and overwrites that reason. When
                // both checks fail, the result reports the credential problem.
                if (sbaVersion.SBADescriptor.ExecutionDescriptor.RequiresCredentials)
                {
                    // A GUID with no matching item in the shared key chain counts the same as a
                    // missing GUID.
                    if (string.IsNullOrEmpty(sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid) || KeyChainFactory.SharedChain.GetItem(sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid) == null)
                    {
                        result = AutoActionDeclineReason.DeclinedByDefaultCred;
                    }
                }
            }

            return result;
        }
    }
}
