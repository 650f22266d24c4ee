/*
 * Event data pairing an incident trigger with the configuration element update it belongs to.
 */
using System;
using ZalriVio.PowerShell.Common.Invoker;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.StressSettings
{
	public class AddOrUpdateTriggerEventArgs : EventArgs
	{
		public IncidentTrigger IncidentTrigger { get; set; }
		public ConfigurationElementUpdateEventArgs Update { get; set; }
	}
}
