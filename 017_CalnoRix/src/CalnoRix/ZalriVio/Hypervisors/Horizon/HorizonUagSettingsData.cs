using System;

namespace CalnoRix.ZalriVio.Hypervisors.Horizon
{
    /// <summary>
    /// The access gateways of a Horizon connection as they are sent to the agent, with the
    /// gateway account and (once completed from the keychain) its password.
    /// </summary>
    [Serializable]
    public class HorizonUagSettingsData
    {
        public string KeyChainPreferenceId { get; set; }

        public string KeyChainId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string CredentialsFriendlyName { get; set; }

        public bool CredentialsAreShared { get; set; }

        public HorizonGatewaySettingsData[] Gateways { get; set; }
    }
}
