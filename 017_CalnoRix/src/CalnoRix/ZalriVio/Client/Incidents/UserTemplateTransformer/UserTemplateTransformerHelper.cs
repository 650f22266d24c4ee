/*
 * Unwraps every $(ListOfColumns:"...") token in the text to its quoted inner content, so
 * $(ListOfColumns:"A") becomes A, and all copies of each match are replaced.
 */
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer
{
    public static class UserTemplateTransformerHelper
    {
        public static string CleanMultiCounterWrapper(string text)
        {
            const string multiCounterFunctionRegex = "\\$\\(ListOfColumns:\\\"([^\\]]+)\\\"\\)";
            foreach (Match match in Regex.Matches(text, multiCounterFunctionRegex))
            {
                var fullValue = match.Groups[0].Value;
                var innerCounter = match.Groups[1].Value;
                text = text.Replace(fullValue, innerCounter);
            }

            return text;
        }
    }
}
