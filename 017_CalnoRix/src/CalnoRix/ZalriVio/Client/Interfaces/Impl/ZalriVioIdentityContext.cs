using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using UserManagement.DataContracts;


namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Holds some login session data.
    /// </summary>
    public class ZalriVioIdentityContext
    {

        /// <summary>
        /// The organization context.
        /// </summary>
        private OrganizationContext organizationContext;

        /// <summary>
        /// The account context.
        /// </summary>
        private AccountContext accountContext;

        /// <summary>
        /// define environment context
        /// </summary>
        private EnvironmentHashInfo environment;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZalriVioIdentityContext"/> class.
        /// </summary>
        public ZalriVioIdentityContext()
        {
            // Both contexts start as non-null objects, but their setters accept null, and the
            // session's accessors do not check for it.
            this.OrgContext = new OrganizationContext();
            this.AccountContext = new AccountContext();
        }

        /// <summary>
        /// Gets/Sets the organization context.
        /// </summary>
        public OrganizationContext OrgContext
        {
            get { return this.organizationContext; }
            set { this.organizationContext = value; }
        }

        /// <summary>
        /// Gets the account context.
        /// </summary>
        public AccountContext AccountContext
        {
            get { return this.accountContext; }
            set { this.accountContext = value; }
        }

        /// <summary>
        /// Gets the environment context.
        /// </summary>
        public EnvironmentHashInfo Environment
        {
            get { return this.environment; }
            set { this.environment = value; }
        }
    }
}
