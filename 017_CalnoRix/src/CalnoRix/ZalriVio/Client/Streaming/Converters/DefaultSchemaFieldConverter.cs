/*
 * Fallback schema field converter that passes any non-null value to Convert.ChangeType for the
 * requested target type; null input returns false with a null result.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class DefaultSchemaFieldConverter : SchemaFieldConverterBase
    {
        public DefaultSchemaFieldConverter()
              : base(log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.DefaultSchemaFieldConverter"))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.Default; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            if (null == sourceObj)
            {
                targetObj = null;
                return false;
            }

            // ChangeType throws when no conversion exists, and the base TryConvert logs that
            // exception and rethrows it instead of returning false.
            targetObj = Convert.ChangeType(sourceObj, targetType);

            return true;
        }
    }
}
