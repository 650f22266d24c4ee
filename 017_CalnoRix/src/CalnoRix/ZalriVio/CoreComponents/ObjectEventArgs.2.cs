/*
 * Event argument types that carry a keyed model for add, remove and update notifications.
 */
using System;

using ZalriVio.ConfigurationModels.Abstractions;

using JetBrains.Annotations;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectAddedEventArgs([NotNull] TModel obj)
        {
            // The NotNull attribute only informs analyzers, so this runtime check is what stops a
            // null model from reaching handlers.
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            Object = obj;
        }

        public TModel Object { get; }
    }

    public class ObjectRemovedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        public ObjectRemovedEventArgs([NotNull] TModel obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            Object = obj;
        }

        /// <summary>
        /// Assigned only in the constructor after the null check, so handlers always see a non-null
        /// instance.
        /// </summary>
        public TModel Object { get; }
    }

    public class ObjectUpdatedEventArgs<TModel> : EventArgs where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        /// <summary>
        /// Neither argument is checked, so either property can be null when read.
        /// </summary>
        public ObjectUpdatedEventArgs([CanBeNull] TModel oldObject, [CanBeNull] TModel newObject)
        {
            OldObject = oldObject;
            NewObject = newObject;
        }

        public TModel OldObject { get; }

        public TModel NewObject { get; }
    }
}
