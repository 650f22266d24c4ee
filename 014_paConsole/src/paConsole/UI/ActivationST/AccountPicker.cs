/*
 * Subclasses ADSearchLocation only to set RegKeyName to its own preferences path.
 */
using CalnoRix.ZalriVio.Client.Query;

namespace paConsole.UI.ActivationST
{
    internal class AccountPicker : ADSearchLocation
    {
        public AccountPicker()
        { 
            RegKeyName = "Preferences\\AccountPicker";
        }
    }
}
