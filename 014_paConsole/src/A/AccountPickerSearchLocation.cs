/*
 * A search location that differs from its ADSearchLocation base only by setting RegKeyName to the
 * account picker preferences key.
 */
using CalnoRix.ZalriVio.Client.Query;

namespace A
{
    class AccountPickerSearchLocation : ADSearchLocation
    {
        public AccountPickerSearchLocation()
        {
            this.RegKeyName = @"Preferences\AccountPicker";
        }
    }
}
