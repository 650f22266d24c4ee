/*
 * Event argument types that carry login, licensing and user-management results from the connector
 * engines to their subscribers. They are property bags, and three of them have constructors that
 * fill them from other objects: one parses a server fault's error data into new-version details,
 * one stores a service response, and one copies cached login data field by field.
 * ApplicationExpiredEventArgs derives from CancelEventArgs, so a handler can set Cancel as well as
 * the DownloadNewVersion and MustUpgrade choices.
 */
using System;
using log4net;
using paSettings;
using UserManagement.DataContracts;
using UserManagement.Exceptions;
using System.ServiceModel;
using paEncryption;
using libSecureStream;
using EventsMicroService.WS.Shared.DataContracts;
using LicenseInfo = License.WS.Shared.DataContracts.LicenseInfo;
using CalnoRix.Collections;
using Newtonsoft.Json;
using System.ComponentModel;

namespace ZalriVio.WCFConnector.Engines
{
	/// <summary>
	/// events args for application expired
	/// </summary>
    public class ApplicationExpiredEventArgs : CancelEventArgs
    {
		#region Properties

		/// <summary>
		/// Stays null when the parameterless constructor is used; only the ErrorParameters
		/// constructor fills it.
		/// </summary>
		private NewVersionInfo mNewVersionInfo;
		public NewVersionInfo NewVersionInfo
		{
			get { return mNewVersionInfo; }
			set { mNewVersionInfo = value; }
		}
		
		/// <summary>
		/// Starts false and is never set in this class, so it is the handler that decides whether a
		/// download follows.
		/// </summary>
		private bool mDownloadNewVersion;
		public bool DownloadNewVersion
		{
			get { return mDownloadNewVersion; }
			set { mDownloadNewVersion = value; }
		}
		/// <summary>
		/// Starts false like DownloadNewVersion; nothing here derives it from NewVersionInfo.
		/// </summary>
		private bool mMustUpgrade;
		public bool MustUpgrade
		{
			get { return mMustUpgrade; }
			set { mMustUpgrade = value; }
		}
		#endregion

		/// <summary>
		/// ctor.
		/// </summary>
		public ApplicationExpiredEventArgs()
		{

		}
		/// <summary>
		/// The param argument must not be null, because its ErrorData is read at once; that text is
		/// handed unchanged to NewVersionInfo.FromXml to build the version details.
		/// </summary>
		public ApplicationExpiredEventArgs(ErrorParameters param)
		{
			NewVersionInfo = NewVersionInfo.FromXml(param.ErrorData);
		}
	}
	/// <summary>
	/// user management opearion response arguments
	/// </summary>
	public class OperationResponseEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// Set only through the constructor because the setter is private; the parameterless
		/// constructor leaves it null, so handlers should check before use.
		/// </summary>
		private OperationResponse response;
		/// <summary>
		/// response from remote user management service
		/// </summary>
		public OperationResponse Response
		{
			get { return response; }
			private set { response = value; }
		}

		/// <summary>
		/// Starts false, and subscribers set it to true.
		/// </summary>
		private bool handled;
        /// <summary>
        /// Indicates if there is a handler to the response event
        /// </summary>
		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}
		#endregion

		/// <summary>
		/// default ctor
		/// </summary>
		public OperationResponseEventArgs()
		{
		}
		/// <summary>
		/// Operation response data ctor.
		/// </summary>
		/// <param name="response"></param>
		public OperationResponseEventArgs(OperationResponse response) 
		{
			Response = response;
		}
	}
	/// <summary>
	/// used when need to log
	/// </summary>
	public class OperationInvokeEventArgs : EventArgs
	{
		#region Properties

		private OperationType opType;
		public OperationType OpType
		{
			get { return opType; }
			set { opType = value; }
		}
		#endregion

		/// <summary>
		/// ctor.
		/// </summary>
		public OperationInvokeEventArgs()
		{

		}
	}
	/// <summary>
	/// Used when license engine notify message by MasterService
	/// </summary>
	public class NotifyMsgToUserEventArgs : EventArgs
	{
		#region Properties

		private TorraBexMessageCollection torraBexMessageCollection;
		public TorraBexMessageCollection TorraBexMessageCollection
		{
			get { return torraBexMessageCollection; }
			set { torraBexMessageCollection = value; }
		}
		#endregion

		/// <summary>
		/// ctor.
		/// </summary>
		public NotifyMsgToUserEventArgs()
		{

		}
	}
    /// <summary>
    /// args for license engine LoadCachedData
    /// </summary>
    public class LoadLicenseInfoFromCacheEventArgs : EventArgs
    {
		#region Properties

		private LicenseInfo mLicenseInfo;
		public LicenseInfo LicenseInfo
		{
			get { return mLicenseInfo; }
			set { mLicenseInfo = value; }
		}
		private SynchronizedDictionary<int, string> mConfigurationServers;
		public SynchronizedDictionary<int, string> ConfigurationServers
		{
			get { return mConfigurationServers; }
			set { mConfigurationServers = value; }
		}
		private bool mHasSharedConfig;
		public bool HasSharedConfig
		{
			get { return mHasSharedConfig; }
			set { mHasSharedConfig = value; }
		}
		private bool mIsSecuredOrg;
		public bool IsSecuredOrg
		{
			get { return mIsSecuredOrg; }
			set { mIsSecuredOrg = value; }
		}
		private string mConfigurationServerUrl;
		public string ConfigurationServerUrl
		{
			get { return mConfigurationServerUrl; }
			set { mConfigurationServerUrl = value; }
		}
		private string mDBFriendlyName;
		public string DBFriendlyName
		{
			get { return mDBFriendlyName; }
			set { mDBFriendlyName = value; }
		}
		private string mClusterName;
		public string ClusterName
		{
			get { return mClusterName; }
			set { mClusterName = value; }
		}
		#endregion

		/// <summary>
		/// ctor.
		/// </summary>
		/// <param name="data">cached login data</param>
		public LoadLicenseInfoFromCacheEventArgs(CachedLoginData data)
        {
            // The data argument must not be null; the seven values are copied without checks, so a
            // null or empty value in the cache reaches the handler unchanged.
            LicenseInfo = data.LicenseInfo;
            ConfigurationServers = data.ConfigurationServers;
            HasSharedConfig = data.HasSharedConfig;
            IsSecuredOrg = data.IsSecuredOrg;
            ConfigurationServerUrl = data.ConfigurationServerUrl;
            DBFriendlyName = data.DBFriendlyName;   
            ClusterName = data.ClusterName;         
        }
    }
}
