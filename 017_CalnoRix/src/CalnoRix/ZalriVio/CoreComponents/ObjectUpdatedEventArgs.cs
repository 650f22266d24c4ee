/*
 * Event data pairing the previous and current versions of an updated model. Unlike the added and
 * removed variants, the constructor accepts null for either object, so handlers cannot assume both
 * are set.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectUpdatedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        private readonly TModel _oldObject;
        private readonly TModel _newObject;

        public ObjectUpdatedEventArgs(TModel oldObject, TModel newObject)
        {
            _oldObject = oldObject;
            _newObject = newObject;
        }

        public TModel OldObject
        {
            get { return _oldObject; }
        }

        public TModel NewObject
        {
            get { return _newObject; }
        }
    }
}
