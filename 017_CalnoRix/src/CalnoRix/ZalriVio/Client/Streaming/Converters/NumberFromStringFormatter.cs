/*
 * Extracts the first number found in a string, parses it as a float with the invariant culture and
 * converts it to the requested target type. For example, "Temp: -12.5C" gives -12.5.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class NumberFromStringFormatter : SchemaFieldConverterBase
    {
        public NumberFromStringFormatter() : base(log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.NumberFromStringFormatter"))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.NumberFromString; }
        }


        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            var sourceStr = sourceObj as string;
            // Null input, non-string input and empty strings all return false.
            if (sourceStr != null && !string.IsNullOrEmpty(sourceStr))
            {
                // The pattern takes an optional sign, digits and an optional decimal part. "abc
                // 3.14 and 7" matches only 3.14, ".5" matches as 0.5, and "1e5" gives 1 because
                // exponents are not recognized.
                var match = Regex.Match(sourceStr, @"([-+]?[0-9]*\.?[0-9]+)");

                if (!match.Success)
                {
                    targetObj = null;
                    return false;
                }

                // Going through float keeps only about seven significant digits, so "123456789"
                // becomes 123456792 before it is changed to the target type.
                targetObj = Convert.ChangeType(
                    Convert.ToSingle(match.Value, CultureInfo.InvariantCulture),
                    targetType);

                return true;
            }

            targetObj = null;
            return false;
        }
    }
}
