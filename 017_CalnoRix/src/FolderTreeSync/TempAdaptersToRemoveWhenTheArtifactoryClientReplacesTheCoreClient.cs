/*
 * Maps agent and proxy settings between configuration objects and their model types in both
 * directions. The ToModel and ToProxySettingsModel methods build new models through positional
 * constructors. CopyFromModel goes the other way and writes a model's values onto an existing
 * cuAgentSettings. For the nested chat icon and authentication key, it hands off to UpdateOrCreate
 * with a field-copy delegate. That delegate fills the existing nested object, creates one when it
 * is absent, or returns null when the model has none.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.AuthenticationKeyManager;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration.Lib.Icons;

namespace FolderTreeSync
{
    internal static class ModelExtensions
    {
        /// <summary>
        /// This should have been built into an adapter class - like ToModel().
        /// Yet this code base will go away once the transition to the artifactory client is complete.
        /// Thus this adapter became a static generic method.
        /// </summary>
        public static TTarget UpdateOrCreate<TTarget, TSource>(TTarget target, TSource source, Action<TTarget, TSource> setter)
            where TTarget: class, new()
        {
            // A null source yields null instead of a target. For example, a model with no ChatIcon
            // sets target.ChatIcon to null rather than leaving the old icon in place.
            if (source == null) return default(TTarget);
            // An existing target instance is reused and filled in place. A new one is created only
            // when the target is null.
            target = target ?? new TTarget();
            setter(target, source);
            return target;
        }

        /// <summary>
        /// Arguments are positional, so their order must match the ProxySettingsModel constructor.
        /// The proxy type and authentication scheme are cast straight to the enum types, with no
        /// range check here.
        /// </summary>
        public static ProxySettingsModel ToProxySettingsModel(this ProxySettingsConfigElement element)
        {
            return new ProxySettingsModel(
                element.Key,
                element.ResourceId,
                (ProxyType)element.ProxyType,
                element.ProxyAddress,
                element.ProxyPort,
                element.RequiresAuthentication,
                (AuthenticationScheme)element.AuthenticationScheme,
                element.CredentialsKey,
                element.UserName,
                element.Domain);
        }
    }

    internal static class AgentSettingsMapping
    {
        /// <summary>
        /// Returns a new AgentSettingsModel built from the settings' current values. Nested chat
        /// icon and authentication key become null when absent on the source, and the Chromium data
        /// collection configuration is always passed as null. After the named registrationKey and
        /// chromium arguments, the remaining values are still positional, so they must stay in
        /// constructor order.
        /// </summary>
        public static AgentSettingsModel ToModel(
            this cuAgentSettings settings)
        {
            int DefaultPort = settings.DefaultPort;
            bool CheckPing = settings.CheckPing;
            bool CheckPreRequisites = settings.CheckPreRequisites;
            bool IsTemporaryMode = settings.IsTemporaryMode;
            bool IsAutoDeploy = settings.IsAutoDeploy;
            bool ForceEncryption = settings.ForceEncryption;
            bool NotInstallRPMs = settings.NotInstallRPMs;
            ChatIconDescriptorModel ChatIcon = settings.ChatIcon?.ToModel();
            bool IsUseChatIcon = settings.IsUseChatIcon;
            bool IsAllowUnsupportedLinux = settings.IsAllowUnsupportedLinux;
            bool ExtractLocal = settings.ExtractLocal;
            AuthenticationKeyModel AuthenticationKey = settings.AuthenticationKey?.ToModel();
            bool? EnableAgentManager = settings.EnableAgentManager;
            bool IsAutoDeployFromMonitor = settings.IsAutoDeployFromMonitor;
            bool? EnableOutboundCommunication = settings.EnableOutboundCommunication;
            long EnableOutboundLastChangeSqn = settings.EnableOutboundLastChangeSqn;
            return new AgentSettingsModel(
                DefaultPort,
                CheckPing,
                CheckPreRequisites,
                IsTemporaryMode,
                IsAutoDeploy,
                ForceEncryption,
                NotInstallRPMs,
                ChatIcon,
                IsUseChatIcon,
                IsAllowUnsupportedLinux,
                ExtractLocal,
                AuthenticationKey,
                registrationKey: settings.RegistrationKey,
                chromiumDataCollectionAgentConfiguration: (ChromiumDataCollectionAgentConfigurationModel)null,
                IsAutoDeployFromMonitor,
                EnableAgentManager,
                EnableOutboundCommunication,
                EnableOutboundLastChangeSqn
            );
        }
        /// <summary>
        /// Reached only through the null-conditional call in ToModel, so icon is not null here.
        /// </summary>
        private static ChatIconDescriptorModel ToModel(this ChatIconDescriptor icon)
        {
            return new ChatIconDescriptorModel(icon.IconName, icon.IconType, icon.IconData);
        }

        /// <summary>
        /// Likewise called only when the settings carry an authentication key.
        /// </summary>
        private static AuthenticationKeyModel ToModel(this AuthenticationKey key)
        {
            return new AuthenticationKeyModel(key.Id, key.KeyType, key.KeyPair);
        }

        /// <summary>
        /// Overwrites the target's fields with the model's values. Nested objects go through
        /// UpdateOrCreate, and the CopyFromModel method group passed there resolves to the overload
        /// matching each nested type pair.
        /// </summary>
        public static void CopyFromModel(this cuAgentSettings target, AgentSettingsModel model)
        {
            target.DefaultPort = model.DefaultPort;
            target.CheckPing = model.CheckPing;
            target.CheckPreRequisites = model.CheckPreRequisites;
            target.IsTemporaryMode = model.IsTemporaryMode;
            target.IsAutoDeploy = model.IsAutoDeploy;
            target.ForceEncryption = model.ForceEncryption;
            target.NotInstallRPMs = model.NotInstallRPMs;
            target.ChatIcon = ModelExtensions.UpdateOrCreate<ChatIconDescriptor, ChatIconDescriptorModel>(target.ChatIcon, model.ChatIcon, CopyFromModel);
            target.IsUseChatIcon = model.IsUseChatIcon;
            target.IsAllowUnsupportedLinux = model.IsAllowUnsupportedLinux;
            target.IsUseChatIcon = model.IsUseChatIcon;
            target.ExtractLocal = model.ExtractLocal;
            target.AuthenticationKey = ModelExtensions.UpdateOrCreate<AuthenticationKey, AuthenticationKeyModel>(target.AuthenticationKey, model.AuthenticationKey, CopyFromModel);
            target.EnableAgentManager = model.EnableAgentManager;
            target.EnableOutboundCommunication = model.EnableOutboundCommunication;
            target.EnableOutboundLastChangeSqn = model.EnableOutboundLastChangeSqn;
            target.RegistrationKey = model.RegistrationKey;
        }

        /// <summary>
        /// Field copier that UpdateOrCreate runs after it has made sure target is not null.
        /// </summary>
        private static void CopyFromModel(ChatIconDescriptor target, ChatIconDescriptorModel model)
        {
            target.IconName = model.IconName;
            target.IconType = model.IconType;
            target.IconData = model.IconData;
        }

        /// <summary>
        /// Copies the key's id, type and key pair onto an authentication key that UpdateOrCreate
        /// has reused or just created.
        /// </summary>
        public static void CopyFromModel(AuthenticationKey target, AuthenticationKeyModel model)
        {
            target.Id = model.Id;
            target.KeyType = model.KeyType;
            target.KeyPair = model.KeyPair;
        }
    }
}
