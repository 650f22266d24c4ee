using System;
using System.IO;
using System.Xml.Serialization;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;

namespace ZalriVio.WCFConnector.Engines
{
    /// <summary>
    /// The console's sign-in choices of this user: the last account and organization, whether to
    /// sign in automatically or from the offline file, and the remembered passwords (kept
    /// encrypted for the current user). Kept in a file of the user's application data.
    /// </summary>
    [XmlRoot("LogInConfiguration")]
    public class LogInConfiguration
    {
        private static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriVio", "LogInConfiguration.xml");

        public string sUserName { get; set; }
        public string sUserId { get; set; }
        public string sOrgId { get; set; }
        public string sOrgName { get; set; }
        public bool bLoginAutomalically { get; set; }
        public bool bAlwaysUseSpecificOrg { get; set; }
        public bool bAlwaysUseOfflineFile { get; set; }
        public string sOfflineFilePath { get; set; }

        /// <summary>The sign-in password, encrypted.</summary>
        public string sPassword { get; set; }

        /// <summary>The offline file's password, encrypted.</summary>
        public string sOfflinePassword { get; set; }

        public string GetPassword()
        {
            return Decrypt(sPassword);
        }

        public void SetPassword(string password)
        {
            sPassword = Encrypt(password);
        }

        public string GetOfflinePassword()
        {
            return Decrypt(sOfflinePassword);
        }

        public void SetOfflinePassword(string password)
        {
            sOfflinePassword = Encrypt(password);
        }

        /// <summary>The saved choices, or none made yet when there is no file or it can't be read.</summary>
        public static LogInConfiguration Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (var stream = File.OpenRead(FilePath))
                    {
                        return (LogInConfiguration)new XmlSerializer(typeof(LogInConfiguration)).Deserialize(stream);
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }
            return new LogInConfiguration();
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(LogInConfiguration)).Serialize(stream, this);
            }
        }

        private static string Encrypt(string password)
        {
            return string.IsNullOrEmpty(password) ? string.Empty : PasswordStore.GetPasswordEncrypted(password, EncryptionType.Private, null);
        }

        private static string Decrypt(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted))
            {
                return string.Empty;
            }
            string error = null;
            return PasswordStore.DecryptPassword(encrypted, EncryptionType.Private, null, ref error) ?? string.Empty;
        }
    }
}
