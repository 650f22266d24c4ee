/*
 * Converts comparison operators to English phrases and back. GetComparisonOperatorText picks the
 * phrase for an operator, and GetComparisonOperatorEnum finds which phrase appears inside a longer
 * sentence. Both directions share the constants below, so changing a phrase changes both the
 * output and what gets recognised.
 */
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    public static class eComparationOperatorClass
    {
        const string COMPARISON_EQUAL_TO = "equal to";
        const string COMPARISON_EQUALS_TO = "equals to";
        const string COMPARISON_GREATER_THAN_OR_EQUAL_TO = "greater than or equal to";
        const string COMPARISON_LESS_THAN_OR_EQUAL_TO = "less than or equal to";
        const string COMPARISON_GREATER_THEN = "greater than";
        const string COMPARISON_LESS_THEN = "less than";
        const string COMPARISON_TO = "to";
        const string COMPARISON_IS = "is";

        public static string GetComparisonOperatorText(eComparationOperator comparationOperator, bool isEquals)
        {
            switch (comparationOperator)
            {
                case eComparationOperator.Equal:
                    // isEquals only changes the wording of Equal, e.g. "equals to" instead of
                    // "equal to"; every other operator ignores it.
                    return isEquals ? COMPARISON_EQUALS_TO : COMPARISON_EQUAL_TO;
                case eComparationOperator.GreaterThanOrEqual:
                    return COMPARISON_GREATER_THAN_OR_EQUAL_TO;
                case eComparationOperator.LessThanOrEqual:
                    return COMPARISON_LESS_THAN_OR_EQUAL_TO;
                case eComparationOperator.GreaterThan:
                    return COMPARISON_GREATER_THEN;
                case eComparationOperator.LessThan:
                    return COMPARISON_LESS_THEN;
                default:
                    // Any operator without a case, such as None, yields an empty string.
                    return string.Empty;
            }
        }

        public static eComparationOperator GetComparisonOperatorEnum(string text)
        {
            // Each phrase must have a space on both sides, so a phrase at the very start or end of
            // the text is not matched. Longer phrases are tested first: "a greater than or equal
            // to b" also contains " greater than ", so testing GreaterThan first would return the
            // wrong result.
            if (text.Contains($" {COMPARISON_GREATER_THAN_OR_EQUAL_TO} "))
            {
                return eComparationOperator.GreaterThanOrEqual;
            }
            if (text.Contains($" {COMPARISON_GREATER_THEN} "))
            {
                return eComparationOperator.GreaterThan;
            }
            if (text.Contains($" {COMPARISON_LESS_THAN_OR_EQUAL_TO} "))
            {
                return eComparationOperator.LessThanOrEqual;
            }
            if (text.Contains($" {COMPARISON_LESS_THEN} "))
            {
                return eComparationOperator.LessThan;
            }
            // " is " is tested last, so "x is less than 5" gives LessThan rather than Equal.
            if (text.Contains($" {COMPARISON_EQUAL_TO} ") || text.Contains($" {COMPARISON_EQUALS_TO} ") || text.Contains($" {COMPARISON_IS} "))
            {
                return eComparationOperator.Equal;
            }
            // Returned when no phrase is found.
            return eComparationOperator.None;
        }
    }
}
