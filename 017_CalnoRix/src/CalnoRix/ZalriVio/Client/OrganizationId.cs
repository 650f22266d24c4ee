using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The organization a remote machine is bound to, and whether it is marked secured (only the
    /// current user's own organization is).
    /// </summary>
    public class OrganizationId
    {
        public Guid Id { get; set; }

        public bool IsSecured { get; set; }
    }
}
