using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client
{
    public class CurrencyCounterFormatter : CounterFormatter
    {
        private static readonly ConcurrentDictionary<string, string> mapping = new ConcurrentDictionary<string, string>();
        private const string unspecified = "N/A";


        public override string FormatValue(PerfCounter counter, double value)
        {
            try
            {
                // An empty tag or an unknown currency code falls back to printing the tag itself,
                // e.g. "XYZ12.5".
                if (TryGetCurrencySymbol(counter.Tag, out var symbol))
                    return $"{symbol}{value:0.##}";

                // Fallback on the tag if we couldn't resolve the symbol for whatever reason
                return $"{counter.Tag}{value:0.##}";
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, $"Unexpected error occurred during display value.\r\n{sxDebug.GetRecursiveException(ex)}");
                return unspecified;
            }
        }
        private static bool TryGetCurrencySymbol(string currency, out string symbol)
        {
            symbol = null;

            if (!string.IsNullOrWhiteSpace(currency))
            {
                // Misses are cached as null too, so an unknown code scans the cultures only once.
                if (!mapping.TryGetValue(currency, out symbol))
                {
                    // If there is a different culture that has a local difference for this currency e.g. JPY and CNY both map to the Yen symbol
                    // then the result of this will be dependent on the ordering of the cultures. In practice this isn't expected to happen very often
                    // so an suggested improvement if we would ever have a need is to add the option to specify the culture in the counter definitions
                    // rather than just the currency code and apply that culture here
                    symbol = CultureInfo.GetCultures(CultureTypes.AllCultures)
                        .Where(a => !a.IsNeutralCulture)
                        .Select(a =>
                        {
                            try
                            {
                                // RegionInfo throws for some specific culture names, so those
                                // cultures are skipped.
                                return new RegionInfo(a.Name);
                            }
                            catch
                            {
                                return null;
                            }
                        })
                        .Where(a => a?.ISOCurrencySymbol == currency)
                        .Select(a => a.CurrencySymbol)
                        .FirstOrDefault();

                    // Concurrent callers may both do the scan; the dictionary keeps the last
                    // write.
                    mapping[currency] = symbol;
                }
            }


            return symbol != null;
        }
    }
}
