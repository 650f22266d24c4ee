/*
 * Turns one trigger condition into a compact text expression: an optional "!" for negation, then
 * the field name, a comparison symbol and the value. A numeric value can be rewritten as TimeSpan
 * text through a time unit. Collection nodes yield an empty string.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Instructions.ComplianceTriggerData;
using System;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    public static class IncidentTriggerHelper
    {
        /// <summary>
        /// Example: IsNot, Equal, field "F" and value "Error" give "!F=Error". Is, GreaterThan, "F"
        /// and 90 with TimeUnits.Minutes give "F&gt;01:30:00". A null value without time units
        /// appends nothing, leaving "F=".
        /// </summary>
        public static string BuildExpression(bool isCollection, IncidentsActions.eLogicalNegation negation, eComparationOperator comparisonOperator, string fieldName, object value
            , TimeUnits? timeUnits = null)
        {
            StringBuilder strExpression = new StringBuilder();

            if (isCollection)
            {
                return string.Empty;
            }

            if (negation == CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions.eLogicalNegation.IsNot)
            {
                strExpression.Append('!');
            }
            strExpression.Append(fieldName);


            strExpression.Append(ToMathOperator(comparisonOperator));

            object valueAfterConvert = value;
            if (timeUnits.HasValue)
            {
                valueAfterConvert = ConvertValueByTimeUnits(value, timeUnits.Value);
            }
            strExpression.Append(valueAfterConvert);


            return strExpression.ToString();
        }


        /// <summary>
        /// Extension method. Any operator not listed falls back to "=".
        /// </summary>
        public static string ToMathOperator(this eComparationOperator comparisonOperator)
        {
            switch (comparisonOperator)
            {
                case eComparationOperator.Equal:
                    return "=";
                case eComparationOperator.GreaterThanOrEqual:
                    return ">=";
                case eComparationOperator.LessThanOrEqual:
                    return "<=";
                case eComparationOperator.GreaterThan:
                    return ">";
                case eComparationOperator.LessThan:
                    return "<";
                default:
                    return "=";
            }
        }

        #region Private Methods (1) 

        private static string ConvertValueByTimeUnits(object value, TimeUnits timeUnits)
        {
            try
            {
                if (value == null)
                {
                    return string.Empty;
                }

                if (value is TimeSpan)
                {
                    return value.ToString();
                }

                TimeSpan timeSpan = TimeSpan.FromMinutes(0);
                switch (timeUnits)
                {
                    case TimeUnits.Seconds:
                        timeSpan = TimeSpan.FromSeconds(Convert.ToDouble(value));
                        break;
                    case TimeUnits.Minutes:
                        timeSpan = TimeSpan.FromMinutes(Convert.ToDouble(value));
                        break;
                    case TimeUnits.Hours:
                        timeSpan = TimeSpan.FromHours(Convert.ToDouble(value));
                        break;
                    case TimeUnits.Days:
                        timeSpan = TimeSpan.FromDays(Convert.ToDouble(value));
                        break;
                }

                return timeSpan.ToString();
            }
            catch
            {
                // Conversion or overflow failures, such as a non-numeric string, fall back to the
                // value's own text unchanged.
                return value?.ToString();

            }
        }
        #endregion Private Methods 
    }
}
