/*
 * Holds two separate credential validation results, one for LDAP and one for impersonation, which
 * any caller can read but only code in this assembly can set.
 */
namespace CalnoRix.Security {
	public class CachedCredentialsValidationInfo {
		private CredentialsValidationStatus m_LDAPStatus;
		private CredentialsValidationStatus m_ImpersonationStatus;

		/// <summary>
		/// Both results start as None until code in this assembly records a check.
		/// </summary>
		public CachedCredentialsValidationInfo () {
			this.LDAPStatus = CredentialsValidationStatus.None;
			this.ImpersonationStatus = CredentialsValidationStatus.None;
		}

		public CredentialsValidationStatus LDAPStatus {
			get { return m_LDAPStatus; }
			internal set { m_LDAPStatus = value; }
		}

		public CredentialsValidationStatus ImpersonationStatus {
			get { return m_ImpersonationStatus; }
			internal set { m_ImpersonationStatus = value; }
		}
	}
}
