using CalnoRix.DS;
using CalnoRix.DS.Cache;

namespace UserManagement.Configuration
{
    /// <summary>
    /// The service's configuration section and the directory OUs under its domain.
    /// </summary>
    public static class UserManagementConfiguration
    {
        public static UserManagementSection Section
        {
            get { return UserManagementSection.GetConfiguration(); }
        }

        /// <summary>
        /// The OU of the given distinguished name in the configured domain; with create, the OUs on
        /// its path that are missing are created first.
        /// </summary>
        public static dsOU GetOU(string sDistinguishedName, bool create)
        {
            dsDomain oDomain = dsCache.Domains.GetDomain(Section.ADSettings.Domain);
            if (!create)
            {
                return new dsOU(oDomain, sDistinguishedName);
            }
            string sError;
            dsOU oOU = dsOU.CreateOUTree(oDomain, sDistinguishedName, out sError);
            if (oOU == null)
            {
                throw new System.Exception(sError);
            }
            return oOU;
        }
    }
}
