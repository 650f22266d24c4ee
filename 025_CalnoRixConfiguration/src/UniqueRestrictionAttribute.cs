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
        public UniqueRestrictionAttribute(string restrictionId) : this(restrictionId, RestrictionScope.ParentElement)
        {
        }

        /// <summary>
        /// Unique across the whole configuration, for the elements under the given path.
        /// </summary>
        public UniqueRestrictionAttribute(string restrictionId, string scopePath) : this(restrictionId, RestrictionScope.All)
        {
            ScopePath = scopePath;
        }

        public UniqueRestrictionAttribute(string[] restrictionIds, RestrictionScope scope) : this(string.Join(",", restrictionIds), scope)
        {
        }

        public UniqueRestrictionAttribute(string restrictionId, RestrictionScope scope)
        {
            RestrictionId = restrictionId;
            Scope = scope;
        }

        public string RestrictionId { get; }

        public RestrictionScope Scope { get; }

        public string ScopePath { get; }

        public string ErrorDescription { get; set; }

        public bool RestoreDeleted { get; set; }
    }
}
