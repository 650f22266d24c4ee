using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The event arguments for the events that are generated when an object is added
    /// </summary>
    /// <typeparam name="TModel">The type of the added object</typeparam>
    public class ObjectAddedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectAddedEventArgs{TModel}"/> class.
        /// </summary>
        /// <param name="obj">The added object</param>
        public ObjectAddedEventArgs(TModel obj)
        {
            // A missing object is rejected at construction, so handlers can always read Object
            // without a null check. The throw happens before the event is raised, and the argument
            // name is reported as obj.
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }

        /// <summary>
        /// Gets the added object
        /// </summary>
        public TModel Object { get; }
    }

    /// <summary>
    /// The event arguments for the events that are generated when an object is removed
    /// </summary>
    /// <typeparam name="TModel">The type of the removed object</typeparam>
    public class ObjectRemovedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectRemovedEventArgs{TModel}"/> class.
        /// </summary>
        /// <param name="obj">The removed object</param>
        public ObjectRemovedEventArgs(TModel obj)
        {
            // Same rule as for added objects. A null removed object throws here, which keeps
            // Object non-null for every handler.
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
        }

        /// <summary>
        /// Gets the removed object
        /// </summary>
        public TModel Object { get; }
    }

    /// <summary>
    /// The event arguments for the events that are generated when an object is updated
    /// </summary>
    /// <typeparam name="TModel">The type of the updated object</typeparam>
    public class ObjectUpdatedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectUpdatedEventArgs{TModel}"/> class.
        /// </summary>
        /// <param name="oldObject">The object before the update</param>
        /// <param name="newObject">The object after the update</param>
        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            // Neither argument is checked here, unlike the added and removed event arguments, so
            // handlers can receive null in either property. The two values are stored as given,
            // and nothing in this class compares them, so the same reference or two equal objects
            // are kept unchanged.
            OldObject = oldObject;
            NewObject = newObject;
        }

        /// <summary>
        /// Gets the object before the update
        /// </summary>
        public TModel OldObject { get; }

        /// <summary>
        /// Gets the object after the update
        /// </summary>
        public TModel NewObject { get; }
    }
}
