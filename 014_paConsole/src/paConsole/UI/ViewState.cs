/*
 * Holds a view's selected entity tab and preset name, and gives each instance a fresh identifier
 * when it is built.
 */
using System;

namespace paConsole.UI
{
    public class ViewState
    {
        private CalnoRix.ZalriVio.eEntityType? tab;
        private string preset;
        private Guid stateGuid;

        /// <summary>
        /// Each construction draws a new Guid, so two states with equal tab and preset still differ
        /// by StateGuid.
        /// </summary>
        public ViewState(CalnoRix.ZalriVio.eEntityType? tab, string preset)
        {
            this.Tab = tab;
            this.Preset = preset;
            this.StateGuid = Guid.NewGuid();
        }

        public CalnoRix.ZalriVio.eEntityType? Tab
        {
            get { return tab; }
            set { tab = value; }
        }

        /// <summary>
        /// Maps Tab to a table name, then to its display name; reading this while Tab is null
        /// throws, because Nullable.Value requires a value.
        /// </summary>
        public string TabName
        {
            get { return CalnoRix.ZalriVio.Schema.ZalriVioSchema.TableNameToTableDisplayName(CalnoRix.ZalriVio.Schema.ZalriVioSchema.EntityTypeToTableName(this.Tab.Value)); }
        }
        public string Preset
        {
            get { return preset; }
            set { preset = value; }
        }
        public Guid StateGuid
        {
            get { return stateGuid; }
            set { stateGuid = value; }
        }
    }
}
