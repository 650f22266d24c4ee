/*
 * Two hooks that receive a view model and its change request at queue time and at commit time.
 */
namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    public interface IModelLogger
    {

        void RequestQueue(ViewModel model, RecordChangeRequest e);
        void RequestCommit(ViewModel model, RecordChangeRequest e);
    }
}
