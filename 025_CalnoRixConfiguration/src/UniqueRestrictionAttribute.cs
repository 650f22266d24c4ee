using System;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Marks a settings type whose instances must differ in the values of the properties marked
    /// with RestrictionMember of the same id, within the given scope.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class UniqueRestrictionAttribute : Attribute
    {
        public UniqueRestrictionAttribute(string restrictionId) : this(restrictionId, RestrictionScope.All)
        {
        }

        public UniqueRestrictionAttribute(string restrictionId, RestrictionScope scope)
        {
            RestrictionId = restrictionId;
            Scope = scope;
        }

        public string RestrictionId { get; }

        public RestrictionScope Scope { get; }

        public string ErrorDescription { get; set; }

        public bool RestoreDeleted { get; set; }
    }
}
