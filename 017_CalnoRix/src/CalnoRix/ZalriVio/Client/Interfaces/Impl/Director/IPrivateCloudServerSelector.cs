/*
 * Steps to the next server index and exposes a settable attempt count and a multiple-entry flag.
 */
namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public interface IPrivateCloudServerSelector
    {
        void SetNextServerIndex();
        int ConnectionAttemptsAvailable { get; set; }
        bool IsMultipleServerEntries { get; set; }
    }
}
