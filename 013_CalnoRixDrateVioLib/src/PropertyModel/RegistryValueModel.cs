/*
 * Lets registry values be compared in rules. RegistryValueModel orders two values by the first
 * one's ValueType: as text for the string kinds and as integers for DWORD and QWORD. RegistryValue
 * holds the text and its kind, and its TypeConverter attribute makes TypeDescriptor turn a rule's
 * literal string into a RegistryValue.
 */
using System;
using System.ComponentModel;
using CalnoRix.DrateVio.Lib.Reflection;
using CalnoRix.DrateVio.Lib.Templates;

namespace CalnoRix.DrateVio.Lib.PropertyModel
{
    [PropertyModel]
    public class RegistryValueModel : ComplarablePropertyModelBase<RegistryValue>
    {
        public RegistryValueModel()
            : base()
        {
        }

        protected override int Compare(RegistryValue value1, object value2)
        {
            // Throws InvalidCastException unless value2 is a RegistryValue. A rule literal arrives
            // here already converted by RegistryValueConverter.
            return Compare(value1, (RegistryValue)value2);
        }

        int Compare(RegistryValue value1, RegistryValue value2)
        {
            // Only value1's kind picks the comparison; value2's ValueType is ignored.
            eRegistryValueType type = value1.ValueType;


            switch (type)
            {

                case eRegistryValueType.String:
                    return string.Compare(value1.StringValue, value2.StringValue);
                case eRegistryValueType.ExpandableString:
                    return string.Compare(value1.StringValue, value2.StringValue);
                case eRegistryValueType.DWORD:
                    // The values are parsed as numbers, and non-numeric text throws
                    // FormatException. Example: '9' against '10' gives -1 here, while the string
                    // kinds put '10' first.
                    int i32v1 = Convert.ToInt32(value1.StringValue);
                    int i32v2 = Convert.ToInt32(value2.StringValue);
                    return i32v1.CompareTo(i32v2);
                case eRegistryValueType.MultiString:
                    return string.Compare(value1.StringValue, value2.StringValue);
                case eRegistryValueType.QWORD:
                    long l64v1 = Convert.ToInt64(value1.StringValue);
                    long l64v2 = Convert.ToInt64(value2.StringValue);
                    return l64v1.CompareTo(l64v2);
                default:
                    // Any other kind reports value1 as less than value2.
                    return -1;
            }
        }
    }

    [TypeConverter(typeof(RegistryValueConverter))]
    public class RegistryValue
    {
        public RegistryValue()
        {

        }

        public RegistryValue(string val)
        {
            StringValue = val;
        }

        public eRegistryValueType ValueType { get; set; }
        public string StringValue { get; set; }
    }

    public class RegistryValueConverter : TypeConverter
    {
        
        public RegistryValueConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(RegistryValue) == sourceType;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A string becomes a RegistryValue holding the text, with ValueType left at its
            // default; anything else gives null.
            if (value is string)
            {
                return new RegistryValue(value as string);
            }
            return null;
        }
    }
}
