/*
 * Turns an audited schedule ID into a display name by asking the injected schedule component, and
 * passes the public configuration to the base translator.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.ScheduleElements
{
    public class ScheduleTransletor : AuditValTranslatorWithConfig, IScheduleTranslator
    {
        IIncidentScheduleConfigsComponent m_Manager;

        public ScheduleTransletor(IIncidentScheduleConfigsComponent manager, IPublicConfiguration publicConfiguration)
            : base(publicConfiguration)
            
        {
            m_Manager= manager;
        }

        #region IAuditValTRanlator Members

        public override object GetVal(object val)
        {
            // A null value is passed on as a null ID rather than converted to an empty string.
            return m_Manager.GetScheduleDisplayName(val?.ToString());
        }
        #endregion
    }
}
