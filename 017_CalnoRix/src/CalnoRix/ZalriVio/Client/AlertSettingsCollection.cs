/*
 * Holds AlertSettingsItem entries in a keyed configuration collection, and the Empty property
 * returns a newly built, empty instance on every read.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Control mail notification settingsfield -  field collection
    /// </summary>
    public class AlertSettingsCollection : KeyedConfigurationCollection<AlertSettingsItem>
    {
        public AlertSettingsCollection()
        {
        }

        public static AlertSettingsCollection Empty
        {
            get
            {
                // A new object on each get means callers that add items to the result never change
                // what other callers receive.
                return new AlertSettingsCollection();
            }
        }
    }
}
