/*
 * Flags over ushort: 3 means both Connected and Managed, and 0 means neither.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    [Flags]
	public enum HypervisorFolderState : ushort
	{
		DisconnectedUnmanaged = 0,
		Connected = 1,
		Managed = 2
	}
}
