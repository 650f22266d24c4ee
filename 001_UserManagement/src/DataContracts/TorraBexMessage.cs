/*
 * Defines the contracts for messages shown to users: a message with dismissal and display rules,
 * text filters and a cutoff date, plus its body, an optional yes/no condition prompt and
 * interaction options. TorraBexMessageCollection stores a set of messages as an XML file. Its Load
 * method traces errors and returns instead of throwing, while Save rethrows them. A static helper
 * reads a per-user flag from an HKCU registry subkey whose path is built from the product name.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using UserManagement.Helpers;
using UserManagement.Configuration;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using CalnoRix.General;
using libCalnoRixCommon.CalnoRix.Configuration;
using System.Security.Principal;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// The environment, organization and user filters are plain strings, and their format is not
    /// interpreted anywhere in this class.
    /// </summary>
    [DataContract]
    public class TorraBexMessage
    {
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

        /// <summary>
        /// Must stay declared above NOTIFICATION_TO_USER. Static initializers run in text order,
        /// and if they were swapped, string.Format would see null and the path would lose its
        /// product name segment.
        /// </summary>
        public static readonly string PRODUCTNAME = "ZalriVio.Beta";
        public static readonly string NOTIFICATION_TO_USER = string.Format(@"SOFTWARE\CalnoRix\{0}\Console\WelteTia", PRODUCTNAME);

        /// <summary>
        /// Opens the subkey read-only and reports whether the named value is nonzero. A missing
        /// subkey or value gives false, because GetValue falls back to 0. A stored "5" gives true,
        /// while a stored "abc" makes Convert.ToInt32 throw, which is traced and also gives false.
        /// </summary>
        public static bool GetRegistryValue(string sKeyName)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey regkeyHKCU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(NOTIFICATION_TO_USER))
                {
                    if (regkeyHKCU != null)
                    {
                        string sValue = sKeyName;
                        int iValue = Convert.ToInt32(regkeyHKCU.GetValue(sValue, 0));
                        if (iValue != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during GetRegistryValue. " + sxDebug.GetRecursiveException(ex));
            }
            return false;
        }


    }

    /// <summary>
    /// The content to display: caption, body text with its text type, notification level, and
    /// requested width and height.
    /// </summary>
    [DataContract]
    public class ZalriVioMessageBody
    {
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
    }

    /// <summary>
    /// A yes/no prompt: its own body plus the labels for the two buttons.
    /// </summary>
    [DataContract]
    public class ConditionMessage
    {
        [DataMember]
        public ZalriVioMessageBody oMessageBody { get; set; }
        [DataMember]
        public string sYesButtonText { get; set; }
        [DataMember]
        public string sNoButtonText { get; set; }
    }
    [DataContract]
    public class InteractiveMessageOptions
    {
        [DataMember]
        public bool bUseShellExecute { get; set; }

        /// <summary>
        /// Static helper outside the data contract. It returns the user's UserRID as is, and a null
        /// user throws NullReferenceException.
        /// </summary>
        public static string GetUserRID(cuUser user)
        {
            return user.UserRID;
        }
    }



    [CollectionDataContractAttribute]
    public class TorraBexMessageCollection : System.Collections.ObjectModel.Collection<TorraBexMessage>
    {
        public TorraBexMessageCollection()
        {
        }
        /// <summary>
        /// Returns null when the path is empty or the file does not exist, otherwise the
        /// deserialized collection.
        /// </summary>
        public static TorraBexMessageCollection Load(string filePath)
        {
            TorraBexMessageCollection oTorraBexMessageCollection = null;
            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return null;
                }
                // If the reader or deserializer below throws, this empty collection is what the
                // method returns, so an unreadable file looks like a file with no messages rather
                // than null.
                oTorraBexMessageCollection = new TorraBexMessageCollection();
                // XmlSerializer ignores the DataContract attributes and uses the public read/write
                // properties, so the file layout follows the property names.
                XmlSerializer xs = new XmlSerializer(typeof(TorraBexMessageCollection));
                StreamReader sr = new StreamReader(filePath);
                oTorraBexMessageCollection = (TorraBexMessageCollection)xs.Deserialize(sr);
                sr.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during load TorraBexMessage Collection." + sxDebug.GetRecursiveException(ex)); 
            }
            return oTorraBexMessageCollection;
        }

        /// <summary>
        /// Overwrites any existing file (append is false). Failures are traced and then rethrown
        /// wrapped, so callers must handle exceptions here, unlike with Load.
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(this.GetType());
                StreamWriter sw = new StreamWriter(sPath, false);
                xs.Serialize(sw, this);
                sw.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during save TorraBexMessage Collection.\n" + ex.Message);
                throw new Exception("Error during save TorraBexMessage Collection.\n", ex);
            }
        }
    }

}
