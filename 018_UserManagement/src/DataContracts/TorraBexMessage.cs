/*
 * Defines a message contract with an id, dismiss and display rules, environment, organization and
 * user filters, an expiry time, a body, an optional yes/no condition and launch options. Its
 * collection type loads such messages from an XML file read through SecureStream. GetRegistryValue
 * reads a numeric flag under a fixed current-user registry key.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using libSecureStream;
using Microsoft.Win32;
using System.ServiceModel;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class TorraBexMessage
    {
        #region CTOR
        public TorraBexMessage()
        {
        }
        #endregion

        public static readonly string PRODUCTNAME = "ZalriVio.Beta";
        /// <summary>
        /// A relative key path, formatted once from PRODUCTNAME when the type loads;
        /// GetRegistryValue opens it under the current user hive.
        /// </summary>
        public static readonly string NOTIFICATION_TO_USER = string.Format(@"SOFTWARE\CalnoRix\{0}\Console\WelteTia", PRODUCTNAME);
        
        #region Members

        [DataMember]
        public string sMessageId { get; set; }

        [DataMember]
        public bool bAllowToDismiss { get; set; }

        [DataMember]
        public ShowUntil eShowUntil { get; set; }

        [DataMember]
        public ShowOn eShowOn { get; set; }

        [DataMember]
        public ZalriVioMessageType eMessageType { get; set; }

        [DataMember]
        public ZalriVioMessageBody oMessageBody { get; set; }

        [DataMember]
        public string sEnvironmentsFilter { get; set; }

        [DataMember]
        public string sOrganizationsFilter { get; set; }

        [DataMember]
        public string sUsersFilter { get; set; }

        [DataMember]
        public DateTime dtDoNotShowAfter { get; set; }

        [DataMember]
        public ConditionMessage oConditionMessage { get; set; }

        [DataMember]
        public InteractiveMessageOptions oMessageOptions { get; set; }
        #endregion

        /// <summary>
        /// Returns true only when the key exists and the named value converts to a non-zero
        /// integer; every other outcome returns false.
        /// </summary>
        public static bool GetRegistryValue(string sKeyName)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(NOTIFICATION_TO_USER))
                {
                    if (key != null)
                    {
                        var sTempValue = sKeyName;
                        // A missing value falls back to the default 0 and so gives false.
                        Object key_value = key.GetValue(sTempValue, 0);
                        // Any non-zero value counts as set: a stored 1 or 5 gives true. A string
                        // that cannot convert to an integer throws, and the catch turns that into
                        // false.
                        if (Convert.ToInt32(key_value) != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures in opening the key or converting the value end here, so callers see
                // false instead of an exception.
                return false;
            }
            return false;
        }
    }

    [DataContract]
    public class ZalriVioMessageBody
    {
        #region CTOR
        public ZalriVioMessageBody()
        {
        }
        #endregion

        #region Members

        [DataMember]
        public string sCaption { get; set; }

        [DataMember]
        public string sBody { get; set; }

        [DataMember]
        public ZalriVioMessageTextType eTextType { get; set; }

        [DataMember]
        public NotificationLevel eNotificationLevel { get; set; }

        [DataMember]
        public int iMessageWidth { get; set; }

        [DataMember]
        public int iMessageHeight { get; set; }
        #endregion
    }

    [DataContract]
    public class ConditionMessage
    {
        #region CTOR
        public ConditionMessage()
        {
        }
        #endregion

        #region Members

        [DataMember]
        public ZalriVioMessageBody oMessageBody { get; set; }

        [DataMember]
        public string sYesButtonText { get; set; }

        [DataMember]
        public string sNoButtonText { get; set; }
        #endregion
    }

    [DataContract]
    public class InteractiveMessageOptions
    {
        #region CTOR
        public InteractiveMessageOptions()
        {
        }
        #endregion

        #region Members

        [DataMember]
        public bool bUseShellExecute { get; set; }
        #endregion
    }

    [CollectionDataContract]
    public class TorraBexMessageCollection : System.Collections.ObjectModel.Collection<TorraBexMessage>
    {
        #region CTOR
        public TorraBexMessageCollection()
        {
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Returns null for an empty path or a missing file, an empty collection if reading or
        /// parsing fails, and otherwise the parsed messages.
        /// </summary>
        public static TorraBexMessageCollection Load(string filePath)
        {
            TorraBexMessageCollection welteTia = null;

            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return null;
                }
                
                // Set before parsing, so an exception from the reader or the serializer is
                // swallowed by the catch and the caller gets this empty collection, not null.
                welteTia = new TorraBexMessageCollection();

                // Uses XmlSerializer, not the data contract serializer, so the file must follow
                // XmlSerializer's layout for a collection of TorraBexMessage.
                XmlSerializer oSerializer = new XmlSerializer(typeof(TorraBexMessageCollection));
                StreamReader streamReader = SecureStream.GetStreamReader(filePath);
                // Prohibits DTDs and resolves no external resources, so a file that contains a DTD
                // makes Deserialize throw.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                
                using (XmlReader xmlReader = XmlReader.Create(streamReader, readerSettings))
                {
                    welteTia = (TorraBexMessageCollection)oSerializer.Deserialize(xmlReader);
                }
                streamReader.Close();
            }
            catch (Exception ex)
            {
            }

            return welteTia;
        }
        #endregion
    }
}
