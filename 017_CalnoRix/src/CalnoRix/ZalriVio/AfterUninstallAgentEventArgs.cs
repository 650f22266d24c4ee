/*
 * Event payload that carries one machine record, given at construction and replaceable later
 * through its setter.
 */
using CalnoRix.ZalriVio.Client.Records;

using System;

namespace CalnoRix.ZalriVio
{
	public class AfterUninstallAgentEventArgs : EventArgs
	{
		public AfterUninstallAgentEventArgs(paMachineRecord machine)
		{
			MachineRecord = machine;
		}

		public paMachineRecord MachineRecord
		{
			get => m_MachineRecord;
			set => m_MachineRecord = value;
		}

		paMachineRecord m_MachineRecord;
	}
}
