/*
 * Holds the computer-down trigger settings: a flags-style reason stored as an int behind an enum
 * view, and a minimum duration that defaults to thirty seconds.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using System;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
	public class ComputerDownSettings
	{
        public ComputerDownSettings()
        {
            Reason = 56;
            TriggerMDT = TimeSpan.FromSeconds(30);
        }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<eComputerDownFlags>))]
        public int Reason { get; set; }

        [IncludeIntoTriggersExport]
        public eComputerDownFlags ReasonEnum
        {
            get { return (eComputerDownFlags)Reason; }
            set { Reason = (int)value; }
        }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Minimum duration")]
        public TimeSpan TriggerMDT { get; set; }

        /// <summary>
        /// Copies Reason and TriggerMDT from other, writing only the values that differ; ReasonEnum
        /// follows automatically because it reads Reason, and a null argument throws when it is
        /// dereferenced.
        /// </summary>
        public void Synchronize(ComputerDownSettings other)
        {
            if (this.Reason != other.Reason)
            {
                this.Reason = other.Reason;
            }

            if (this.TriggerMDT != other.TriggerMDT)
            {
                this.TriggerMDT = other.TriggerMDT;
            }
        }
    }
}
