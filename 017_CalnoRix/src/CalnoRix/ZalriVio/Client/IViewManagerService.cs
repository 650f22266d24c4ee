/*
 * WCF service contract with a single operation, GetViews, which returns a collection of view model
 * info objects.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Client
{
    [ServiceContract()]
    public interface IViewManagerService
    {
        [OperationContract()]
        Collection<ModelView.ViewModelInfo> GetViews();
    }
}
