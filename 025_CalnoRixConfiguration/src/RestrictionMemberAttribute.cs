using System;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Marks a property whose value is part of the unique key of the named restriction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class RestrictionMemberAttribute : Attribute
    {
        public RestrictionMemberAttribute(string restrictionId)
        {
            RestrictionId = restrictionId;
        }

        public string RestrictionId { get; }
    }
}
