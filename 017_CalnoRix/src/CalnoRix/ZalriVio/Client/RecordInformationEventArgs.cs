/*
 * Event data pairing a paRecord with an eRecordInformarionType, both set by the constructor and
 * left writable afterwards.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;


namespace CalnoRix.ZalriVio.Client
{
	public class RecordInformationEventArgs:EventArgs
	{
		public RecordInformationEventArgs( paRecord oRecord, eRecordInformarionType eType )
		{
			this.oRecord = oRecord;
			this.eInformationType = eType;
		}
		
		public paRecord oRecord { get; set; }
		
		public eRecordInformarionType eInformationType { get; set; }
	}
}
