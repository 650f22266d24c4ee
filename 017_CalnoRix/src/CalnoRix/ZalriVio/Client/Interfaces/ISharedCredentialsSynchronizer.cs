/*
 * Startable cloud services consumer with a settable int loop interval.
 */
namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ISharedCredentialsSynchronizer : ICloudServicesConsumer
    {
        void Start();
        int SyncLoopInterval { get; set; }
    }
}
