/*
 * Specializes ADSearchLocation only by setting RegKeyName to the account picker preferences path.
 */
namespace paConsole.UI.Wizards
{
    class AccountADSearchLocation : ADSearchLocation
    {
        public AccountADSearchLocation()
        {
            RegKeyName = @"Preferences\AccountPicker";
        }
    }
}
