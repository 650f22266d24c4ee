using System;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;

namespace CalnoRix.ZalriVio.CoreComponents.CommonConfig
{
    /// <summary>
    /// Event arguments for common rules updated events.
    /// </summary>
    public class CommonRulesUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// This is a public mutable field. After construction it can still be reassigned, including
        /// to null.
        /// </summary>
        public Changeset<DrilldownConfigurationRuleModel> Changeset;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonRulesUpdatedEventArgs"/> class.
        /// </summary>
        /// <param name="changeset">The changeset of configuration changes.</param>
        public CommonRulesUpdatedEventArgs(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            // A null changeset is rejected up front so handlers can read Changeset without a null
            // check, as long as the field is not reassigned later.
            Changeset = changeset ?? throw new ArgumentNullException(nameof(changeset));
        }
    }
}
