/*
 * Event-argument classes that carry model instances for add, remove and update notifications, each
 * holding its models in read-only fields set once by the constructor. All three share one
 * constraint on the model type: a reference type that is keyed and equatable.
 */
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ObjectAddedEventArgs<TModel> : System.EventArgs where TModel : class, ICoreKeyedModel, System.IEquatable<TModel>
    {
        private readonly TModel m_obj;

        public ObjectAddedEventArgs(TModel obj)
        {
            // Throws on null, so Object never returns null.
            this.m_obj = obj ?? throw new System.ArgumentNullException(nameof(obj));

        }
        public TModel Object { get {return m_obj; } }

    }

    public class ObjectRemovedEventArgs<TModel> : System.EventArgs where TModel : class, ICoreKeyedModel, System.IEquatable<TModel>
    {
        private readonly TModel m_obj;

        public ObjectRemovedEventArgs(TModel obj)
        {
            // Same null rule as the added arguments.
            this.m_obj = obj ?? throw new System.ArgumentNullException(nameof(obj));

        }
        public TModel Object { get {return m_obj; } }


    }

    public class ObjectUpdatedEventArgs<TModel> : System.EventArgs where TModel : class, ICoreKeyedModel, System.IEquatable<TModel>
    {
        private readonly TModel m_oldObject;
        private readonly TModel m_newObject;

        /// <summary>
        /// Neither argument is checked, so OldObject or NewObject may be null.
        /// </summary>
        public ObjectUpdatedEventArgs(TModel oldObject,TModel newObject)
        {
            this.m_oldObject = oldObject;
            this.m_newObject = newObject;
        }
        public TModel OldObject {  get { return m_oldObject; } }
        public TModel NewObject { get { return m_newObject; } }

    }




}
