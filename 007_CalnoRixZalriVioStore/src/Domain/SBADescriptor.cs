/*
 * Holds the metadata of one script action (identity, names, dates, status, version string, icon,
 * sharing and execution descriptors) as a data-contract object, and adds behaviour on top of it.
 * It bumps version numbers, caches the icon image, filters and searches on text, copies metadata
 * from another descriptor, checks the script hash and serializes itself to XML.
 * GetImportValidationString builds on ToXml, and ValidateHash compares the execution descriptor's
 * script hash with CheckSum. When the two differ it throws the SBAHashCheckException declared at
 * the end.
 */
namespace CalnoRix.ZalriVio.Store.Domain
{
    using CalnoRix.General;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using global::ZalriVio.Common.Enums;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Lib.Icons;
    using CalnoRix.ZalriVio.Client.Auditing;
    using UserManagement.DataContracts.cuAttributes;

    /// <summary>
    /// Because the class is a [DataContract], only [DataMember] members go through the
    /// DataContractSerializer in ToXml. MissingCred, ImportValidationString, IsVersionAudited and
    /// the image cache fields are left out of the XML.
    /// </summary>
    [DataContract]
    public class SBADescriptor : CalnoRix.Collections.ISupportFilter, IKeyedItem, IConfigurationAuditElement
    {
        // Fields
        private string m_autoID;
        private string m_rootID;
        private string m_storeID;
        private long m_sqn;
        private string m_name;
        private string m_desc;
        private string m_actionCategory;
        private string m_category;
        private string m_version;
        private DateTime m_dateCreated;
        private DateTime m_dateModified;
        private DateTime m_datePublished;
        private string m_lastEditorName;
        private string m_creatorName;
        private ushort m_status;
        private string m_checkSum;
        private string m_eulaVersion;
        private bool m_denyCommunityShare;
        private IconDescriptor m_icon;
        private SBASharingDescriptor m_shareDescriptor;
        private SBAExecutionDescriptor m_executionDescriptor;
        private SBASummaryRow m_summaryRow;
        /// <summary>
        /// Chooses the image that ColWarningImage returns; it stays false until a caller sets it.
        /// </summary>
        private bool m_missingCred = false;
        /// <summary>
        /// Static, so every descriptor shares one logger; ToXml is its only user here.
        /// </summary>
        private static readonly log4net.ILog m_sxLog = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Store.Domain.SBADescriptor");
        /// <summary>
        /// Loaded once and shared by all instances, so ColWarningImage hands out the same Bitmap
        /// object every time MissingCred is true.
        /// </summary>
        private static readonly System.Drawing.Bitmap m_warningImg = ZalriVio.Properties.Resources.Warning_16;

        // Properties
        [DataMember, ConfigAttribute(NotNull=true, IsShouldAudit=false), GuidString]
        public string SBAId
        {
            get
            {
                return this.m_autoID;
            }
            set
            {
                this.m_autoID = value;
            }
        }

        [ConfigAttribute(NotNull=true, IsShouldAudit=false), DataMember, GuidString]
        public string RootSBAId
        {
            get
            {
                return this.m_rootID;
            }
            set
            {
                this.m_rootID = value;
            }
        }

        [DataMember, ConfigAttribute(IsShouldAudit=false), GuidString]
        public string StoreId
        {
            get
            {
                return this.m_storeID;
            }
            set
            {
                this.m_storeID = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public long SQN
        {
            get
            {
                return this.m_sqn;
            }
            set
            {
                this.m_sqn = value;
            }
        }

        [ConfigAttribute, DataMember]
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
            }
        }

        [DataMember, ConfigAttribute]
        public string Description
        {
            get
            {
                return this.m_desc;
            }
            set
            {
                this.m_desc = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public string ActionCategory
        {
            get
            {
                return this.m_actionCategory;
            }
            set
            {
                this.m_actionCategory = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public string Category
        {
            get
            {
                return this.m_category;
            }
            set
            {
                this.m_category = value;
            }
        }

        [DataMember, ConfigAttribute(AuditName="ContentVersion")]
        public string Version
        {
            get
            {
                return this.m_version;
            }
            set
            {
                this.m_version = value;
            }
        }

        [ConfigAttribute, DataMember]
        public DateTime DateCreated
        {
            get
            {
                return this.m_dateCreated;
            }
            set
            {
                this.m_dateCreated = value;
            }
        }

        [DataMember, ConfigAttribute(AuditName="ScriptUpdateDate")]
        public DateTime DateModified
        {
            get
            {
                return this.m_dateModified;
            }
            set
            {
                this.m_dateModified = value;
            }
        }
        [DataMember, ConfigAttribute(IsShouldAudit=false)]
        public DateTime DatePublished
        {
            get
            {
                return this.m_datePublished;
            }
            set
            {
                this.m_datePublished = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public string LastEditorName
        {
            get
            {
                return this.m_lastEditorName;
            }
            set
            {
                this.m_lastEditorName = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public string CreatorName
        {
            get
            {
                return this.m_creatorName;
            }
            set
            {
                this.m_creatorName = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public ushort Status
        {
            get
            {
                return this.m_status;
            }
            set
            {
                this.m_status = value;
            }
        }

        [ConfigAttribute(IsShouldAudit=false), DataMember]
        public string CheckSum
        {
            get
            {
                return this.m_checkSum;
            }
            set
            {
                this.m_checkSum = value;
            }
        }

        [DataMember]
        public string EULAVersion
        {
            get
            {
                return this.m_eulaVersion;
            }
            set
            {
                this.m_eulaVersion = value;
            }
        }

        [DataMember, ConfigAttribute(IsShouldAudit=false)]
        public bool DenyCommunityShare
        {
            get
            {
                return this.m_denyCommunityShare;
            }
            set
            {
                this.m_denyCommunityShare = value;
            }
        }

        [DataMember, ConfigElement(IsShouldAudit=false, Category="IconDescriptor")]
        public IconDescriptor Icon
        {
            get
            {
                return this.m_icon;
            }
            set
            {
                this.m_icon = value;
            }
        }

        [DataMember, ConfigElement(IsShouldAudit=false)]
        public SBASharingDescriptor ShareDescriptor
        {
            get
            {
                return this.m_shareDescriptor;
            }
            set
            {
                this.m_shareDescriptor = value;
            }
        }

        [DataMember, ConfigElement]
        public SBAExecutionDescriptor ExecutionDescriptor
        {
            get
            {
                return this.m_executionDescriptor;
            }
            set
            {
                this.m_executionDescriptor = value;
            }
        }

        [DataMember]
        public SBASummaryRow SummaryRow
        {
            get
            {
                return this.m_summaryRow;
            }
            set
            {
                this.m_summaryRow = value;
            }
        }
        
        public bool MissingCred
        {
            get { return this.m_missingCred; }
            set { this.m_missingCred = value; }
        }

        public System.Drawing.Image ColWarningImage
        {
            // When MissingCred is false this builds a new 1x1 blank bitmap on every read, so the
            // getter never returns null.
            get { return this.MissingCred ? m_warningImg : new System.Drawing.Bitmap(1,1); }
        }

        public string ImportValidationString { get; set; }

        [ConfigAttribute(IsShouldAudit=false)]
        public bool IsVersionAudited { get; set; }

        /// <summary>
        /// Marks the current version as audited and always returns true; IncreaseVersionBuild and
        /// IncreaseMinorVersion set the flag back to false.
        /// </summary>
        public bool TrackAudit()
        {
            this.IsVersionAudited = true;
            return true;
        } // TrackAudit

        [XmlIgnore]
        public Image Img
        {
            get { return this.GetImage(); }
            set { this.SetImage(value); }
        }

        /// <summary>
        /// Never throws: a null, empty or unparsable Version string gives 0.0.0.0. Otherwise the
        /// string is parsed by System.Version, so "1.2" gives Major 1, Minor 2 and Build -1.
        /// </summary>
        public Version GetVersion()
        {
            if (string.IsNullOrEmpty(this.Version))
                return new Version(0, 0, 0, 0);

            try
            {
                return new Version(this.Version);
            }
            catch (Exception)
            {
                return new Version(0, 0, 0, 0);
            }
        } // GetVersion

        public void IncreaseVersionBuild()
        {
            Version ver = this.GetVersion();
            this.Version = (new Version(ver.Major, ver.Minor, ver.Build + 1)).ToString();
            this.IsVersionAudited = false;
        } // IncreaseVersionBuild

        public void IncreaseMinorVersion()
        {
            Version ver = this.GetVersion();
            // Build is kept and Revision is dropped, so "1.4.7" becomes "1.5.7".
            this.Version = (new Version(ver.Major, ver.Minor + 1, ver.Build)).ToString();
            this.IsVersionAudited = false;
        } // IncreaseMinorVersion

        /// <summary>
        /// Cache for GetImage and SetImage. A separate flag is needed because null is a valid
        /// cached result when there is no Icon.
        /// </summary>
        private Image m_cachedImg;
        private bool m_cachedFlag = false;
        public Image GetImage()
        {
            // After the first call, later changes to Icon are not seen until ResetImage or
            // SetImage runs.
            if (this.m_cachedFlag) return this.m_cachedImg;

            if (this.Icon == null)
                this.m_cachedImg = null;
            else
            {
                // A non-PNG icon returns null without setting the flag, so each call checks the
                // icon type again.
                if (this.Icon.IconType != (int)IconType.PNG) return null;
                this.m_cachedImg = this.Icon.GetImage();
            }
            this.m_cachedFlag = true;
            return this.m_cachedImg;
        } //GetImage

        /// <summary>
        /// Clears only the flag, so the next GetImage reads from Icon again. Call it after Icon is
        /// replaced other than through SetImage, since the Icon setter and UpdateMetaData leave the
        /// cache alone.
        /// </summary>
        public void ResetImage()
        {
            this.m_cachedFlag = false;
        }        

        /// <summary>
        /// With no Icon and a non-null image, an IconDescriptor is created first. A null image
        /// removes the Icon entirely.
        /// </summary>
        public void SetImage(Image image)
        {
            if(this.Icon == null)
                if(image != null)
                    this.Icon = new IconDescriptor();

            // Any exception is swallowed. Because the cache fields are assigned after
            // Icon.SetImage, a failing call leaves the earlier cached image and flag in place.
            try
            {
                if (image == null)
                    this.Icon = null;
                else
                    this.Icon.SetImage(image);
                // Caches the image that was passed in, so GetImage returns this same object
                // without calling Icon.GetImage again.
                this.m_cachedFlag = true;
                this.m_cachedImg = image;
            }
            catch (System.Exception) { }
        } // SetImage

        /// <summary>
        /// Collects the lowercase text used for searching. The Tags, Notes and Credits of the share
        /// descriptor are added only when a ShareDescriptor exists.
        /// </summary>
        public List<string> GetSearchableStrings()
        {
            List<string> rs = new List<string>();
            add(ref rs, this.Name);
            add(ref rs, this.Description);
            add(ref rs, this.CreatorName);
            add(ref rs, this.LastEditorName);
            if (this.ShareDescriptor != null)
            {
                add(ref rs, this.ShareDescriptor.Tags);
                add(ref rs, this.ShareDescriptor.Notes);
                add(ref rs, this.ShareDescriptor.Credits);
            }

            return rs;
        }

        private void add(ref List<string> list, string item)
        {
            // Null and empty values are skipped. ToLower uses the current culture, so lowercasing
            // can differ between machines.
            if (string.IsNullOrEmpty(item)) return;
            list.Add(item.ToLower());
        }

        [XmlIgnore]
        public SBAStatus eStatus
        {
            get
            {
                // A plain cast in both directions, with no range check, so any stored ushort comes
                // back as an SBAStatus value even if it is not a named member.
                return (SBAStatus)this.Status;
            }
            set
            {
                this.Status = (ushort)value;
            }
        } // eStatus

        /// <summary>
        /// Identity reported for auditing. It returns the same value as SBAId and GetKey.
        /// </summary>
        public string ObjectGuid
        {
            get
            {
                return this.SBAId;
            }
        } //ObjectGuid
        /// <summary>
        /// Constant values: the object type is always "Settings", the type "Script Action" and the
        /// path an empty string.
        /// </summary>
        public string ObjectType
        {
            get
            {
                return "Settings";
            }
        } //ObjectType
        public string Type
        {
            get
            {
                return "Script Action";
            }
        } //Type
        public string ObjectPath
        {
            get
            {
                return "";
            }
        }//ObjectPath
        /// <summary>
        /// Returns Name.
        /// </summary>
        public string sName
        {
            get 
            {
                return this.Name; 
            }
        } //sName

        /// <summary>
        /// First copies the attributes through ConfigManager.SyncElementAttributes. Icon and
        /// ShareDescriptor then each follow three cases. If only the source has one, this
        /// descriptor takes the source's instance by reference. If only this one has it, it is set
        /// to null. Otherwise both values go to SyncElementAttributes.
        /// </summary>
        public void UpdateMetaData(SBADescriptor source)
        {
            ConfigManager.SyncElementAttributes<SBADescriptor>(source, this);
            if (this.Icon == null && source.Icon != null)
                this.Icon = source.Icon;
            else if (this.Icon != null && source.Icon == null)
                this.Icon = null;
            else
                ConfigManager.SyncElementAttributes<IconDescriptor>(source.Icon, this.Icon);

            if (this.ShareDescriptor == null && source.ShareDescriptor != null)
                this.ShareDescriptor = source.ShareDescriptor;
            else if (this.ShareDescriptor != null && source.ShareDescriptor == null)
                this.ShareDescriptor = null;
            else
                ConfigManager.SyncElementAttributes<SBASharingDescriptor>(source.ShareDescriptor, this.ShareDescriptor);
        } //UpdateMetaData

        /// <summary>
        /// If either side is null, desc is simply assigned, so passing null clears the descriptor.
        /// Otherwise the existing instance is kept and updated in place through Sync.
        /// </summary>
        public void UpdateExecutionDescriptor(SBAExecutionDescriptor desc)
        {
            if (this.ExecutionDescriptor == null || desc == null)
            {
                this.ExecutionDescriptor = desc;
                return;
            }
            this.ExecutionDescriptor.Sync(desc);
        }

        /// <summary>
        /// The copy is made entirely by ConfigManager.CloneElement.
        /// </summary>
        public SBADescriptor Clone()
        {
            return ConfigManager.CloneElement<SBADescriptor>(this);
        } //Clone

        /// <summary>
        /// Example: Name "Backup" with Version "1.2.0" gives "Backup v1.2.0".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} v{1}", this.Name, this.Version);
        }

        /// <summary>
        /// A null or empty filter matches everything. Otherwise the filter must be a substring of
        /// Name or of Description, compared with invariant culture and ignoring case. Name is
        /// checked first.
        /// </summary>
        public bool Satisfies(string filter)
        {
            if (string.IsNullOrEmpty(filter)) return true;

            if(!string.IsNullOrEmpty(this.Name))
                if (this.Name.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) > -1) return true;
            
            if (!string.IsNullOrEmpty(this.Description))
                if (this.Description.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) > -1) return true;

            return false;
        }

        /// <summary>
        /// Does nothing when there is no ExecutionDescriptor. Otherwise the comparison is
        /// case-sensitive (ignoreCase false), so hashes that differ only in letter case fail.
        /// </summary>
        public void ValidateHash()
        {
            if (this.ExecutionDescriptor == null) return;

            // string.Compare with one null side is nonzero, so a missing CheckSum throws when the
            // script hash is non-null.
            if (string.Compare(this.ExecutionDescriptor.GetScriptHash(), this.CheckSum, false) != 0)
                throw new SBAHashCheckException(string.Format("Script-action '{0}' ({1}) failed hash test.", this.Name, this.Version));
        }

        /// <summary>
        /// The key is SBAId, the same value as ObjectGuid.
        /// </summary>
        public string GetKey()
        {
            return this.SBAId;
        }

        /// <summary>
        /// Serializes the [DataMember] members with DataContractSerializer into a string. On any
        /// exception it logs the exception description and returns null instead of throwing.
        /// </summary>
        public string ToXml()
        {
            try
            {
                var serializer = new DataContractSerializer(typeof(SBADescriptor));
                var builder = new StringBuilder();
                var writer = new XmlTextWriter(new StringWriter(builder));
                serializer.WriteObject(writer, this);
                return builder.ToString();
            }
            catch (System.Exception ex)
            {
                m_sxLog.ErrorFormat("An error occurred while serializing NewVersionInfo.{0}", sxEventLog.GetExceptionDescription(ex, true));
                return null;
            }
        }

        /// <summary>
        /// Encodes the XML as UTF-16, hashes it with SHA-1 and returns the 20-byte digest in
        /// Base64, which is always 28 characters. Nothing here stores the result in
        /// ImportValidationString.
        /// </summary>
        public string GetImportValidationString()
        {
            byte[] bytesToEncode = Encoding.Unicode.GetBytes(this.ToXml());
            return Convert.ToBase64String(this.ComputeHash(bytesToEncode));
        }

        private byte[] ComputeHash(byte[] inputString)
        {
            // The using block disposes the provider once the digest is computed, and each call
            // creates its own provider.
            using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
            {
                return sha.ComputeHash(inputString);
            }
        } // ComputeHash
    } // SBADescriptor

    /// <summary>
    /// Thrown by ValidateHash when the script hash and CheckSum differ. The protected
    /// SerializationInfo constructor supports the [Serializable] marking.
    /// </summary>
    [Serializable]
    public class SBAHashCheckException : Exception
    {
        public SBAHashCheckException() { }
        public SBAHashCheckException(string message) : base(message) { }
        public SBAHashCheckException(string message, Exception inner) : base(message, inner) { }
        protected SBAHashCheckException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    } // SBAHashCheckException
}
