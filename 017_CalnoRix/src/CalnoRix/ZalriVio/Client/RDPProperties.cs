/*
 * Holds the settings of a remote desktop session and decides when two sets of them match. Every
 * property tagged ConfigAttribute is handled alike by reflection: Copy moves them,
 * IsPublicPropertiesEqual compares them, and their XmlElement names give the serialized form.
 * Credentials stay outside that set: CredentialsKey has no ConfigAttribute, and the stored key for
 * a record is found through RDPCredentialsLookup by RecordGuid. IsEqual, AreEqual and CompareTo
 * combine that credential check with the tagged-property check.
 */
using ZalriVio.Common;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.Configuration;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    public class RDPProperties : ICloneable, IComparable
    {
        /// <summary>
        /// Backing field for CredentialsKey; it carries no ConfigAttribute, so the reflective copy
        /// and compare skip it and SyncChanges moves it by hand.
        /// </summary>
        private string sKeyCredentials;

        /// <summary>
        /// The key to retrieve the credential value from the key chain
        /// </summary>
        public string CredentialsKey { get => sKeyCredentials; set => sKeyCredentials = value; }

        [XmlElement("Port"), ConfigAttribute]
        public int iPort { get; set; }

        [XmlElement("ConnectToConsole"),
            ConfigAttribute]
        public bool bConnectToConsole { get; set; }

        [XmlElement("AudioRedirectionMode"),
            ConfigAttribute()]
        public int iAudioRedirectionMode { get; set; }

        /// <summary>
        /// Keyboard Hook Mode
        /// 0= local
        /// 1= remote
        /// 2= fullscreen
        /// </summary>
        [ConfigAttribute,
            XmlElement("KeyboardHookMode")]
        public int iKeyboardHookMode { get; set; }

        [ConfigAttribute,
            XmlElement("RedirectPrinters")]
        public bool bRedirectPrinters { get; set; }

        [XmlElement("RedirectClipboard"),
            ConfigAttribute]
        public bool bRedirectClipboard { get; set; }

        [XmlElement("RedirectPorts"),
             ConfigAttribute]
        public bool bRedirectPorts { get; set; }


        [XmlElement("RedirectDrives"),
            ConfigAttribute]
        public bool bRedirectDrives { get; set; }

        [ConfigAttribute,
            XmlElement("RedirectSmartCards")]
        public bool bRedirectSmartCards { get; set; }

        [ConfigAttribute,
            XmlElement("StartProgramOnConnection")]
        public bool bStartProgramOnConnection { get; set; }

        /// <summary>
        /// Program to run.
        /// </summary>
        [XmlElement("Program"),
            ConfigAttribute]
        public string sProgram { get; set; }

        /// <summary>
        /// Working directory to open program
        /// </summary>
        [XmlElement("WorkingDir"),
             ConfigAttribute]
        public string sWorkingDir { get; set; }

        /// <summary>
        /// Smart Sizing, true by default.  
        /// </summary>
        [ConfigAttribute,
            XmlElement("SmartSizing")]
        public bool bSmartSizing { get; set; }

        [ConfigAttribute,
            XmlElement("FullScreen")]
        public bool bStartInFullScreen { get; set; }

        [XmlElement("AuthenticationLevel"),
            ConfigAttribute]
        public uint AuthenticationLevel { get; set; }

        [ConfigAttribute,
            XmlElement("EnableNetworkLevelAuthentication")]
        public bool EnableNetworkLevelAuthentication { get; set; }

        /// <summary>
        /// This is the Guid of this record
        /// It is used to look up the RDPCredentials record
        /// </summary>
        [ConfigAttribute]
        public string RecordGuid { get; set; }


        /// <summary>
        /// Builds a new instance on each access, so callers may change it freely; members not
        /// listed keep their type defaults, for example bRedirectPrinters false and sProgram null.
        /// </summary>
        public static RDPProperties Default => new RDPProperties()
        {
            iPort = 3389,
            bRedirectClipboard = true,
            bConnectToConsole = false,
            bStartProgramOnConnection = false,
            bSmartSizing = true,
            iKeyboardHookMode = 1,
            iAudioRedirectionMode = 0,
            AuthenticationLevel = 2,
            EnableNetworkLevelAuthentication = true,
            RecordGuid = Guid.Empty.ToString()
        };


        public object Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Compares the key the lookup holds for this record's RecordGuid against the other
        /// object's CredentialsKey field, not against the other's own lookup result. The comparison
        /// is case-sensitive, and with no lookup table the key is empty, which does not match a
        /// null CredentialsKey.
        /// </summary>
        public bool AreSameCredentials(RDPProperties rDPProperties)
        {
            var keyCredentilas = LookupRDPCrednetialsKey(RecordGuid);
            return String.Compare(keyCredentilas, rDPProperties?.CredentialsKey, false) == 0;
        }

        /// <summary>
        /// Null or differing credentials give false before any property is read; any exception is
        /// logged as a warning and also yields false, so a failed compare reads as not equal.
        /// </summary>
        public bool IsEqual(RDPProperties rDPProperties)
        {
            try
            {
                if (rDPProperties == null) return false;

                if (!AreSameCredentials(rDPProperties)) return false;

                return IsPublicPropertiesEqual(rDPProperties);
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during compare rdp properties.\r\nError Description: {e.Message}");
                return false;
            }
        }

        public void SetCredential(string key)
        {
            CredentialsKey = key;
        }

        /// <summary>
        /// Resolves the key through the lookup by RecordGuid rather than CredentialsKey, so a key
        /// set only through SetCredential is not the one used here.
        /// </summary>
        public KeyChainItem GetCredential()
        {
            var credentialsKey = LookupRDPCrednetialsKey(RecordGuid);
            return KeyChainFactory.PrimaryChain.GetItem(credentialsKey);
        }

        public string LookupRDPCrednetialsKey(string recordId)
        {
            var lookup = RDPCredentialsLookup.LookUp;
            // Without a lookup table an empty string is returned instead of indexing.
            return lookup == null ? string.Empty : lookup[recordId];
        }

        /// <summary>
        /// Returns only 0 or -1, so it signals equality and gives no ordering; an argument that is
        /// not RDPProperties becomes null and yields -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (IsEqual(obj as RDPProperties)) return 0;
            return -1;
        }

        /// <summary>
        /// Only a null x is replaced: with treatNullAsDefault, x null and y non-null compares
        /// Default against y, and both null counts as equal. A null y with a non-null x goes to
        /// IsEqual and is false either way.
        /// </summary>
        public static bool AreEqual(RDPProperties x, RDPProperties y, bool treatNullAsDefault)
        {
            if (x == null)
            {
                if (treatNullAsDefault)
                {
                    if (y == null) return true;
                    x = Default;
                }
                else
                {
                    return y == null;
                }
            }

            return x.IsEqual(y);
        }

        /// <summary>
        /// Reports credential and property equality separately. Unlike IsEqual there is no try
        /// block, so exceptions from the lookup or the reflective compare reach the caller.
        /// </summary>
        public static bool AreEqual(RDPProperties x, RDPProperties y, out bool privateEqual, out bool publicEqual)
        {
            if (x == null)
            {
                // Both outputs take the same null test: both null counts as fully equal, exactly
                // one null as neither.
                privateEqual = publicEqual = y == null;
                return y == null;
            }

            privateEqual = x.AreSameCredentials(y);
            publicEqual = x.IsPublicPropertiesEqual(y);
            return privateEqual && publicEqual;
        }

        public void SyncChanges(RDPProperties rDPProperties)
        {
            try
            {
                if (rDPProperties == null) return;

                // The source's CredentialsKey and this object's RecordGuid are saved first,
                // because Copy overwrites every tagged property, RecordGuid among them.
                var cred = rDPProperties.CredentialsKey;
                var guid = RecordGuid;
                Copy(rDPProperties);

                // An existing RecordGuid is kept so this record still finds its own credentials;
                // an empty one stays as copied from the source.
                if (!string.IsNullOrEmpty(guid))
                    RecordGuid = guid;

                // CredentialsKey is not tagged, so Copy never moved it and it is taken over here.
                CredentialsKey = cred;
            }
            catch (Exception e)
            {
                 sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during sync changes rdp properties.\r\nError Description: {e.Message}");
            }
        }


        private void Copy(RDPProperties rDPProperties)
        {
            ConfigAttributeAttribute cfgAttribute;

            foreach (var prop in GetType().GetProperties())
            {
                // A property that fails to read or write is skipped so the remaining ones still
                // copy.
                try
                {
                    if (ConfigManager.GetAttribute<ConfigAttributeAttribute>(prop, out cfgAttribute))
                    {
                        var value = prop.GetValue(rDPProperties, null);
                        prop.SetValue(this, value, null);
                    }
                }
                catch { }
            }
        }

        public bool IsPublicPropertiesEqual(RDPProperties other)
        {
            if (other == null) return false;

            ConfigAttributeAttribute cfgAttribute;
            // Stops at the first tagged property whose values ConfigManager.AreEqual rejects;
            // RecordGuid is tagged, so records with different Guids never compare equal here.
            foreach (var prop in GetType().GetProperties())
            {
                if (ConfigManager.GetAttribute(prop, out cfgAttribute))
                {
                    var val = prop.GetValue(this, null);
                    var otherVal = prop.GetValue(other, null);
                    if (!ConfigManager.AreEqual(val, otherVal)) return false;
                }
            }

            return true;
        }
    }
}
