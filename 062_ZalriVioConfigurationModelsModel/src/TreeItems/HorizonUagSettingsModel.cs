/*
 * Immutable holder for a user name, a key chain id and a list of HorizonGatewayModel entries.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class HorizonUagSettingsModel
    {
        public HorizonUagSettingsModel(string userName, string keyChainId, IReadOnlyCollection<HorizonGatewayModel> gateways)
        {
            Username = userName;
            KeyChainId = keyChainId;
            // A null gateways argument becomes an empty array, so Gateways is never null and can
            // be enumerated directly.
            Gateways = gateways ?? (IReadOnlyCollection<HorizonGatewayModel>)Array.Empty<HorizonGatewayModel>();
        }

        public string Username { get; }
        public string KeyChainId { get; }
        public IReadOnlyCollection<HorizonGatewayModel> Gateways { get; }
    }
}
