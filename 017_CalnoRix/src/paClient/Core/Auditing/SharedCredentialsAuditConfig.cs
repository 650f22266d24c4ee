/*
 * Builds the audit configuration for a single shared credentials item, identified through
 * WithObjectGuidProperty by the model's Key. Unlike the settings configs beside it, it registers
 * no custom appender. It passes addInDiff: true for all ten custom properties: the sharing, SSH
 * and cloud flags, deleted-site association, friendly name, domain, user name, copy source,
 * password change and cloud credential type.
 */
using System;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.Auditing
{
    internal class SharedCredentialsAuditConfig
    {
        public AuditDetailsBuilderConfig<SharedCredentialsItemModel> GetAuditConfig()
        {
            // No password value is registered here. For the password, only the IsPasswordChanged
            // flag is among the audited properties.
            return new AuditDetailsBuilderConfig<SharedCredentialsItemModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Shared Credentials")
                .WithObjectGuidProperty(model => model.Key)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(model => model.IsShared,
                    "Is Shared", addInDiff: true)
                .WithCustomAuditProperty(model => model.IsSSH,
                    "Is SSH", addInDiff: true)
                .WithCustomAuditProperty(model => model.IsCloud,
                    "Is Cloud", addInDiff: true)
                .WithCustomAuditProperty(model => model.IsAssociatedWithDeletedSite,
                    "Is Associated With Deleted Site", addInDiff: true)
                .WithCustomAuditProperty(model => model.FriendlyName,
                    "Friendly Name", addInDiff: true)
                .WithCustomAuditProperty(model => model.Domain,
                    "Domain", addInDiff: true)
                .WithCustomAuditProperty(model => model.UserName,
                    "User Name", addInDiff: true)
                .WithCustomAuditProperty(model => model.CopiedFrom,
                    "Copied From", addInDiff: true)
                .WithCustomAuditProperty(model => model.IsPasswordChanged,
                    "The Password Was Changed", addInDiff: true)
                .WithCustomAuditProperty(model => model.CloudCredentialType,
                    "Cloud Credentials Type", addInDiff: true)
                ;
        }
    }
}
