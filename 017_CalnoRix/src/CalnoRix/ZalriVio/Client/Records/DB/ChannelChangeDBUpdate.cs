/*
 * Announces a channel addition as a database update; it targets the same table, RecordsDB.P, as
 * UnChannelChangeDBUpdate, which announces removals.
 */
namespace CalnoRix.ZalriVio.Client.Records.DB
{
	internal class ChannelChangeDBUpdate : DBUpdate
	{
		private ChannelInfo _channel;

		public ChannelChangeDBUpdate(ChannelInfo channel)
			: base()
		{
			Channel = channel;
		}

		public override string TableName => RecordsDB.P;

		public ChannelInfo Channel
		{
			get
			{
				return _channel;
			}
			private set
			{
				_channel = value;
			}
		}

		public override DBUpdateType UpdateType => DBUpdateType.ChannelAddition;
	}
}
