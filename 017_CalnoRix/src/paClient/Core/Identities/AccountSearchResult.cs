/*
 * Wraps one identity search row, held as a string dictionary, as a typed account entry and copies
 * it into a DataTable for a grid. The public constructor reads the id, type and display-name keys,
 * treats any type containing "group" as a group, and picks the display text and icon from that.
 * The protected constructor sets only the provider and the domain column name; the other
 * properties have protected setters a derived class can fill. AddToDataSource writes every
 * dictionary entry into the column of the same name, plus the entry itself and its image.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using log4net;
using ZalriVio.Common.Enums;

namespace paClient.Core.Identities
{
    public class AccountSearchResult
    {
        private static readonly ILog _log = LogManager.GetLogger("paConsole.UI.Wizards");
  
        // Constant for information query from ADConnection object.
        public static string ColumnNameAccountItem = "AccountItem";
        public static string ColumnNameProviderName = "provider";
        public static string ColumnNameKeyID = "id";
        public static string ColumnNameObjectType = "type";
        public static string ColumnNameImage = "Image";

        public static string ColumnNameUserName = "name";              //SAMAccountName
        public static string ColumnNameUserNameHeader = "Name";        //Name

        public static string ColumnNameDisplayName = "displayname";
        public static string ColumnNameDisplayNameHeader = "Display Name";

        public static string ColumnNameEmail = "email";


        protected static Image _userImage = global::FolderTreeSync.ClientResources.user;
        protected static Image _groupImage = global::FolderTreeSync.ClientResources.users_16;

       

        /// <summary>
        /// Key that DomainName looks up in FieldsData; when the key is missing, DomainName returns
        /// an empty string.
        /// </summary>
        protected readonly string _columnNameDomain;

        protected  Dictionary<string, string> FieldsData;

        public string KeyId { get; protected set; }

        public string Provider { get; }

        public string ObjectType { get; }

        public string DomainName
        {
            get
            {
                if (FieldsData.TryGetValue(_columnNameDomain, out string domain))
                {
                    return domain;
                }

                return string.Empty;
            }
        }

        public string DisplayName { get; protected set; }

        public bool IsGroup { get; protected set; }

        public virtual string AccountDisplay { get; }

        public Image Image { get; protected set; }

        public RoleMemberType MemberType
        {
            get
            {
                if (IsGroup)
                {
                    return RoleMemberType.Group;
                }

                return RoleMemberType.User;
            }
        }

        public AccountSearchResult(string provider, string email, Dictionary<string, string> data, string columnDomainName)
            :this(provider, columnDomainName)
        {
            try
            {
                // A missing key throws KeyNotFoundException, which the catch below logs.
                // Properties not yet assigned keep their defaults, and FieldsData stays null
                // because it is set after these three lookups.
                KeyId = data[ColumnNameKeyID];
                ObjectType = data[ColumnNameObjectType];
          
                DisplayName = data[ColumnNameDisplayName];
                FieldsData = data;
              
                // ToLower plus Contains matches "group" anywhere in the type text, so "Group" and
                // "SecurityGroup" both count as groups while "user" does not.
                IsGroup = ObjectType.ToLower().Contains("group");
                // Groups show their display name; users show the email passed to the constructor,
                // not a value from the dictionary.
                AccountDisplay = IsGroup ? DisplayName : email;
 
                Image = IsGroup ? _groupImage : _userImage;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        protected AccountSearchResult(string provider, string columnDomainName)
        {
            Provider = provider;
            _columnNameDomain = columnDomainName;
        }

        public void AddToDataSource(DataTable gridDataSource)
        {
            try
            {

                DataRow row = gridDataSource.NewRow();

                // Each dictionary key must name an existing column of the table. Otherwise the
                // indexer throws, the error is logged and the row is never added.
                foreach (var fieldPair in FieldsData)
                {
                    row[fieldPair.Key] = fieldPair.Value;
                }

                // Storing the instance itself lets a grid row be mapped back to its
                // AccountSearchResult.
                row[ColumnNameAccountItem] = this;
                row[ColumnNameImage] = this.Image;
                gridDataSource.Rows.Add(row);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
          
        }
    }
}
