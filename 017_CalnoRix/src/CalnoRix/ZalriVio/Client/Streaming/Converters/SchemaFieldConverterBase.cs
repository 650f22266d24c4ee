/*
 * Base class for schema field converters. Subclasses supply ConverterType and DoConvert, and the
 * public TryConvert wraps DoConvert so that any exception is logged with the source value, its
 * type and the target type, then rethrown. A false return therefore means the input was rejected,
 * while a conversion error reaches the caller as an exception.
 */
using System;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public abstract class SchemaFieldConverterBase : ISchemaFieldConverter
    {
        private readonly ILog _logger;

        public abstract DataTypes.ConverterType ConverterType { get; }
        protected abstract bool DoConvert(object sourceObj, Type targetType, out object targetObj);

        protected SchemaFieldConverterBase(ILog log)
        {
            _logger = log;
        }

        public virtual bool TryConvert(object sourceObj, Type targetType, out object targetObj)
        {
            try
            {
                return DoConvert(sourceObj, targetType, out targetObj);
            }
            catch (Exception ex)
            {
                _logger.Error(
                    string.Format("Failed to convert {0} ({1} to {2} type", sourceObj, sourceObj.GetType(), targetType),
                    ex);
                throw;
            }
        }
    }
}
