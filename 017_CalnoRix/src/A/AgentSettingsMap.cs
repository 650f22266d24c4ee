using System;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio;

namespace A
{
	/// <summary>
	/// A static class that map from agent settings model to agent settings configuration item
	/// </summary>
	internal static class AgentSettingsMap
	{
		/// <summary>
		///Convert agent settings configuration item to agent settings model
		/// </summary>
		/// <param name="settings">Agent settings configuration item</param>
		/// <returns>AgentSettingsModel</returns>
		public static AgentSettingsModel ToModel(
			this cuAgentSettings settings)
		{
			// Conversion between the stored agent settings item and the agent settings model, in
			// both directions.
			var defaultPort = settings.DefaultPort;
			var checkPing = settings.CheckPing;
		    var checkPreRequisites = settings.CheckPreRequisites;
            var isTemporaryMode = settings.IsTemporaryMode;
			var isAutoDeploy = settings.IsAutoDeploy;
			var forceEncryption = settings.ForceEncryption;
			var notInstallRPMs = settings.NotInstallRPMs;
			var chatIcon = settings.ChatIcon?.ToModel();
			var isUseChatIcon = settings.IsUseChatIcon;
			var isAllowUnsupportedLinux = settings.IsAllowUnsupportedLinux;
            var extractLocal = settings.ExtractLocal;
			var authKey = settings.AuthenticationKey?.ToModel();
			var enableAgentManager = settings.EnableAgentManager;
			bool autoDeployFromMonitor = settings.IsAutoDeployFromMonitor; 
			bool? enableOutboundCommunication = settings.EnableOutboundCommunication;
			long enableOutboundLastChangeSqn = settings.EnableOutboundLastChangeSqn;

			// Argument order must match the model constructor. The null is passed in the slot
			// after RegistrationKey.
			return new AgentSettingsModel(
				defaultPort,
				checkPing,
				checkPreRequisites,
				isTemporaryMode,
				isAutoDeploy,
				forceEncryption,
				notInstallRPMs,
				chatIcon,
				isUseChatIcon,
				isAllowUnsupportedLinux,
                extractLocal,
				authKey,
				settings.RegistrationKey,
				null,
				autoDeployFromMonitor,
				enableAgentManager,
				enableOutboundCommunication,
				enableOutboundLastChangeSqn);
		}

		/// <summary>
		/// Convert ChatIconDescriptor to ChatIconDescriptorModel
		/// ChatIconDescriptor contain IconName with IconType and IconData
		/// </summary>
		/// <param name="descriptor">ChatIconDescriptor</param>
		/// <returns>ChatIconDescriptorModel</returns>
		private static ChatIconDescriptorModel ToModel(this CalnoRix.Configuration.Lib.Icons.ChatIconDescriptor descriptor)
		{
			return new ChatIconDescriptorModel(descriptor.IconName, descriptor.IconType, descriptor.IconData);
		}

		/// <summary>
		/// Convert AuthenticationKey to AuthenticationKeyModel
		/// </summary>
		/// <param name="authKeyItem">AuthenticationKey</param>
		/// <returns>AuthenticationKeyModel</returns>
		private static AuthenticationKeyModel ToModel(this AuthenticationKey authKeyItem)
		{
			return new AuthenticationKeyModel(authKeyItem.Id, authKeyItem.KeyType, authKeyItem.KeyPair);
		}

		/// <summary>
		/// Map to configuration
		/// </summary>
		/// <param name="collection">Agent settings collection item</param>
		/// <param name="model">Agent settings model</param>
		public static void MapToConfiguration(this cuAgentSettings collection, AgentSettingsModel model)
		{
			// Copies model values onto the existing configuration item in place.
			collection.DefaultPort = model.DefaultPort;
			collection.CheckPing = model.CheckPing;
            collection.CheckPreRequisites = model.CheckPreRequisites;
            collection.IsTemporaryMode = model.IsTemporaryMode;
			collection.IsAutoDeploy = model.IsAutoDeploy;
			collection.ForceEncryption = model.ForceEncryption;
			collection.NotInstallRPMs = model.NotInstallRPMs;
			// When the model's chat icon is null, the item's ChatIcon becomes null. Otherwise the
			// existing icon object is reused and overwritten.
			collection.ChatIcon = ModelMapper.MapToItem(
				collection.ChatIcon,
					model.ChatIcon,
					MapChatIcon);

			collection.IsUseChatIcon = model.IsUseChatIcon;
			collection.IsAllowUnsupportedLinux = model.IsAllowUnsupportedLinux;
			// IsUseChatIcon is assigned twice, and both assignments store the same value.
			collection.IsUseChatIcon = model.IsUseChatIcon;
            collection.ExtractLocal = model.ExtractLocal;
            // This follows the same null rule as ChatIcon: a null model key clears the stored key.
            collection.AuthenticationKey = ModelMapper.MapToItem(
				collection.AuthenticationKey,
					model.AuthenticationKey,
					MapAuthenticationKey);
			collection.EnableAgentManager = model.EnableAgentManager;
			collection.EnableOutboundCommunication = model.EnableOutboundCommunication;
			collection.EnableOutboundLastChangeSqn = model.EnableOutboundLastChangeSqn;
			collection.RegistrationKey = model.RegistrationKey;

		}

		/// <summary>
		/// Map chat icon model to chat icon configuration item
		/// </summary>
		/// <param name="ch">Chat icon configuration item</param>
		/// <param name="m">Chat icon model</param>
		private static void MapChatIcon(CalnoRix.Configuration.Lib.Icons.ChatIconDescriptor ch, ChatIconDescriptorModel m)
		{
			ch.IconName = m.IconName;
			ch.IconType = m.IconType;
			ch.IconData = m.IconData;
		}

		/// <summary>
		/// Map authentication key model to authentication key configuration item
		/// </summary>
		/// <param name="ak">Authentication key configuration item</param>
		/// <param name="m">Authentication key model</param>
		public static void MapAuthenticationKey(AuthenticationKey ak, AuthenticationKeyModel m)
		{
			ak.Id = m.Id;
			ak.KeyType = m.KeyType;
			ak.KeyPair = m.KeyPair;
		}
	}
}
