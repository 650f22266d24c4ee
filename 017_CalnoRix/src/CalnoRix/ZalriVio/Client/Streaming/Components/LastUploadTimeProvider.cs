/*
 * Tracks the timestamp of the most recently uploaded packet. GetLastUploadTime returns
 * DateTime.MinValue until a packet with status Uploaded arrives, and returns the stored time after
 * that.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class LastUploadTimeProvider : ILastUploadTimeProvider
    {
        private DateTime _lastUploadDate = DateTime.MinValue;

        public LastUploadTimeProvider()
        {
        }

        public DateTime GetLastUploadTime()
        {
            return _lastUploadDate;
        }

        public void UpdateLatestUploadTime(PacketDescription packetDesc)
        {
            // A packet replaces the stored time when it is newer, or when the stored time is later
            // than UtcNow, so a future-dated value can be replaced by an older packet.
            if (null != packetDesc &&
                packetDesc.Status == PacketStatusEnum.Uploaded &&
                (packetDesc.TimeStamp > _lastUploadDate || _lastUploadDate > DateTime.UtcNow))
            {
                _lastUploadDate = packetDesc.TimeStamp;
            }
        }
    }
}
