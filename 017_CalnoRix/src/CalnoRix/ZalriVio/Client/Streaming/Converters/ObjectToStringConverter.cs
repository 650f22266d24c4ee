/*
 * Turns any non-null value into its ToString text and ignores the target type; null returns false.
 * The text depends on each type's ToString override and, for numbers and dates, on the current
 * culture.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class ObjectToStringConverter : SchemaFieldConverterBase
    {
        public ObjectToStringConverter() : base(LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.ObjectToStringConverter"))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.ObjectToStringConverter; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            if (null == sourceObj)
            {
                targetObj = null;
                return false;
            }

            targetObj = sourceObj.ToString();
            return true;
        }
    }
}
