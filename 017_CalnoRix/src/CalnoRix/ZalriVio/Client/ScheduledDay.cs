/*
 * Represents one weekday entry in a schedule, keyed by its DayOfWeek value for collection handling
 * and auditing.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using System;

namespace CalnoRix.ZalriVio.Client
{
	public class ScheduledDay : IKeyedItem
	{
        public ScheduledDay()
		{
		}

        [CalnoRix.ZalriVio.Incidents.IncludeIntoTriggersExport]
        [ConfigAttribute
        (
             NotNull = true
            ,IsCollectionKey = true
            ,AuditValTranslator = typeof(EnumValTranslator<DayOfWeek>)
            ,AuditOnUpdate = true
        )]
        public DayOfWeek Day { get; set; }

        #region IKeyedItem Members

        /// <summary>
        /// The key is the enum name, so DayOfWeek.Monday gives "Monday".
        /// </summary>
        public string GetKey()
        {
            return Day.ToString();
        }

        #endregion
    }
}
