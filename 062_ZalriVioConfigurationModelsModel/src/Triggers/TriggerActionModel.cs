/*
 * Describes one action a trigger performs: identity, type, flags, a set of name/value properties,
 * a resend behavior and a template id. The constructor copies every argument into a settable
 * property and substitutes an empty list when properties are null. Equals compares all eleven
 * properties, treating the property collection as order-insensitive by sorting both sides by Name.
 * GetHashCode combines the same properties with a multiply-and-add over a fixed seed, mapping null
 * strings to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Incidents;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// Contains a trigger action.
    /// </summary>
    public class TriggerActionModel : IEquatable<TriggerActionModel>
    {
        public TriggerActionModel(
            string name,
            string friendlyName,
            Guid triggerActionId,
            eIncidentTaskType triggerActionType,
            bool disable,
            bool isCommon,
            IReadOnlyCollection<TriggerActionPropertyModel> properties,
            TriggerActionResendBehaviorModel resendBehavior,
            bool isAddObjectNameToSubject,
            bool isAddTriggerNameToSubject,
            string templateId)
        {
            Name = name;
            FriendlyName = friendlyName;
            TriggerActionId = triggerActionId;
            TriggerActionType = triggerActionType;
            Disable = disable;
            IsCommon = isCommon;
            // Substituting an empty list keeps Properties non-null after construction, but a later
            // null assignment through the setter is still possible, so Equals guards again.
            Properties = properties ?? new List<TriggerActionPropertyModel>();
            ResendBehavior = resendBehavior;
            IsAddObjectNameToSubject = isAddObjectNameToSubject;
            IsAddTriggerNameToSubject = isAddTriggerNameToSubject;
            TemplateId = templateId;
        }
        
        
        public string Name { get; set; }
        
        public string FriendlyName { get; set; }
        
        public Guid TriggerActionId { get; set; }
        
        public eIncidentTaskType TriggerActionType { get; set; }
        
        public bool Disable { get; set; }
        
        public bool IsCommon { get; set; }
        
        public IReadOnlyCollection<TriggerActionPropertyModel> Properties { get; set; }
        
        public TriggerActionResendBehaviorModel ResendBehavior { get; set; }
        
        public bool IsAddObjectNameToSubject { get; set; }
        
        public bool IsAddTriggerNameToSubject { get; set; }
        
        public string TemplateId { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is TriggerActionModel objTriggerActionModel)
            {
                // String == here is ordinal and treats two nulls as equal. Properties are sorted
                // by Name with the default comparer, which places null names first, and then
                // compared item by item with TriggerActionPropertyModel.Equals. For example,
                // [(b,2),(a,1)] matches [(a,1),(b,2)]. EqualityComparer.Default accepts null on
                // either side for ResendBehavior.
                return Name == objTriggerActionModel.Name
                       && FriendlyName == objTriggerActionModel.FriendlyName
                       && TriggerActionId.Equals(objTriggerActionModel.TriggerActionId)
                       && TriggerActionType == objTriggerActionModel.TriggerActionType
                       && Disable == objTriggerActionModel.Disable
                       && IsCommon == objTriggerActionModel.IsCommon
                       && (Properties ?? Enumerable.Empty<TriggerActionPropertyModel>()).OrderBy(p => p.Name).SequenceEqual((objTriggerActionModel.Properties ?? Enumerable.Empty<TriggerActionPropertyModel>()).OrderBy(p => p.Name))
                       && EqualityComparer<TriggerActionResendBehaviorModel>.Default.Equals(ResendBehavior, objTriggerActionModel.ResendBehavior)
                       && IsAddObjectNameToSubject == objTriggerActionModel.IsAddObjectNameToSubject
                       && IsAddTriggerNameToSubject == objTriggerActionModel.IsAddTriggerNameToSubject
                       && TemplateId == objTriggerActionModel.TemplateId;
            }
            
            return false;
        }

        public bool Equals(TriggerActionModel other)
        {
            // This reuses the object overload, so a null argument returns false rather than
            // throwing.
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -627118698;
                // A null string contributes 0, which matches Equals treating two null names as
                // equal.
                hashCode = hashCode * -1521134295 + (Name?.GetHashCode() ?? 0);
                hashCode = hashCode * -1521134295 + (FriendlyName?.GetHashCode() ?? 0);
                hashCode = hashCode * -1521134295 + TriggerActionId.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerActionType.GetHashCode();
                hashCode = hashCode * -1521134295 + Disable.GetHashCode();
                hashCode = hashCode * -1521134295 + IsCommon.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<TriggerActionPropertyModel>>.Default.GetHashCode(Properties);
                hashCode = hashCode * -1521134295 + EqualityComparer<TriggerActionResendBehaviorModel>.Default.GetHashCode(ResendBehavior);
                hashCode = hashCode * -1521134295 + IsAddObjectNameToSubject.GetHashCode();
                hashCode = hashCode * -1521134295 + IsAddTriggerNameToSubject.GetHashCode();
                // TemplateId follows the same null-to-zero rule as Name and FriendlyName, written
                // as a conditional instead of the null-conditional form.
                hashCode = hashCode * -1521134295 + (TemplateId != null ? TemplateId.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
