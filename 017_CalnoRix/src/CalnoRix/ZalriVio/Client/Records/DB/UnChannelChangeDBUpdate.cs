/*
 * Announces removal of the channel with the given Guid, addressed to the RecordsDB.P table like
 * channel additions.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
	internal class UnChannelChangeDBUpdate : DBUpdate
	{
		private Guid _id;

		public UnChannelChangeDBUpdate(Guid id)
			: base()
		{
			ID = id;
		}

		public override string TableName => RecordsDB.P;

		public Guid ID
		{
			get
			{
				return _id;
			}
			private set
			{
				_id = value;
			}
		}

		public override DBUpdateType UpdateType => DBUpdateType.ChannelRemoval;
	}
}
