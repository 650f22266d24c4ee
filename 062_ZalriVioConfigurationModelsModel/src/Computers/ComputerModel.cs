/*
 * Holds one computer's configuration as an immutable object that sits in the folder tree through
 * FolderItemModel. The constructor passes its first eight arguments to the base class and stores
 * the other eighteen in readonly fields. Those fields are exposed only through get-only
 * properties, so an instance never changes after construction. ItemType reports Computer for every
 * instance, and GetKey returns the inherited Name as the item's key.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.Computers
{
    /// <summary>
    /// Data transfer object for Computer Configuration.
    /// </summary>
    public class ComputerModel : FolderItemModel
    {
        /// <summary>
        /// Every field is readonly and assigned once in the constructor; no argument is checked, so
        /// nulls and out-of-range numbers are stored exactly as passed.
        /// </summary>
        private readonly string _fqdn;
        private readonly bool _installMode;
        private readonly int _port;
        private readonly string _netBios;
        private readonly string _domainDnsName;
        private readonly MachineDeploymentStatus _deploymentStatus;
        private readonly FrameworkVersion _frameworkVersion;
        private readonly short _frameworkVersionSP;
        private readonly int _frameworkReleaseNumber;
        private readonly string _userName;
        private readonly string _keyChainItemKey;
        private readonly ComputerType _computerType;
        private readonly string _extensionGuid;
        private readonly int _id;
        private readonly DateTime? _lastOutboundConnectionDate;
        private readonly long? _outboundReadySqn;
        private readonly DateTime? _missedInEucSinceDateTimeUtc;
        private readonly string _addedViaSyncByExtensionId;

        /// <summary>
        /// Positional callers must watch the parameter order: outboundReadySqn comes before
        /// lastOutboundConnectionDate, the reverse of the field order. Swapping those two would not
        /// compile because their types differ, but nothing would catch swapped strings such as
        /// netBios and domainDnsName.
        /// </summary>
        public ComputerModel(
            string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight,
            string fqdn,
            bool installMode,
            int port,
            string netBios,
            string domainDnsName,
            MachineDeploymentStatus deploymentStatus,
            FrameworkVersion frameworkVersion,
            short frameworkVersionSP,
            int frameworkReleaseNumber,
            string userName,
            string keyChainItemKey,
            ComputerType computerType,
            string extensionGuid,
            int id,
            long? outboundReadySqn, DateTime? lastOutboundConnectionDate, DateTime? missedInEucSinceDateTimeUtc, string addedViaSyncByExtensionId) :
            base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight)
        {
            _fqdn = fqdn;
            _installMode = installMode;
            _port = port;
            _netBios = netBios;
            _domainDnsName = domainDnsName;
            _deploymentStatus = deploymentStatus;
            _frameworkVersion = frameworkVersion;
            _frameworkVersionSP = frameworkVersionSP;
            _frameworkReleaseNumber = frameworkReleaseNumber;
            _userName = userName;
            _keyChainItemKey = keyChainItemKey;
            _computerType = computerType;
            _extensionGuid = extensionGuid;
            _id = id;
            _outboundReadySqn = outboundReadySqn;
            _lastOutboundConnectionDate = lastOutboundConnectionDate;
            _missedInEucSinceDateTimeUtc = missedInEucSinceDateTimeUtc;
            _addedViaSyncByExtensionId = addedViaSyncByExtensionId;
        }

        /// <summary>
        /// A fixed number per type, returned by a static getter rather than stored per instance, so
        /// every ComputerModel reports 13 whatever its data.
        /// </summary>
        public static int ConfigurationVersion
        {
            get{ return 13;}
        }
        public string Fqdn => _fqdn;

        public bool InstallMode => _installMode;

        public int Port => _port;

        public string NetBios => _netBios;

        public string DomainDnsName => _domainDnsName;

        public MachineDeploymentStatus DeploymentStatus => _deploymentStatus;

        public FrameworkVersion FrameworkVersion => _frameworkVersion;

        public short FrameworkVersionSP => _frameworkVersionSP;

        public int FrameworkReleaseNumber => _frameworkReleaseNumber;

        public string UserName => _userName;

        public string KeyChainItemKey => _keyChainItemKey;

        public ComputerType ComputerType => _computerType;

        public string ExtensionGuid => _extensionGuid;

        public int Id => _id;

        /// <summary>
        /// Nullable: stays null when the caller passes null, and no default is substituted.
        /// </summary>
        public long? OutboundReadySqn
        {
            get { return _outboundReadySqn; }
        }

        public DateTime? LastOutboundConnectionDate
        {
            get { return _lastOutboundConnectionDate; }
        }

        public DateTime? MissedInEucSinceDateTimeUtc => _missedInEucSinceDateTimeUtc;
        public string AddedViaSyncByExtensionId => _addedViaSyncByExtensionId;

        /// <summary>
        /// Constant for every instance and independent of the constructor arguments.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.Computer;

        /// <summary>
        /// The key is the inherited Name, so two computers with the same Name yield the same key,
        /// and a null Name yields a null key.
        /// </summary>
        public override string GetKey()
        {
            return Name;
        }
    }
}
