using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// A configuration module and the version of it that the client holds.
    /// </summary>
    [DataContract]
    public record ModuleVersion
    {
        public ModuleVersion()
        {
        }

        public ModuleVersion(string moduleName, long clientVersion)
        {
            ModuleName = moduleName;
            ClientVersion = clientVersion;
        }

        [DataMember(Order = 1)]
        public string ModuleName { get; set; }

        [DataMember(Order = 2)]
        public long ClientVersion { get; set; }
    }
}
