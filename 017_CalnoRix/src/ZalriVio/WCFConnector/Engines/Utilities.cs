using System;
using System.Runtime.Serialization;
using paSettings;

namespace ZalriVio.WCFConnector.Engines
{
	/// <summary>
	/// Exception thrown when the user's domain environment cannot be accessed
	/// </summary>
    [Serializable]
	public class EnvironmentMissingException : Exception
	{
        /// <summary>
        /// Built once when the type is first used, with the current user's domain name at that
        /// moment.
        /// </summary>
        public static readonly string EnvironmentMissingError = string.Format("ZalriVio can't access {0} and therefore cannot continue.\r\nPlease verify that the domain is accessible and that name resolution and RPC access to the relevant Domain Controlers are available.", Environment.UserDomainName);

		/// <summary>
		/// ctor
		/// </summary>
		public EnvironmentMissingException() { }
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="message"></param>
		public EnvironmentMissingException(string message) : base(message) { }
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		public EnvironmentMissingException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected EnvironmentMissingException(
		  SerializationInfo info,
		  StreamingContext context) : base(info, context) { }
	}
    /// <summary>
    /// Exception thrown when the version is obsolete and the expired info is missing
    /// </summary>
	public class ObseleteApplicationException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        public ObseleteApplicationException() {  }
    }
    /// <summary>
    /// adminPortal services urls
    /// </summary>
    public class ServicesUrls
    {
        //user management endpoint
        private string mUserManagementUrl;
        public string UserManagementUrl
        {
            get { return mUserManagementUrl; }
            set { mUserManagementUrl = value; }
        }
        private string mCoreLoginUrl;
        public string CoreLoginUrl
        {
            get { return mCoreLoginUrl; }
            set { mCoreLoginUrl = value; }
        }
        private string mDexWebLoginUrl;

        public string DexWebLoginUrl
        {
            get { return mDexWebLoginUrl; }
            set { mDexWebLoginUrl = value; }
        }

        /// <summary>
        /// The backing field is declared below the property; the order makes no difference in C#.
        /// </summary>
        public string DexChangeOrganizationUrl
        {
            get { return mDexChangeOrganizationUrl; }
            set { mDexChangeOrganizationUrl = value; }
        }

        private string mDexChangeOrganizationUrl;
    }
}
