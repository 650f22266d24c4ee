namespace CalnoRix.ZalriVio.Client
{
	using System;
	using CalnoRix.ZalriVio.Client.Records;

	/// <summary>
	/// Contains the event arguments that are passed to the Version mismatch event.
	/// </summary>
	public class VersionMismatchEventArgs : EventArgs
	{
		private paMachineRecord _oMachineRecord;
		public paMachineRecord oMachineRecord
		{
            get { return _oMachineRecord; }
            set { _oMachineRecord = value; }
		}
	}
}
