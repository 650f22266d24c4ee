/*
 * Builds, loads and saves the monitor's profile as a set of JSON files under a profile directory.
 * LoadProfile reads each part from a profile subfolder. A missing part falls back to the directory
 * root, then to a built-in coordinator or worker template, picked by comparing the profile name
 * with the coordinator template name. It then fills zero or empty values with free ports, new ids
 * and defaults, and attaches bypass settings whose members further files may replace.
 * CreateProfile builds a profile from the templates alone, and Save writes the parts back to disk.
 */
using Newtonsoft.Json;
using CalnoRix.Configuration.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.AccessControl;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class MonitorProfile
    {
       
        public  EndPointProfile Endpoint { get; set; }
        public  ClusterProfile Cluster { get; set; }
        public MetaData MonitorMetadata { get; set; }
        public BypassSettings Bypass { get; set; }

        public Nodes Nodes { get; set; }

        /// <summary>
        /// Set only inside LoadProfile, from the endpoint file of the profile named by
        /// Cluster.CoordinatorProfile or from the coordinator template; Save does not write it.
        /// </summary>
        public EndPointProfile CoordinatorEndpoint { get; private set; }
        public ClusterSites Sites { get; set; }
        /// <summary>
        /// When null or empty, LoadProfile takes the directory from the CU_PROFILE_DIR environment
        /// variable, or else from the folder of the executing assembly.
        /// </summary>
        public static string ProfilesDir = null;
  
        /// <summary>
        /// Writes endpoint, cluster and nodes into the profile's own subfolder and every other part
        /// into the root of dir. Bypass must be set before this is called, since its members are
        /// read directly.
        /// </summary>
        public void Save(string dir, string profile)
        {
           var security = new DirectorySecurity();
            
            // The root, the profile subfolder and appdata are created first because the writes
            // below go into them.
            if ( ! Directory.Exists(dir))
            {
                libSecureStream.SecureStream.CreateDirectory(dir);
            }

            if ( ! Directory.Exists(dir +"\\" + profile))
            {
                var d = libSecureStream.SecureStream.CreateDirectory(dir +"\\" + profile);
            }

            var adir= libSecureStream.SecureStream.CreateDirectory(dir + "\\appdata");
            // Passing the profile name keeps these three parts per profile; the calls that pass an
            // empty profile put their files in the shared root, where Load falls back to them for
            // any profile.
            Save(dir, profile, "endpoint", this.Endpoint);
            Save(dir, profile, "cluster", this.Cluster);
            Save(dir, profile, "nodes", this.Nodes);
            Save(dir, "", "sites", this.Sites);
            Save(dir, "", "services", Bypass.ConfigurationServices);
            Bypass.Save(dir + "\\appdata");
            Save(dir, "", "org_config", Bypass.OrgConfig);
            Save(dir, "", "organization", Bypass.Organization);
            Save(dir, "", "metadata", MonitorMetadata);
            Save(dir, "", "user", Bypass.UserAccount);

        }

        /// <summary>
        /// Builds a new profile in memory without reading any file. A name equal to "coordinator"
        /// (ignoring case) takes the coordinator template, and any other name takes the worker
        /// template.
        /// </summary>
        public static MonitorProfile CreateProfile(string profile)
        {
            var log= log4net.LogManager.GetLogger("ClusterMonitor");

            MonitorProfile nprofile = new MonitorProfile();

            MonitorProfile cord_profile = CoordinaorProfile(), work_profile = WorkerProfile();
            var profile_type = String.Compare(cord_profile.Cluster.Template, profile, true)==0?cord_profile: work_profile;


            profile_type.Endpoint.ServerName = @"%COMPUTERNAME%."+Environment.ExpandEnvironmentVariables("%USERDNSDOMAIN%");
            nprofile.Endpoint = profile_type.Endpoint;
            nprofile.Cluster = profile_type.Cluster;
            nprofile.MonitorMetadata = profile_type.MonitorMetadata;
            // Two nodes here, while LoadProfile defaults a missing nodes file to one.
            nprofile.Nodes = new Nodes() { NumberOfNodes = 2 };
            // NodeId is cleared, so once this profile is saved and loaded again LoadProfile
            // generates a new id for it.
            nprofile.Cluster.NodeId = null;
            nprofile.Sites = new ClusterSites() { Sites = new Dictionary<string, string>() { { "DefaultSite", "1827B8ED-1333-4798-AEC2-054F05EB1A98" } } };
          var settings=  BypassSettings.Default;

          nprofile.Bypass = settings;

          return nprofile;

        }

        /// <summary>
        /// Every part is first loaded from dir\profile and, if that file is missing, from the dir
        /// root. Missing endpoint, cluster and metadata parts then come from the chosen template.
        /// The order below matters: Bypass is assigned before the expression-based Load calls
        /// because they write into it, and OrganizationId is settled before it is copied into the
        /// settings.
        /// </summary>
        public static MonitorProfile LoadProfile(string profile)
        {
            var log = log4net.LogManager.GetLogger("ClusterMonitor");


            string dir = String.IsNullOrEmpty(ProfilesDir) ? (Environment.GetEnvironmentVariable("CU_PROFILE_DIR")?? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) : ProfilesDir;
            log.Debug("ProfileDir:" + dir);
            var nprofile = new MonitorProfile();
            nprofile.Endpoint = MonitorProfile.Load<EndPointProfile>(dir, "endpoint", profile);
            nprofile.Cluster = MonitorProfile.Load<ClusterProfile>(dir, "cluster", profile);
            nprofile.MonitorMetadata = MonitorProfile.Load<MetaData>(dir, "metadata", profile);
            nprofile.Sites = MonitorProfile.Load<ClusterSites>(dir, "sites", profile);
            nprofile.Nodes = MonitorProfile.Load<Nodes>(dir, "nodes", profile);

            //if coordinator or worker
            //find coordinator endpoint
            MonitorProfile cord_profile = CoordinaorProfile(), work_profile = WorkerProfile();
            var profile_type = String.Compare(cord_profile.Cluster.Template, profile, true) == 0 ? cord_profile : work_profile;

            if (nprofile.Endpoint == null)
                nprofile.Endpoint = profile_type.Endpoint;

            if (nprofile.Cluster == null)
                nprofile.Cluster = profile_type.Cluster;

            if (nprofile.MonitorMetadata == null)
                nprofile.MonitorMetadata = profile_type.MonitorMetadata;

            // A fresh instance always has no coordinator endpoint, so this branch runs on every
            // load.
            if (nprofile.CoordinatorEndpoint==null)
            {
                if ( ! String.IsNullOrEmpty(nprofile.Cluster.CoordinatorProfile))
                nprofile.CoordinatorEndpoint=MonitorProfile.Load<EndPointProfile>(dir, "endpoint", nprofile.Cluster.CoordinatorProfile,false);

                if (nprofile.CoordinatorEndpoint==null)
                    nprofile.CoordinatorEndpoint = cord_profile.Endpoint;
            }

            // The AppData text is expanded again before use, so a value such as %LOCALAPPDATA%\x
            // resolves to the real folder.
            if (!String.IsNullOrEmpty(nprofile.MonitorMetadata.AppData))
            {
                log.Debug("SetPersistantFolderTo:" + nprofile.MonitorMetadata.AppData);
                CalnoRix.ZalriVio.Utils.SetPersistentFolder(Environment.ExpandEnvironmentVariables(nprofile.MonitorMetadata.AppData));
            }

            if (nprofile.Sites == null)
                nprofile.Sites = new ClusterSites() { Sites = new Dictionary<string, string>() { { "DefaultSite", "1827B8ED-1333-4798-AEC2-054F05EB1A98" } } };

            // Makes sure the fixed default site id is among the values even when a sites file was
            // loaded without it.
            if (!nprofile.Sites.Sites.ContainsValue("1827B8ED-1333-4798-AEC2-054F05EB1A98"))
                nprofile.Sites.Sites.Add("DefaultSite", "1827B8ED-1333-4798-AEC2-054F05EB1A98");
            
            BypassSettings settings;
            // Falls back to the default settings when nothing could be loaded.
            if ( ! BypassSettings.TryLoad(out settings))
            {
               settings = BypassSettings.Default;
            }
            nprofile.Bypass = settings;
            nprofile.Load((obj) => obj.OrgConfig, dir, "org_config", profile);
            nprofile.Load((obj) => obj.Organization, dir, "organization", profile);
            nprofile.Load((obj) => obj.ConfigurationServices,dir, "services", profile);


            // A port of 0 means none was configured, so a currently free port is picked, as is
            // done for OldPort below.
            if (nprofile.Endpoint.Port == 0)
                nprofile.Endpoint.Port = MonitorProfile.FindFreePort();

            if (nprofile.MonitorMetadata.OldPort == 0)
                nprofile.MonitorMetadata.OldPort = MonitorProfile.FindFreePort();

            if (nprofile.Cluster.NodeId.IsNullOrEmpty())
                nprofile.Cluster.NodeId = Guid.NewGuid().ToString();

            if (String.IsNullOrEmpty(nprofile.Cluster.SiteName))
                nprofile.Cluster.SiteName = "DefaultSite";

            if (nprofile.Nodes == null)
                nprofile.Nodes = new Nodes() { NumberOfNodes = 1 };

            // When metadata has no organization id, the settings' id is used, and a new one is
            // generated if that is also empty; the next check copies the metadata id into settings
            // in the opposite case, so both end up equal.
            if (nprofile.MonitorMetadata.OrganizationId.IsNullOrEmpty())
            {
                if (settings.Organization.OrganizationId == Guid.Empty)
                    settings.Organization.OrganizationId = Guid.NewGuid();

                nprofile.MonitorMetadata.OrganizationId = settings.Organization.OrganizationId.ToString();
            }

            if (settings.Organization.OrganizationId == Guid.Empty)
                settings.Organization.OrganizationId = new Guid(nprofile.MonitorMetadata.OrganizationId);

            if (nprofile.Cluster.Capacity==0)
                nprofile.Cluster.Capacity = 5000;

            // The bypass user's name is tied to the node id, but its UserId is regenerated on
            // every load.
            settings.UserAccount.UserName = "ByPass_" + nprofile.Cluster.NodeId;
            settings.UserAccount.UserId = Guid.NewGuid();


            return nprofile;

        }


        

        /// <summary>
        /// Loads file as T and stores it in the Bypass property picked by the lambda, e.g. obj
        /// =&gt; obj.Organization sets Bypass.Organization. A missing file, or a lambda whose body
        /// is not a plain property access, leaves Bypass unchanged.
        /// </summary>
        void Load<T>(Expression<Func<BypassSettings, T>> task,  string dir, string file, string profile) where T:class
        {
            var item = Load<T>(dir, file, profile);
            if (item == null)
                return;
            if (task.Body is MemberExpression memberSelectorExpression)
            {
                if (memberSelectorExpression.Member is PropertyInfo property)
                {
                    property.SetValue(this.Bypass, item,null);
                }
            }

        }



        /// <summary>
        /// The three templates differ only in Cluster.Template; each gets a new NodeId, capacity
        /// 100, the site "DefaultSite" with an empty id, and names taken from the machine's
        /// environment.
        /// </summary>
        public static MonitorProfile WorkerProfile()
        {
            return new MonitorProfile()
            {
                
                Endpoint = new EndPointProfile()
                {                    
                    ServerName = Environment.ExpandEnvironmentVariables(@"%COMPUTERNAME%.%USERDNSDOMAIN%")
                },
                Cluster = new ClusterProfile()
                {
                    Template = "datanode",
                    NodeId = Guid.NewGuid().ToString(),
                    Capacity = 100,
                    SiteName = "DefaultSite"
                },
                MonitorMetadata = new MetaData()
                {
                    IsOnline = true,
                    Netbios = Environment.ExpandEnvironmentVariables("%COMPUTERNAME%"),
                    PrimaryDomainIdentity = Environment.ExpandEnvironmentVariables("%USERDNSDOMAIN%")
                },
                Nodes = new Nodes()
                {
                NumberOfNodes = 2
                },
                Sites = new ClusterSites()
                {
                    Sites=new Dictionary<string, string>() { { "DefaultSite", string.Empty } }
                }
                
            };
        }
        public static MonitorProfile CoordinaorProfile()
        {
            return new MonitorProfile()
            {

                Endpoint = new EndPointProfile()
                {
                    ServerName = Environment.ExpandEnvironmentVariables(@"%COMPUTERNAME%.%USERDNSDOMAIN%"),
                    Port=0
                },
                Cluster = new ClusterProfile()
                {
                    Template = "coordinator",
                    NodeId = Guid.NewGuid().ToString(),
                    Capacity = 100,
                    SiteName = "DefaultSite"
                },
                MonitorMetadata = new MetaData()
                {
                    IsOnline = true,
                    Netbios = Environment.ExpandEnvironmentVariables("%COMPUTERNAME%"),
                    PrimaryDomainIdentity = Environment.ExpandEnvironmentVariables("%USERDNSDOMAIN%")

                },
                Nodes = new Nodes()
                {
                    NumberOfNodes = 2
                },
                Sites = new ClusterSites()
                {
                    Sites = new Dictionary<string, string>() { { "DefaultSite", string.Empty } }
                }

            };
        }
        public static MonitorProfile BackupCoordinaorProfile()
        {
            return new MonitorProfile()
            {

                Endpoint = new EndPointProfile()
                {
                    ServerName = Environment.ExpandEnvironmentVariables(@"%COMPUTERNAME%.%USERDNSDOMAIN%"),
                    Port = 0
                },
                Cluster = new ClusterProfile()
                {
                    Template = "backupcoordinator",
                    NodeId = Guid.NewGuid().ToString(),
                    Capacity = 100,
                    SiteName = "DefaultSite"
                },
                MonitorMetadata = new MetaData()
                {
                    IsOnline = true,
                    Netbios = Environment.ExpandEnvironmentVariables("%COMPUTERNAME%"),
                    PrimaryDomainIdentity = Environment.ExpandEnvironmentVariables("%USERDNSDOMAIN%")

                },
                Nodes = new Nodes()
                {
                    NumberOfNodes = 2
                },
                Sites = new ClusterSites()
                {
                    Sites = new Dictionary<string, string>() { { "DefaultSite", string.Empty } }
                }

            };
        }

        /// <summary>
        /// Example: dir C:\p, file cluster, profile datanode reads C:\p\datanode\cluster.json. If
        /// that is missing and revert is true, it retries C:\p\cluster.json with profile null,
        /// which stops the recursion, and returns null if that is missing too.
        /// </summary>
        static T Load<T>(string dir, string file, string profile = null, bool revert = true) where T : class
        {
            string load_from_file = profile == null ? dir : dir + "\\" + profile;
            load_from_file = load_from_file + "\\" + file + ".json";
            if ( ! System.IO.File.Exists(load_from_file))
            {
                return revert && !String.IsNullOrEmpty(profile) ? MonitorProfile.Load<T>(dir, file, null, true) : default (T);
            }

            // Environment variables written in the file text, such as %COMPUTERNAME%, are expanded
            // in the whole JSON before it is deserialized.
            var data = Environment.ExpandEnvironmentVariables(libSecureStream.SecureStream.ReadAllText(load_from_file));
            return JsonConvert.DeserializeObject<T>(
                data);
        }

        public static void Save<T>(string dir, string profile, string file, T instance) where T : class
        {
            // A null profile puts the file directly in dir; otherwise it goes under dir\profile.
            var file_path = profile == null ? dir : (dir + "\\" + profile);
            file_path = file_path + "\\" + file + ".json";
            var f = JsonConvert.SerializeObject(instance);
            libSecureStream.SecureStream.WriteAllText(file_path , f);
        }

        /// <summary>
        /// Binding the loopback address to port 0 lets the operating system assign an unused port;
        /// the listener is stopped before returning, so the port is only known to be free at the
        /// time of the check.
        /// </summary>
        public static int FindFreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
    public class EndPointProfile
    {
        public string ServerName { get; set; }
        public int Port { get; set; }



        /// <summary>
        /// Formats as server:port, e.g. host.domain:5000.
        /// </summary>
        public override string ToString()
        {
            return $"{ServerName}:{Port}";
        }

        public string GetAddress()
        {
            return this.ToString();
        }
    }



    public class Nodes
    {
        public int NumberOfNodes { get; set; }
        public int TotalCapactityOfNodes { get; set; }
    }

    public class ClusterSites
    {
        /// <summary>
        /// Maps a site name to a site id string; the templates give "DefaultSite" an empty id, and
        /// LoadProfile adds the fixed default id when it is absent.
        /// </summary>
        public Dictionary<string,string> Sites { get; set; }
    }
    public class ClusterProfile
    {
        public string Template { get; set; }
        
        public string NodeId { get; set; }
        
        public int Capacity { get; set; }
        
        public string SiteName { get; set; }
        /// <summary>
        /// Names another profile folder whose endpoint.json gives LoadProfile the coordinator
        /// endpoint.
        /// </summary>
        public string CoordinatorProfile { get; set; }
       
    }

    public class MetaData
    {
      
        /// <summary>
        /// LoadProfile replaces 0 with a free port.
        /// </summary>
        public int OldPort { get; set; }
        public string Netbios { get; set; }
        public string MonitorOwnerId { get; set; }
        public bool InstallMark { get; set; }
        public bool IsOnline { get; set; }
        public string OfflinePassword { get; set; }
        public string OrganizationId { get; set; }
        public string PrimaryDomainIdentity { get; set; }
        /// <summary>
        /// Expanded and passed to Utils.SetPersistentFolder by LoadProfile when not empty.
        /// </summary>
        public string AppData { get; set; }
    }



}
