using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// Base class for any virtual table
    /// </summary>
    public abstract class VirtualTableBase : IVirtualTableDescriptor
    {
        /// <summary>
        /// Maps field name to value getter; filled by Define while DefineFields runs, so
        /// CreateField finds getters only after Describe has been called.
        /// </summary>
        private Dictionary<string, Func<object, object>> definitions = new Dictionary<string, Func<object, object>>();

        /// <summary>
        /// Name of the table
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Source for every records
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable Discover();
        /// <summary>
        /// Define fields using builder
        /// </summary>
        /// <param name="builder"></param>
        protected abstract void DefineFields(ZalriVioTableBuilder builder);

        /// <summary>
        /// Creates one virtual field instance
        /// </summary>
        /// <param name="fieldDescriptor"></param>
        /// <returns></returns>
        public IVirtualField CreateField(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            // Assumes the context is a RecordCacheCreationContext holding a VirtualRecord; any
            // other context or record type makes the casts yield null and this line throws
            // NullReferenceException.
            object source = ((context as RecordCacheCreationContext).Record as VirtualRecord).Source;

            // A field name with no definition gives a null getter, so the failure surfaces only
            // later, when the field value is read.
            var getter = definitions.GetValueOrDefault(fieldDescriptor.Name);
            return new VirtualField(source, getter);
        }
        /// <summary>
        /// Makes description of this table, analyzing its fields
        /// </summary>
        /// <returns></returns>
        public ZalriVioTableSchema Describe()
        {
            var builder = new ZalriVioTableBuilder();
            builder.TableName = Name;
            DefineFields(builder);
            var table = builder.Table;
            // Both the table and every field are flagged virtual, so all of them are marked
            // regardless of what DefineFields set.
            table.IsVirtual = true;
            //Mark IsVirtual = true
            table.GetFields().ForEach(c => c.IsVirtual = true);
            return table;
        }

        /// <summary>
        /// Appends a field with its accessor instance
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="name"></param>
        /// <param name="getter"></param>
        /// <param name="header"></param>
        /// <param name="description"></param>
        /// <param name="flags"></param>
        protected void Define<T>(ZalriVioTableBuilder builder,string name,  Func<object, object> getter, string header = null, string description = null, SchemaRole flags = SchemaRole.none)
        {
            builder.AppendField(name, typeof(T), header ?? name, description, flags);
            // Redefining the same name replaces the earlier getter.
            definitions[name] = getter;
        }
        /// <summary>
        /// Defines one field
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="builder"></param>
        /// <param name="name"></param>
        /// <param name="getter"></param>
        /// <param name="header"></param>
        /// <param name="description"></param>
        /// <param name="flags"></param>
        protected void Define<TModel,TResult>(ZalriVioTableBuilder builder, string name, Func<TModel, TResult> getter, string header = null, string description = null, SchemaRole flags = SchemaRole.none) where TModel :class
        {
            builder.AppendField(name, typeof(TResult), header ?? name, description, flags);
            // A source that is not a TModel reaches the getter as null rather than failing the
            // cast, so getters must handle null.
            definitions[name] =(source) => getter(source as TModel);
        }
    }

    /// <summary>
    /// Base class for a virtual table whose records are TModel objects, so field getters take
    /// the model itself.
    /// </summary>
    /// <typeparam name="TModel"></typeparam>
    public abstract class VirtualTableBase<TModel> : VirtualTableBase where TModel : class
    {
        /// <summary>
        /// Define fields using a builder typed for the model
        /// </summary>
        /// <param name="builder"></param>
        protected abstract void DefineFields(ZalriVioTableBuilder<TModel> builder);

        protected sealed override void DefineFields(ZalriVioTableBuilder builder)
        {
            DefineFields(new ZalriVioTableBuilder<TModel>(builder.Table));
        }

        /// <summary>
        /// Defines one field read from the model
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="builder"></param>
        /// <param name="name"></param>
        /// <param name="getter"></param>
        protected void Define<TResult>(ZalriVioTableBuilder<TModel> builder, string name, Func<TModel, TResult> getter)
        {
            Define<TModel, TResult>(builder, name, getter);
        }
    }
}
