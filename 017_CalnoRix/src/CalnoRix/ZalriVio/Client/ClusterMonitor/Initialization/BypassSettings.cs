/*
 * Holds the bypass settings for the cluster monitor and saves them as XML in a Bypass.xml file
 * under the persistent folder. The settings cover configuration service endpoints, user,
 * organization, owner, license class, compression flag, active coordinator address, environment id
 * and the RAM data services flag. XmlSerializer writes and reads every public read/write property,
 * so each property here is part of the file format. Load falls back to the built-in Default when
 * the file is missing or cannot be read. TryLoad instead reports failure with false and a null
 * result, and Save(dir) writes the same file name into another directory, which TryLoad(path) can
 * read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using libSecureStream;
using CalnoRix.Collections;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.InformationCenter;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterAgent.OutOfProc;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class BypassSettings
    {
        private string mConfigurationServerURL;
        private List<ServiceProviderDescriptor> mConfigurationServices;
        private UserAccount _userAccount;
        private OrgConfigInfo _orgConfig;
        private OrganizationInfo _organization;
        private UserMonitorInfo _owner;
        //Settings
        private string mLicenseClass;
        private string mActiveCoordinatorAddress;
        /// <summary>
        /// Compression starts on, so an instance from the constructor, or from XML that lacks this
        /// element, keeps true unless it is set otherwise.
        /// </summary>
        private bool mCompression = true;
        string mEnvironmentGuid;
        bool mIsRamDataServices = false;


        /// <summary>
        /// XmlSerializer needs this public parameterless constructor when Load and TryLoad
        /// deserialize. It sets nothing, so every field stays at its initializer or default until
        /// the XML or the caller fills it in.
        /// </summary>
        public BypassSettings()
        {
        }

        public string ConfigurationServerURL
        {
            set
            {
                mConfigurationServerURL = value;
            }
            get
            {
                return mConfigurationServerURL;
            }
        }
        public List<ServiceProviderDescriptor> ConfigurationServices
        {
            set
            {
                mConfigurationServices = value;
            }
            get
            {
                return mConfigurationServices;
            }
        }
        public UserAccount UserAccount
        {
            set
            {
                _userAccount = value;
            }
            get
            {
                return _userAccount;
            }
        }
        public OrgConfigInfo OrgConfig
        {
            set
            {
                _orgConfig = value;
            }
            get
            {
                return _orgConfig;
            }
        }
        public OrganizationInfo Organization
        {
            set
            {
                _organization = value;
            }
            get
            {
                return _organization;
            }
        }
        public UserMonitorInfo Owner
        {
            set
            {
                _owner = value;
            }
            get
            {
                return _owner;
            }
        }
        public string LicenseClass
        {
            set
            {
                mLicenseClass = value;
            }
            get
            {
                return mLicenseClass;

            }
        }

        public bool SupportCompression
        {
            set
            {
                mCompression = value;
            }
            get
            {
                return mCompression;
            }
        }

        public string ActiveCoordinatorAddress
        {
            get
            {
                return mActiveCoordinatorAddress;
            }
            set
            {
                mActiveCoordinatorAddress = value;
            }
        }

        /// <summary>
        /// Builds a new instance on each read, so every access gives fresh random environment, user
        /// and owner ids; a caller that needs stable ids must keep the returned object. It lists
        /// two configuration services: a Direct one with priority 0 and a WS one with priority 1.
        /// </summary>
        public static BypassSettings Default
        {
            get
            {
                BypassSettings result = new BypassSettings();
                result.ConfigurationServices = new List<ServiceProviderDescriptor>();
                result.ConfigurationServices.Add(new ServiceProviderDescriptor()
                {
                    ServiceType = ConfigurationServiceType.Direct,
                    Address = "localhost:50500",
                    Priority = 0
                });
                result.ConfigurationServices.Add(new ServiceProviderDescriptor()
                {
                    ServiceType = ConfigurationServiceType.WS,
                    Address = "http://localhost/Configuration/ConfigurationPrivateCloudService.asmx",
                    Priority = 1
                });
                result.EnvironmentGuid = Guid.NewGuid().ToString();
                result.UserAccount = new UserAccount
                {
                    UserName = "Bypass",
                    UserId = Guid.NewGuid(),
                    Email = "bypass@mail.example"

                };
                result.LicenseClass = "A";
                result.OrgConfig = new OrgConfigInfo();
                // EnvironmentId is parsed from EnvironmentGuid, so the organization and the
                // settings name the same environment. The string came from Guid.ToString just
                // above, so this parse cannot fail.
                result.Organization = new OrganizationInfo
                {
                    EnvironmentId = new Guid(result.EnvironmentGuid),
                    OrganizationId = new Guid("69b21892-6868-4be0-9609-446210112ae5"),
                    OrganizationName = "Sample ORg"
                };
                result.Owner = new UserMonitorInfo { UserId = Guid.NewGuid(), UserName = "Foo" };
                result.SupportCompression = true;
                result.ActiveCoordinatorAddress =
                    "localhost:15000";
                return result;
            }
        }

        /// <summary>
        /// Any exception from the existence check, the open or the deserialize is swallowed and
        /// Default is returned, so a caller cannot tell a loaded file from the fallback; use
        /// TryLoad when that difference matters.
        /// </summary>
        public static BypassSettings Load()
        {
            string path = CalnoRix.ZalriVio.Utils.PersistentFolder + "\\Bypass.xml";

            try
            {
                if (File.Exists(path))
                {
                    XmlSerializer s = new XmlSerializer(typeof(BypassSettings));
                    using (FileStream fs = SecureStream.GetFileStream(CalnoRix.ZalriVio.Utils.PersistentFolder + "\\Bypass.xml", FileMode.Open))
                    {
                        BypassSettings settings = (BypassSettings)s.Deserialize(fs);
                        return settings;
                    }
                }
            }
            catch (Exception) { }

            return BypassSettings.Default;
        }

        /// <summary>
        /// Returns true only when the file exists and deserializes. A missing file returns false
        /// without output, and an exception is printed to the console and also returns false.
        /// settings is cleared first and assigned only after Deserialize succeeds, so it is null on
        /// every false return.
        /// </summary>
        public static bool TryLoad(string path, out BypassSettings settings)
        {
            settings = null;

            try
            {
                if (File.Exists(path))
                {
                    XmlSerializer s = new XmlSerializer(typeof(BypassSettings));
                    using (FileStream fs = SecureStream.GetFileStream(path, FileMode.Open))
                    {
                        settings = (BypassSettings)s.Deserialize(fs);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            return false;
        }

        /// <summary>
        /// Reads the same persistent-folder Bypass.xml path that Load and Save() use.
        /// </summary>
        public static bool TryLoad(out BypassSettings settings)
        {
            return TryLoad(CalnoRix.ZalriVio.Utils.PersistentFolder + "\\Bypass.xml", out settings);
        }

        /// <summary>
        /// Writes this instance to the persistent-folder Bypass.xml; unlike the loaders, exceptions
        /// from opening or serializing reach the caller.
        /// </summary>
        public void Save()
        {
            XmlSerializer s = new XmlSerializer(typeof(BypassSettings));
            using (FileStream fs = SecureStream.GetFileStream(CalnoRix.ZalriVio.Utils.PersistentFolder + "\\Bypass.xml", FileMode.OpenOrCreate))
            {
                s.Serialize(fs, this);
                fs.Flush();
                fs.Close();
            }
        }

        /// <summary>
        /// Writes Bypass.xml into dir, joined with a backslash, and FileMode.Create replaces any
        /// existing file there. The finally block disposes the stream even when Serialize throws.
        /// </summary>
        public void Save(string dir)
        {
            XmlSerializer s = new XmlSerializer(typeof(BypassSettings));
            FileStream fs = SecureStream.GetFileStream(dir + "\\Bypass.xml", FileMode.Create);
            try
            {
                s.Serialize(fs, this);
                fs.Flush();
                fs.Close();
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose(); ;
                }
            }
        }

        public string EnvironmentGuid
        {
            get
            {
                return mEnvironmentGuid;
            }
            set
            {
                mEnvironmentGuid = value;
            }
        }

        public bool IsRamDataServices
        {
            get
            {
                return mIsRamDataServices;
            }
            set
            {
                mIsRamDataServices = value;
            }
        }

        /// <summary>
        /// Each call replaces ActionAPICertificates with a new empty dictionary before adding, so
        /// afterwards it holds at most the one given id; a null or empty id leaves it empty.
        /// OrgConfig must already be set, as Default does, or the assignment throws
        /// NullReferenceException.
        /// </summary>
        public void AddActionsPubkey(string id, string pubkey)
        {
            OrgConfig.ActionAPICertificates = new SynchronizedDictionary<string, string>();
            if (!string.IsNullOrEmpty(id))
            {
                OrgConfig.ActionAPICertificates[id] = pubkey;
            }
        }
    }
}
