using System;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A session state change trigger's settings: the state a session leaves, the state it enters
    /// and how long it must stay there. The states are stored as ints.
    /// </summary>
    public class SessionStateChangedSettings
    {
        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<e_SessionState>), AuditName = "From State")]
        public int FromSate { get; set; }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<e_SessionState>), AuditName = "To State")]
        public int ToState { get; set; }

        [IncludeIntoTriggersExport]
        public e_SessionState FromSateEnum
        {
            get { return (e_SessionState)FromSate; }
            set { FromSate = (int)value; }
        }

        [IncludeIntoTriggersExport]
        public e_SessionState ToStateEnum
        {
            get { return (e_SessionState)ToState; }
            set { ToState = (int)value; }
        }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Minimum duration")]
        public TimeSpan TriggerMDT { get; set; }
    }
}
