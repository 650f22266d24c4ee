/*
 * ADSearchLocation variant that changes only RegKeyName, pointing it at the
 * Preferences\AccountPicker path.
 */
using CalnoRix.ZalriVio.Client.Query;

namespace paClient.Core.Identities
{
    public class AccountADSearchLocation : ADSearchLocation
    {
        public AccountADSearchLocation()
        {
            RegKeyName = @"Preferences\AccountPicker";
        }
    }
}
