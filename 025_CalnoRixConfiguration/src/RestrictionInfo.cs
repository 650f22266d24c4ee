namespace CalnoRix.Configuration
{
    /// <summary>
    /// A unique restriction as held by the element of a restricted type.
    /// </summary>
    public class RestrictionInfo
    {
        public RestrictionInfo(UniqueRestrictionAttribute attribute)
        {
            RestrictionId = attribute.RestrictionId;
            Scope = attribute.Scope;
            ErrorDescription = attribute.ErrorDescription;
            RestoreDeleted = attribute.RestoreDeleted;
        }

        public string RestrictionId { get; }

        /// <summary>
        /// ParentElement (0) asks for unique keys among siblings only.
        /// </summary>
        public RestrictionScope Scope { get; }

        public string ErrorDescription { get; }

        public bool RestoreDeleted { get; }
    }
}
