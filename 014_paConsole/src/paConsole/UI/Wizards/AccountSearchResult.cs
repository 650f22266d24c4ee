/*
 * Builds a flat record of an Active Directory account from a directory search result and adds it
 * to a DataTable for display. The constructor reads single-valued attributes through Get and
 * GetString and decides user or group from objectClass. It also converts the binary SID to its
 * string form, turns the distinguished name into a backslash-separated OU path and maps the
 * groupType bits to a small index that ObjectType reads. GetADAccountSearchResultTable creates the
 * table layout. AddToADResultsTable writes one row per instance into such a table and stores the
 * instance itself in the Account column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;
using CalnoRix.DS;

namespace paConsole.UI.Wizards
{
    /// <summary>
    /// Object representing information on an account discovered via an LDAP query against the Active Directory
    /// </summary>
    public class AccountSearchResult
    {
        /// <summary>
        /// Values stored in _GroupIndex; -1 marks a group whose type is neither universal nor
        /// global.
        /// </summary>
        private const int GroupTypeIndex_User = 0;
        private const int GroupTypeIndex_Universal = 1;
        private const int GroupTypeIndex_Global = 2;
        private string _Name;
        private string _DisplayName;
        private string _Sid;
        private bool _IsGroup;
        private string _DomainNetbios;
        private string _OUPath;
        private int _GroupIndex;
        private int _GroupType;

        /// <summary>
        /// Creates an empty instance of the AccountSearchResult class.
        /// </summary>
        public AccountSearchResult()
        {
        }

        /// <summary>
        /// Creates an instance of the class out of a Result object of an LDAP search.
        /// </summary>
        /// <param name="sr">A Result object of an LDAP search</param>
        /// <param name="oDom">A Domain object on which the search took place</param>
        public AccountSearchResult(SearchResult sr, dsDomain oDom)
        {
            // Missing attributes come back as empty strings, because GetString passes null through
            // Convert.ToString.
            Name = GetString(sr, "samAccountName");
            DisplayName = GetString(sr, "displayName");
            ResultPropertyValueCollection type = sr.Properties["objectClass"];
            // IsGroup has to be set before SetGroupIndex runs, since the index depends on it.
            SetIsGroup(type);
            object sid = Get(sr, "objectSid");

            // objectSid holds the SID in binary form; when it is absent, Sid stays null.
            if (sid != null)
            {
                SecurityIdentifier sidObj = new SecurityIdentifier((byte[])sid, 0);
                Sid = sidObj.ToString();
            }

            string dn = GetString(sr, "distinguishedName");
            OUPath = GetPathFromDN(dn);
            // The sid variable is reused for groupType; a missing attribute converts to 0, so a
            // group then gets index -1 and ObjectType reports Unknown.
            sid = Get(sr, "groupType");
            _GroupType = Convert.ToInt32(sid);
            SetGroupIndex(); // calculate group type index
            // oDom must not be null; only its NetBIOS name is kept.
            DomainNetbios = oDom.sNETBIOSName;
        }

        #region Static

        /// <summary>
        /// Image to be used with user accounts.
        /// </summary>
        public static Image UserImage = paConsole.UI.Properties.Resources.user;

        /// <summary>
        /// Image to be used with group accounts.
        /// </summary>
        public static Image GroupImage = paConsole.UI.Properties.Resources.users_16;

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks objectClass values in order and stops at the first one that is group, person or
        /// user. If none match, or the collection is null, IsGroup keeps its current value, which
        /// is false on a new instance.
        /// </summary>
        private void SetIsGroup(ResultPropertyValueCollection collection)
        {
            if (collection != null)
            {
                foreach (object value in collection)
                {
                    switch (Convert.ToString(value).ToLower().ToLower())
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
        }

        /// <summary>
        /// Users get index 0 whatever groupType says. For groups the universal bit is tested first,
        /// so it wins if both flag bits are set.
        /// </summary>
        private void SetGroupIndex()
        {
            if (!IsGroup)
            {
                _GroupIndex = GroupTypeIndex_User;
                return;
            }

            GroupTypes GroupTypes = (GroupTypes)_GroupType;

            if ((GroupTypes & GroupTypes.ADS_GROUP_TYPE_UNIVERSAL_GROUP) != 0)
            {
                _GroupIndex = GroupTypeIndex_Universal;
                return;
            }

            if ((GroupTypes & GroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP) != 0)
            {
                _GroupIndex = GroupTypeIndex_Global;
                return;
            }

            _GroupIndex = -1;
        }

        private string GetString(SearchResult sr, string Name)
        {
            return Convert.ToString(Get(sr, Name));
        }

        /// <summary>
        /// Returns only the first value of a possibly multi-valued attribute, or null when the
        /// attribute is missing or has no values.
        /// </summary>
        private object Get(SearchResult sr, string Name)
        {
            object value = null;

            if (sr.Properties[Name] != null)
            {
                if (sr.Properties[Name].Count > 0)
                {
                    value = sr.Properties[Name][0];
                }
            }

            return value;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The account's user or group name.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// The account's display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }

            set
            {
                _DisplayName = value;
            }
        }

        /// <summary>
        /// The account's SID.
        /// </summary>
        public string Sid
        {
            get
            {
                return _Sid;
            }

            set
            {
                _Sid = value;
            }
        }

        /// <summary>
        /// Whether the account is user or group account.
        /// </summary>
        public bool IsGroup
        {
            get
            {
                return _IsGroup;
            }

            set
            {
                _IsGroup = value;
            }
        }

        /// <summary>
        /// The account's domain NetBIOS name,
        /// </summary>
        public string DomainNetbios
        {
            get
            {
                return _DomainNetbios;
            }

            set
            {
                _DomainNetbios = value;
            }
        }

        /// <summary>
        /// A string description of the type of account.
        /// </summary>
        public string ObjectType
        {
            get
            {
                // The index is only computed in the search-result constructor, so an instance from
                // the empty constructor reports User even after IsGroup is set to true.
                switch (_GroupIndex)
                {
                    case GroupTypeIndex_User:
                        return "User";
                    case GroupTypeIndex_Universal:
                        return "Univesal Group";
                    case GroupTypeIndex_Global:
                        return "Global Group";
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// The account's OU path from the domain's root.
        /// </summary>
        public string OUPath
        {
            get
            {
                return _OUPath;
            }

            set
            {
                _OUPath = value;
            }
        }

        /// <summary>
        /// The image to represent the account type in UI.
        /// </summary>
        public Image Image
        {
            get
            {
                // The icon follows IsGroup alone, not the group type index.
                if (IsGroup)
                {
                    return GroupImage;
                }

                return UserImage;
            }
        }

        /// <summary>
        /// The account itself.
        /// </summary>
        public AccountSearchResult Account
        {
            get
            {
                return this;
            }
        }

        #endregion

        /// <summary>
        /// Produces the lowercased container path from the domain root down, leaving out the
        /// object's own name. Example: CN=Test,OU=Sales,OU=Corp,DC=ex,DC=com is cut before dc= to
        /// cn=test,ou=sales,ou=corp. The first component is then dropped, and the rest is reversed
        /// and stripped of its prefixes, which gives corp\sales.
        /// </summary>
        private string GetPathFromDN(string dn)
        {
            dn = dn.ToLower();
            int pos = dn.IndexOf("dc=");

            // The check is greater than zero, so a DN that begins with dc= is not cut.
            if (pos > 0)
            {
                dn = dn.Substring(0, pos).Trim(new char[] { ',' });
            }

            pos = dn.IndexOf(',');

            // An empty DN, or an object directly under the domain root, has no comma left and
            // yields an empty path.
            if (pos < 0)
            {
                return string.Empty;
            }

            dn = dn.Substring(pos + 1);
            string[] split = dn.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int counter = split.Length;
            List<string> path = new List<string>();

            while (--counter >= 0)
            {
                string sub = split[counter];
                pos = sub.IndexOf('=');
                // A component without an equals sign is kept as it is.
                if (pos >= 0)
                {
                    sub = sub.Substring(pos + 1);
                }
                path.Add(sub);
            }

            return string.Join("\\", path.ToArray());
        }

        #region Internal Static

        /// <summary>
        /// These column names must match the ones AddToADResultsTable writes. Account holds the
        /// instance itself, so a selected row leads back to the full object.
        /// </summary>
        internal static DataTable GetADAccountSearchResultTable()
        {
            DataTable dt = new DataTable()
            {
                Columns =
				{
					{
						"Image",
						typeof(Image)
					},
					{
						"Name",
						typeof(string)
					},
					{
						"DisplayName",
						typeof(string)
					},
					{
						"OUPath",
						typeof(string)
					},
					{
						"ObjectType",
						typeof(string)
					},
					{
						"Account",
						typeof(AccountSearchResult)
					}
				}
            };
            dt.AcceptChanges();
            return dt;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// The table should come from GetADAccountSearchResultTable, because the DataRow indexer
        /// throws on an unknown column name. Sid and DomainNetbios get no column of their own but
        /// can still be reached through Account.
        /// </summary>
        internal void AddToADResultsTable(DataTable dt)
        {
            DataRow row = dt.NewRow();
            row["Image"] = Image;
            row["Name"] = Name;
            row["ObjectType"] = ObjectType;
            row["OUPath"] = OUPath;
            row["Account"] = this;
            row["DisplayName"] = DisplayName;
            dt.Rows.Add(row);
        }
        #endregion
    }
}
