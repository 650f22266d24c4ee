/*
 * Describes one stored credential entry: account names, monitor and site links, flags for cloud,
 * SSH, sharing and redundancy, and a timestamp. Newtonsoft.Json builds it through the annotated
 * constructor. Apart from IsPasswordChanged, every property can be set only inside the class.
 * Changes go through With, which clones the object and edits the copy, so the original stays as it
 * was; WithMonitorId is the one such change offered.
 */
namespace ZalriVio.ConfigurationModels.Models.SharedCredentials
{
    using ZalriVio.Common.Enums;
    using ZalriVio.ConfigurationModels.Abstractions;
    using Newtonsoft.Json;
    using System;

    public class SharedCredentialsItemModel : ICoreKeyedModel, IEquatable<SharedCredentialsItemModel>
    {
        private readonly string key;
        /// <summary>
        /// These fields are not readonly so that With can edit a fresh clone through the private
        /// setters.
        /// </summary>
        private string userName;
        private string domain;
        private string monitorId;
        private long timeStamp;
        private string friendlyName;
        private bool isCloud;
        private CloudCredentialType cloudCredentialType;
        private bool isShared;
        private bool isSSH;
        private readonly string siteId;
        private readonly bool isAssociatedWithDeletedSite;
        private readonly string copiedFrom;
        private readonly bool isRedundante;
        /// <summary>
        /// It is not a constructor parameter, so it starts false, and it is the only value a caller
        /// can change in place.
        /// </summary>
        private bool isPasswordChanged;

        /// <summary>
        /// Newtonsoft.Json calls this constructor when deserializing and matches parameters to JSON
        /// property names. The parameter order differs from the field order: isSSH comes before
        /// siteId, and isShared comes after isAssociatedWithDeletedSite.
        /// </summary>
        [JsonConstructor]
        public SharedCredentialsItemModel(
            string key,
            string userName,
            string domain,
            string monitorId,
            long timeStamp,
            string friendlyName,
            bool isCloud,
            CloudCredentialType cloudCredentialType,
            bool isSSH,
            string siteId,
            bool isAssociatedWithDeletedSite,
            bool isShared,
            string copiedFrom,
            bool isRedundante)
        {
            this.key = key;
            this.UserName = userName;
            this.Domain = domain;
            this.MonitorId = monitorId;
            this.TimeStamp = timeStamp;
            this.FriendlyName = friendlyName;
            this.IsCloud = isCloud;
            this.CloudCredentialType = cloudCredentialType;
            this.IsSSH = isSSH;
            this.siteId = siteId;
            this.isAssociatedWithDeletedSite = isAssociatedWithDeletedSite;
            this.IsShared = isShared;
            this.copiedFrom = copiedFrom;
            this.isRedundante = isRedundante;
        }

        public static int ConfigurationVersion => 0;

        public string Key => this.key;

        public string UserName { get => this.userName; private set => this.userName = value; }

        public string Domain { get => this.domain; private set => this.domain = value; }

        public string MonitorId { get => this.monitorId; private set => this.monitorId = value; }

        public long TimeStamp { get => this.timeStamp; private set => this.timeStamp = value; }

        public string FriendlyName { get => this.friendlyName; private set => this.friendlyName = value; }

        public bool IsCloud { get => this.isCloud; private set => this.isCloud = value; }

        public CloudCredentialType CloudCredentialType { get => this.cloudCredentialType; private set => this.cloudCredentialType = value; }

        public bool IsShared { get => this.isShared; private set => this.isShared = value; }
        
        public bool IsSSH { get => this.isSSH; private set => this.isSSH = value; }

        public string SiteId => this.siteId;

        public bool IsAssociatedWithDeletedSite => isAssociatedWithDeletedSite;

        public string CopiedFrom => this.copiedFrom;

        public bool IsRedundante => isRedundante;

        public bool IsPasswordChanged { get => isPasswordChanged; set => isPasswordChanged = value; }

        public string GetKey() => Key;

        /// <summary>
        /// Returns a copy with only MonitorId replaced. For example, WithMonitorId("m2") on an
        /// entry holding "m1" leaves the original at "m1".
        /// </summary>
        public SharedCredentialsItemModel WithMonitorId(string monitorId) => With(model => model.MonitorId = monitorId);

        public override bool Equals(object obj)
        {
            return obj is SharedCredentialsItemModel other && this.Equals(other);
        }

        public bool Equals(SharedCredentialsItemModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Thirteen values are compared, strings by ordinal equality. IsShared and
            // IsPasswordChanged are not part of the comparison.
            return 
                   this.Key == other.Key 
                && this.UserName == other.UserName
                && this.Domain == other.Domain
                && this.MonitorId == other.MonitorId
                && this.TimeStamp == other.TimeStamp
                && this.FriendlyName == other.FriendlyName
                && this.IsCloud == other.IsCloud
                && this.CloudCredentialType == other.CloudCredentialType
                && this.IsSSH == other.IsSSH
                && this.SiteId == other.SiteId
                && this.IsAssociatedWithDeletedSite == other.IsAssociatedWithDeletedSite
                && this.CopiedFrom == other.CopiedFrom
                && this.IsRedundante == other.IsRedundante;
        }

        /// <summary>
        /// The action runs on the clone, never on this instance, so it can use the private setters
        /// without altering the original.
        /// </summary>
        private SharedCredentialsItemModel With(Action<SharedCredentialsItemModel> updateAction)
        {
            var updatedModel = this.Clone();
            updateAction(updatedModel);

            return updatedModel;
        }

        /// <summary>
        /// Arguments follow the constructor's own order, so swapping two adjacent bools here would
        /// still compile but mix up IsSSH or IsShared. IsPasswordChanged is not passed, so the copy
        /// has it false.
        /// </summary>
        private SharedCredentialsItemModel Clone() => new SharedCredentialsItemModel(
            this.Key,
            this.UserName,
            this.Domain,
            this.MonitorId,
            this.TimeStamp,
            this.FriendlyName,
            this.IsCloud,
            this.CloudCredentialType,
            this.IsSSH,
            this.SiteId,
            this.IsAssociatedWithDeletedSite,
            this.IsShared,
            this.CopiedFrom,
            this.IsRedundante);
    }
}
