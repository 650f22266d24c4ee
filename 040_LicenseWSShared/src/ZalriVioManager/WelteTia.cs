/*
 * Serializable request and response contracts for saving AD data and updating an organization
 * object; the responses add either nothing or one organization object to the shared base response,
 * and every property only reads and writes its own backing field, with no checks.
 */
using System.Runtime.Serialization;
using License.WS.Shared.Base;
using log4net;
using License.WS.Shared.CMSAddOn_API_Shared_Classes.RemoteDeployManager;


namespace License.WS.Shared.ZalriVioManager
{
	/// <summary>
	/// Data contract for SaveZalriVioADDataResponse
	/// </summary>
	[DataContract]
	public class SaveZalriVioADDataResponse : LicenseBaseResponse
	{
	}

	/// <summary>
	/// Data contract for UpdateOrgObjectRequest
	/// </summary>
	[DataContract]
	public class UpdateOrgObjectRequest
	{
		private string _UserIdentity;
		private string _Passphrase;
		private OrganizationObjInfo _OrganizationObjInfo;

		[DataMember]
		public string UserIdentity
		{
			get { return _UserIdentity; }
			set { _UserIdentity = value; }
		}

		[DataMember]
		public string   Passphrase
		{
			get { return _Passphrase; }
			set { _Passphrase = value; }
		}

		/// <summary>
		/// With no Name on the attribute, this contract member is named NewOrganizationObjInfo,
		/// after the property rather than the backing field.
		/// </summary>
		[DataMember]
		public OrganizationObjInfo NewOrganizationObjInfo
		{
			get {return this._OrganizationObjInfo;}
			set {this._OrganizationObjInfo = value;}
		}
	}

	/// <summary>
	/// Data contract for UpdateOrgObjectResponse
	/// </summary>
	[DataContract]
	public class UpdateOrgObjectResponse : LicenseBaseResponse
	{
		private OrganizationObjInfo _OrganizationObjInfo;

		/// <summary>
		/// Serialized under the property name OrganizationObjInfo, unlike the request's
		/// NewOrganizationObjInfo.
		/// </summary>
		[DataMember]
		public OrganizationObjInfo OrganizationObjInfo
		{
			get {return this._OrganizationObjInfo;}
			set {this._OrganizationObjInfo = value;}
		}
	}

}
