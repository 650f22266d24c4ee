/*
 * Event data carrying a removed model of type TModel; the constructor throws ArgumentNullException
 * on null, so Object is never null.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectRemovedEventArgs<TModel> : EventArgs
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        private readonly TModel _object;

        public ObjectRemovedEventArgs(TModel obj)
        {
            _object = obj ?? throw new ArgumentNullException("obj");
        }

        public TModel Object
        {
            get { return _object; }
        }
    }
}
