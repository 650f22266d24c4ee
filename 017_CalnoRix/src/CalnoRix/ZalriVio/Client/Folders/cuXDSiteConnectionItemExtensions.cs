/*
 * Builds a HorizonUagSettingsData object from a connection item's UAG settings and turns the
 * values of its gateway collection into an array.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Hypervisors.Horizon;

namespace CalnoRix.ZalriVio.Client.Folders
{
    public static class cuXDSiteConnectionItemExtensions
    {
        public static HorizonUagSettingsData GetHorizonUagSettingsData(this cuXDSiteConnectionItem connectionItem)
        {
            // An item without UAG settings gives null rather than an empty object, so callers must
            // check for null.
            if (connectionItem.HorizonUagSettings == null)
            {
                return null;
            }

            // Gateways stays null when the item has no gateway collection; otherwise each gateway
            // is copied into a new object, so changes to the result leave the item unchanged.
            return new HorizonUagSettingsData
            {
                KeyChainPreferenceId = CredentialsHelper.GetUagKeyChainPreferenceId(connectionItem),
                KeyChainId = connectionItem.HorizonUagSettings.KeyChainId,
                Username = connectionItem.HorizonUagSettings.Username,
                Gateways = connectionItem.HorizonUagSettings.Gateways?.Values.Select(c => new HorizonGatewaySettingsData
                {
                    Id = c.Id,
                    Name = c.Name,
                    Address = c.Address,
                    Port = c.Port,
                    Enabled = c.Enabled
                }).ToArray(),
            };
        }
    }
}
