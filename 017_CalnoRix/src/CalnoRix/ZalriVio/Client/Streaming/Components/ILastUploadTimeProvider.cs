/*
 * Reads the last upload time and updates it from a packet description.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public interface ILastUploadTimeProvider
    {
        DateTime GetLastUploadTime();

        void UpdateLatestUploadTime(PacketDescription packetDesc);
    }
}
