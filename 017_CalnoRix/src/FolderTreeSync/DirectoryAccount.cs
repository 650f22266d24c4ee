/*
 * Wraps one Active Directory search hit as a row for the account picker. The constructor reads the
 * first value of each loaded attribute, turns the binary SID into text, derives a reversed OU path
 * from the distinguished name, decides user or group from objectClass and then a scope from
 * groupType, and fills the base FieldsData columns. The steps run in a fixed order:
 * ResolveAccountKind needs IsGroup, and the ScopeName placed in FieldsData needs accountKind.
 * CreateResultsTable supplies the DataTable layout these rows are shown in.
 */
using System;
using paClient.Core.Identities;
using System.Security.Principal;
namespace FolderTreeSync
{
    internal class DirectoryAccount : AccountSearchResult
    {
        /// <summary>
        /// Values of accountKind that ScopeName maps to labels; a group that matches neither scope
        /// gets -1 and shows as "Unknown".
        /// </summary>
        private const int KindUser = 0, KindUniversalGroup = 1, KindGlobalGroup = 2;
        private string name, sid, domainNetbios, ouPath;
        private readonly int groupType;
        private int accountKind;
        public DirectoryAccount(System.DirectoryServices.SearchResult searchResult, CalnoRix.DS.dsDomain domain) : base(AccountBrowser.LocalADProvider, AccountBrowser.ColumnNameDomain)
        {
            System.DirectoryServices.ResultPropertyValueCollection objectClasses = searchResult.Properties["objectClass"];
            object value = GetPropertyValue(searchResult, "objectSid");
            string distinguishedName;
            SecurityIdentifier identifier;
            if (value != null)
            {
                // objectSid holds the binary SID, and ToString yields its "S-1-..." text form,
                // which also becomes KeyId; without objectSid both stay unset.
                identifier = new SecurityIdentifier((byte[])value, 0);
                Sid = identifier.ToString();
                KeyId = Sid;
            }
            distinguishedName = GetPropertyString(searchResult, "distinguishedName");
            OUPath = GetOUPath(distinguishedName);
            DetectIsGroup(objectClasses);
            // Users normally have no groupType, so GetPropertyValue returns null and
            // Convert.ToInt32 gives 0, which ResolveAccountKind never reads because IsGroup is
            // false.
            value = GetPropertyValue(searchResult, "groupType");
            groupType = Convert.ToInt32(value);
            ResolveAccountKind();
            DomainNetbios = domain.sNETBIOSName;
            Image = IsGroup ? _groupImage : _userImage;
            // Built only after ResolveAccountKind so that the object-type column carries the
            // resolved scope label.
            base.FieldsData = new System.Collections.Generic.Dictionary<string, string> { [AccountSearchResult.ColumnNameObjectType] = ScopeName, [_columnNameDomain] = domain.DomainName, ["OUPath"] = OUPath };
            // Groups use samAccountName as their display name and get no user-name column; users
            // take displayName, which may be empty.
            if (IsGroup)
            {
                Name = GetPropertyString(searchResult, "samAccountName");
                DisplayName = GetPropertyString(searchResult, "samAccountName");
                FieldsData[AccountSearchResult.ColumnNameDisplayName] = DisplayName;
                return;
            }
            Name = GetPropertyString(searchResult, "samAccountName");
            DisplayName = GetPropertyString(searchResult, "displayName");
            FieldsData[AccountSearchResult.ColumnNameDisplayName] = DisplayName;
            FieldsData[AccountSearchResult.ColumnNameUserName] = Name;
        }
        /// <summary>
        /// The first objectClass value equal to group, user or person decides; other values such as
        /// "top" are skipped, and if none match, IsGroup keeps its earlier value.
        /// </summary>
        private void DetectIsGroup(System.DirectoryServices.ResultPropertyValueCollection objectClasses)
        {
            if (objectClasses != null)
            {
                foreach (object item in objectClasses)
                {
                    string objectClass = Convert.ToString(item);
                    switch (objectClass.ToLower().ToLower())
                    {
                        case "group":
                            IsGroup = true; return;
                        case "user":
                        case "person":
                            IsGroup = false; return;
                    }
                }
            }
        }
        private void ResolveAccountKind()
        {
            if (!IsGroup)
            {
                accountKind = KindUser;
                return;
            }
            // Universal is tested before global, so a value that carries both flags counts as
            // universal.
            GroupTypes types = (GroupTypes)groupType;
            if ((types & GroupTypes.ADS_GROUP_TYPE_UNIVERSAL_GROUP) != 0)
            {
                accountKind = KindUniversalGroup; return;
            }
            if ((types & GroupTypes.ADS_GROUP_TYPE_GLOBAL_GROUP) != 0)
            {
                accountKind = KindGlobalGroup; return;
            }
            accountKind = -1;
        }
        private string GetPropertyString(System.DirectoryServices.SearchResult result, string propertyName)
        { return Convert.ToString(GetPropertyValue(result, propertyName)); }
        /// <summary>
        /// Returns the attribute's first value, or null when the attribute was not loaded or has no
        /// values.
        /// </summary>
        private object GetPropertyValue(System.DirectoryServices.SearchResult result, string propertyName)
        {
            object value = null;
            if (result.Properties[propertyName] != null)
            {
                if (result.Properties[propertyName].Count > 0)
                {
                    value = result.Properties[propertyName][0];
                }
            }
            return value;
        }
        public string Name
        {
            get
            {
                return name;
            }

            protected set
            {
                name = value;
            }
        }
        public string Sid
        {
            get
            {
                return sid;
            }

            protected set
            {
                sid = value;
            }
        }
        public string DomainNetbios
        {
            get
            {
                return domainNetbios;
            }

            protected set
            {
                domainNetbios = value;
            }
        }
        /// <summary>
        /// Users show their display name, while groups show DOMAIN\name, built from DomainName and
        /// Name.
        /// </summary>
        public override string AccountDisplay
        {
            get
            {
                if (!IsGroup)
                {
                    return DisplayName;
                }
                return string.Format(@"{0}\{1}", DomainName, Name);
            }
        }
        public string ScopeName
        {
            get
            {
                switch (accountKind)
                {
                    case KindUser: return "User";
                    case KindUniversalGroup: return "Universal Group";
                    case KindGlobalGroup: return "Global Group";
                }
                return "Unknown";
            }
        }
        public string OUPath
        {
            get
            {
                return ouPath;
            }

            set
            {
                ouPath = value;
            }
        }
        public AccountSearchResult AsAccount
        { get { return this; } }
        /// <summary>
        /// Example: "CN=X,OU=Sales,OU=East,DC=corp,DC=local" is lowercased and cut before dc= to
        /// give "cn=x,ou=sales,ou=east". The first RDN is dropped, the rest is reversed, and each
        /// "key=" is stripped, giving "east\sales". An object directly under the domain root has no
        /// comma left and gets an empty path, and the result is always lowercase.
        /// </summary>
        private string GetOUPath(string distinguishedName)
        {
            distinguishedName = distinguishedName.ToLower();
            // The test is > 0 rather than >= 0, so a name that itself starts with dc= is kept
            // whole.
            int index = distinguishedName.IndexOf("dc=");
            if (index > 0)
            {
                distinguishedName = distinguishedName.Substring(0, index).Trim(',');
            }
            index = distinguishedName.IndexOf(',');
            if (index < 0)
            {
                return string.Empty;
            }
            distinguishedName = distinguishedName.Substring(index + 1);
            string[] parts = distinguishedName.Split(new char[] { ',' },
                StringSplitOptions.RemoveEmptyEntries);
            int count = parts.Length;
            var results = new System.Collections.Generic.List<string>();
            while (--count >= 0)
            {
                var result = parts[count];
                index = result.IndexOf('=');
                if (index >= 0)
                {
                    result = result.Substring(index + 1);
                }
                results.Add(result);
            }
            return string.Join("\\", results.ToArray());
        }
        /// <summary>
        /// Builds an empty grid table with an Image column, text columns for Name, DisplayName,
        /// OUPath and ObjectType, and an Account column typed to AccountSearchResult so that each
        /// row can carry the account object itself.
        /// </summary>
        internal static System.Data.DataTable CreateResultsTable()
        {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            System.Data.DataColumn column1 = dataTable.Columns.Add("Image", typeof(System.Drawing.Image));
            System.Data.DataColumn column2 = dataTable.Columns.Add("Name");
            System.Data.DataColumn column3 = dataTable.Columns.Add("DisplayName");
            dataTable.Columns.Add("OUPath");
            dataTable.Columns.Add("ObjectType");
            System.Data.DataColumn column4 = dataTable.Columns.Add("Account", typeof(AccountSearchResult));
            dataTable.AcceptChanges();
            return dataTable;
        }
    }
}
