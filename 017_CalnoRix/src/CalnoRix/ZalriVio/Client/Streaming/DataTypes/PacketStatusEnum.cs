/*
 * Packet states, in which Created is 0 and the rest number upward in declaration order.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum PacketStatusEnum
    {
        Created=0,
        Closed,
        Uploading,
        Uploaded,
        Error,
        Deleted,
        Expired,
        Future,
        NoFiles
    }
}
