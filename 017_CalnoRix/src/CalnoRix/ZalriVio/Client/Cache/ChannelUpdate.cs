/*
 * Builds a Channel-kind update keyed by the channel's identifier, holding the given time and type
 * byte.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class ChannelUpdate : UpdateBase
	{
		public byte UpdateType;

		public ChannelUpdate(Guid channel, DateTime time, byte type) {
			_time = time;
			UpdateKind = UpdateKind.Channel;
			RecordId = new ChannelIdentifier(channel);
			UpdateType = type;
		}
	}
}
