/*
 * Turns one directory SearchResult into an account search entry. It reads the SID, distinguished
 * name, objectClass and groupType attributes, decides whether the entry is a user or a group,
 * derives an object type code and a backslash-separated OU path, and fills FieldsData with the
 * display columns. SetObjectType reads IsGroup, so SetClassRelatedDetails must run before it.
 * AsrTable builds an empty DataTable whose columns match these entries.
 */
using CalnoRix.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Drawing;
using System.Security;
using System.Security.Principal;
using paClient.Core;
using CalnoRix.DS;

namespace paClient.Core.Identities
{
	internal class ADAccountSearchResult : paClient.Core.Identities.AccountSearchResult
	{
		private int _objectType;
		private int _groupType;

		public ADAccountSearchResult(SearchResult srPrincipal, dsDomain domain) : base(AccountBrowser.LocalADProvider, AccountBrowser.ColumnNameDomain)
		{
			ResultPropertyValueCollection rpvcObjectClass = srPrincipal.Properties["objectClass"];
			object val;

			// Extract information
			val = GetValue(srPrincipal, "objectSid");
			if (val != null)
			{
				// The binary objectSid is converted to its string form, which also serves as
				// KeyId.
				SecurityIdentifier sidSid = new SecurityIdentifier((byte[])val, 0);
				Sid = sidSid.ToString();
				KeyId = Sid;
			}

			string distinguishedName = GetStringValue(srPrincipal, "distinguishedName");
			// A missing distinguishedName comes back as an empty string, and createFullPath then
			// returns an empty path.
			OUPath = createFullPath(distinguishedName);
			SetClassRelatedDetails(rpvcObjectClass);
			val = GetValue(srPrincipal, "groupType");
			// Convert.ToInt32(null) yields 0, so an entry without groupType gets 0 here.
			_groupType = Convert.ToInt32(val);
			// Must follow SetClassRelatedDetails, because the code it picks depends on IsGroup.
			SetObjectType();
			DomainNetbios = domain.sNETBIOSName;
			Image = IsGroup ? _groupImage : _userImage;
			FieldsData = new Dictionary<string, string> { { ColumnNameObjectType, ObjectType }, { _columnNameDomain, domain.DomainName }, { "OUPath", OUPath } };

			if (IsGroup)
			{
				Name = GetStringValue(srPrincipal, "samAccountName");
				DisplayName = GetStringValue(srPrincipal, "samAccountName");
				FieldsData[ColumnNameDisplayName] = DisplayName;
			}
			else
			{
				Name = GetStringValue(srPrincipal, "samAccountName");
				DisplayName = GetStringValue(srPrincipal, "displayName");

				FieldsData[ColumnNameDisplayName] = DisplayName;
				FieldsData[ColumnNameUserName] = Name;
			}
		}

		/// <summary>
		/// Updates the "IsGroup" by searching for the relevant string in the collection
		/// </summary>
		/// <param name="classes"></param>
		private void SetClassRelatedDetails(ResultPropertyValueCollection classes)
		{
			if (classes == null)
				return;

			// The first recognized class wins and ends the scan; if no value is group, person or
			// user, IsGroup keeps its prior value.
			foreach (object c in classes)
			{
				switch (Convert.ToString(c).ToLower())
				{
					case "group":
						IsGroup = true;
						return;
					case "person":
					case "user":
						IsGroup = false;
						return;
				}
			}
		}

		/// <summary>
		/// Sets the object type of the account
		/// </summary>
		private void SetObjectType()
		{
			if (!IsGroup)
			{
				_objectType = 0; // User;
				return;
			}

			GroupTypes gtTypes = (GroupTypes)_groupType;

			// Universal is tested before global, so a groupType with both bits set maps to 1.
			if ((gtTypes & GroupTypes.ADS_GROUP_TYPE_UNIVERSAL_GROUP) != 0)
			{
				_objectType = 1; // Universal;
				return;
			}

			if ((gtTypes & GroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP) != 0)
			{
				_objectType = 2; // Global group
				return;
			}

			// A group with neither bit set gets -1, which ObjectType shows as "Unknown".
			_objectType = -1;
		}

		/// <summary>
		/// Returns - as a string - the value of the desired entry in the SearchResult object
		/// </summary>
		/// <param name="srEntry"></param>
		/// <param name="strValueName"></param>
		/// <returns></returns>
		private string GetStringValue(SearchResult srEntry, string  strValueName)
		{
			return Convert.ToString(GetValue(srEntry, strValueName));
		}

		/// <summary>
		/// Returns the value of the desired entry in the SearchResult object
		/// </summary>
		/// <param name="srEntry"></param>
		/// <param name="strValueName"></param>
		/// <returns></returns>
		private object GetValue(SearchResult srEntry, string strValueName)
		{
			object returnValue = null;
			if (srEntry.Properties[strValueName] != null)
			{
				if (srEntry.Properties[strValueName].Count > 0)
				{
					// Only the first value of a multi-valued attribute is returned; missing or
					// empty attributes give null.
					returnValue = srEntry.Properties[strValueName][0];
				}
			}
			return returnValue;
		}

		#region Public properties

		public string Name { get; protected set; }

		public string Sid { get; protected set; }

		public string DomainNetbios { get; protected set; }

		public override string AccountDisplay
		{
			get
			{
				// Groups are shown as DomainName\Name and users by their display name.
				return IsGroup ? DomainName + "\\" + Name : DisplayName;
			}
		}

		public string ObjectType
		{
			get
			{
				switch (_objectType)
				{
					case 0:
						return "User";
					case 1:
						return "Universal Group";
					case 2:
						return "Global Group";
					default:
						return "Unknown";
				}
			}
		}

		public string OUPath { get; set; }

		public AccountSearchResult Asr
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region Private functions

		/// <summary>
		/// Example: "CN=Ann,OU=Sales,OU=Europe,DC=corp,DC=local" is lowercased and cut before
		/// "dc=", giving "cn=ann,ou=sales,ou=europe". Dropping the part up to the first comma
		/// removes the object's own name, leaving "ou=sales,ou=europe". The pieces are then
		/// reversed and their prefixes stripped, producing "europe\sales". The result stays
		/// lowercase.
		/// </summary>
		private string createFullPath(string path)
		{
			path = path.ToLower();
			int index = path.IndexOf("dc=");
			if (index > 0)
				path = path.Substring(0, index).Trim(',');
			index = path.IndexOf(',');
			// With no comma left, the object has no parent container, so the path is empty.
			if (index < 0)
				return String.Empty;
			path = path.Substring(index + 1);
			string[] arrPath = path.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			int iPathId = arrPath.Length;
			System.Collections.Generic.List<string> cleansedPath = new System.Collections.Generic.List<string>();
			// Walks the pieces from last to first, so the container nearest the domain root comes
			// first.
			while (--iPathId >= 0)
			{
				string ouCleansed = arrPath[iPathId];
				index = ouCleansed.IndexOf('=');
				if (index >= 0)
					ouCleansed = ouCleansed.Substring(index + 1);
				cleansedPath.Add(ouCleansed);
			}
			return String.Join("\\", cleansedPath.ToArray());
		}
		#endregion

		/// <summary>
		/// The column names match those used for search results; Account holds the entry itself,
		/// which the Asr property returns.
		/// </summary>
		internal static DataTable AsrTable()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("Image", typeof(Image));
			dt.Columns.Add("Name");
			dt.Columns.Add("DisplayName");
			dt.Columns.Add("OUPath");
			dt.Columns.Add("ObjectType");
			dt.Columns.Add("Account", typeof(AccountSearchResult));
			dt.AcceptChanges();
			return dt;
		}
	}
}
