/*
 * Declares how shared credential items are audited. After the default audit properties are
 * cleared, each item is tracked by its Key, and ten listed properties are compared under readable
 * labels. Unlike the other two configs, no custom appender is attached, so the audited values come
 * from this property list alone.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.Auditing.Models.AuditDetails.Definitions;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Store;
using System;

namespace FolderTreeSync
{
    internal class SharedCredentialsAuditConfig
    {
        public AuditDetailsBuilderConfig<SharedCredentialsItemModel> BuildAuditDetailsConfig()
        {
            return new AuditDetailsBuilderConfig<SharedCredentialsItemModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Shared Credentials")
                .WithObjectGuidProperty(x => x.Key)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(x => x.IsShared, "Is Shared")
                .WithCustomAuditProperty(x => x.IsSSH, "Is SSH")
                .WithCustomAuditProperty(x => x.IsCloud, "Is Cloud")
                .WithCustomAuditProperty(x => x.IsAssociatedWithDeletedSite, "Is Associated With Deleted Site")
                .WithCustomAuditProperty(x => x.FriendlyName, "Friendly Name")
                .WithCustomAuditProperty(x => x.Domain, "Domain")
                .WithCustomAuditProperty(x => x.UserName, "User Name")
                .WithCustomAuditProperty(x => x.CopiedFrom, "Copied From")
                .WithCustomAuditProperty(x => x.IsPasswordChanged, "The Password Was Changed")
                .WithCustomAuditProperty(x => x.CloudCredentialType, "Cloud Credentials Type");
        }
    }
}
