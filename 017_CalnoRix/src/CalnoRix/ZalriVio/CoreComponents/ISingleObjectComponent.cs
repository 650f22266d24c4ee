/*
 * Declares a component that holds one keyed, equatable model. Object gives its current value,
 * SubmitChanges sends a replacement asynchronously, and ObjectUpdated reports changes.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ISingleObjectComponent<TModel> where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        TModel Object { get; }

        event EventHandler<ObjectUpdatedEventArgs<TModel>> ObjectUpdated;

        Task SubmitChanges(TModel obj, AsyncCallback callback = null, bool syncMode = false);
    }
}
