namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Messages of the errors the PowerShell server reports to its callers when the security
    /// policies or roles could not be saved.
    /// </summary>
    internal static class ServerMessages
    {
        /// <summary>
        /// Stands in for a name that could not be found.
        /// </summary>
        public const string Label_Unknown = "Unknown";

        public const string Message_CouldNotUpdateSecurityPolicies = "Could not update the security policies.";

        /// <summary>
        /// {0}: the operation the policies name but that is not known.
        /// </summary>
        public const string Message_CouldNotUpdateSecurityPoliciesInvalidOperations = "Could not update the security policies. Invalid operation: {0}.";

        /// <summary>
        /// {0}: the role the policies name but that is not known.
        /// </summary>
        public const string Message_CouldNotUpdateSecurityPoliciesInvalidRoles = "Could not update the security policies. Invalid role: {0}.";

        /// <summary>
        /// {0}: the seconds waited.
        /// </summary>
        public const string Message_CouldNotUpdateSecurityPoliciesTimeout = "Could not update the security policies: no answer after {0} seconds.";

        public const string Message_CouldNotUpdateSecurityRoles = "Could not update the security roles.";

        /// <summary>
        /// {0}: the seconds waited.
        /// </summary>
        public const string Message_CouldNotUpdateSecurityRolesTimeout = "Could not update the security roles: no answer after {0} seconds.";
    }
}
