/*
 * Declares predicate-based match rules for usage records, a named variant, and a default currency
 * code.
 */
using System;

namespace App
{
    internal class MatchRule
    {
        public Func<UsageRecord, bool> Match { get; set; }
    }

    internal class NamedRule : MatchRule
    {
        public string Name { get; set; }
    }

    internal static class CurrencyConstants
    {
        internal static readonly string DefaultCurrency = "USD";
    }
}
