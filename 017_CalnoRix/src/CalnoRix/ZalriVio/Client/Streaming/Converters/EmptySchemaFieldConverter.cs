/*
 * Pass-through converter for ConverterType.None: it returns the source object unchanged, ignores
 * the target type and reports success even when the source is null.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class EmptySchemaFieldConverter : SchemaFieldConverterBase
    {
        public EmptySchemaFieldConverter() : base(log4net.LogManager.GetLogger(typeof(EmptySchemaFieldConverter)))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.None; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            targetObj = sourceObj;
            return true;
        }
    }
}
