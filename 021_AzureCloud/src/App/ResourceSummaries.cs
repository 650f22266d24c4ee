using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace App {
    internal class ResourceSummaries : IResourceLookup {
        public ResourceSummaries() {
        }
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ResourceSummaries));
        /// <summary>
        /// Resources with no matching records produce no summary.
        /// </summary>
        public System.Collections.Generic.List<ResourceSummaries.Summary> GetItemsByIds(System.Collections.Generic.IEnumerable<UsageRecord> records, System.Collections.Generic.IEnumerable<System.Guid> meterIds, params MatchRule[] filters) {
            // Filters are OR-ed, and an empty filter list keeps every record on a chosen meter.
            // Resource ids are grouped without regard to case (kept in lower case).
            // The currency comes only from the first record of each resource group. Costs follow
            // the order of meterIds, with one entry per id (duplicates included) and 0 where the
            // resource has no records. For example, meters A and B with A records costing 2 and 3
            // give [A: 5, B: 0].
            var matchResult = from r in records where meterIds.Contains(r.MeterId) && (!filters.Any() || filters.Any(m => m.Match.Invoke(r))) group r by r.ResourceId?.ToLowerInvariant() into rdg let meterGroups = rdg.GroupBy(i => i.MeterId) select new Summary { ResourceId = rdg.Key, BillingCurrencyCode = GetCurrencyCode(rdg.First()), Costs = meterIds.Select(m => new Summary.MeterCost { MeterId = m, Cost = meterGroups.FirstOrDefault(g => g.Key == m)?.Sum(d => d.CostInBillingCurrency) ?? 0 }).ToList() };
            return matchResult.ToList();
        }
        /// <summary>
        /// Only null falls through, so BillingCurrencyCode wins over BillingCurrency, then the
        /// default.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, string> GetNamesById(System.Collections.Generic.IEnumerable<UsageRecord> records, params NamedRule[] rules) {
            // Each meter takes the name of the first rule that one of its records matches; meters
            // no rule matches are left out.
            var names = new System.Collections.Generic.Dictionary<System.Guid, string>();
            foreach (var record in records) {
                var rule = names.ContainsKey(record.MeterId) ? null : rules.FirstOrDefault(m => m.Match.Invoke(record));
                if (rule != null) {
                    names[record.MeterId] = rule.Name;
                }
            }
            return names;
        }
        private string GetCurrencyCode(UsageRecord record) => record.BillingCurrencyCode ?? record.BillingCurrency ?? CurrencyConstants.DefaultCurrency;
        internal class Summary {
            private string resourceKey;
            private string currencyCodeValue;
            private System.Collections.Generic.List<ResourceSummaries.Summary.MeterCost> costs;
           public Summary() {
            }
            public System.Collections.Generic.List<ResourceSummaries.Summary.MeterCost> Costs {
                get {
                    return this.costs;
                }
                set {
                    this.costs = value;
                }
            }
            public string ResourceId {
                get {
                    return this.resourceKey;
                }
                set {
                    this.resourceKey = value;
                }
            }
            public string BillingCurrencyCode {
                get {
                    return this.currencyCodeValue;
                }
                set {
                    this.currencyCodeValue = value;
                }
            }
            internal class MeterCost {
                private System.Guid meterGuid;
                private decimal cost;
                public MeterCost() {
                }
                public System.Guid MeterId {
                    get {
                        return this.meterGuid;
                    }
                    set {
                        this.meterGuid = value;
                    }
                }
                public decimal Cost {
                    get {
                        return this.cost;
                    }
                    set {
                        this.cost = value;
                    }
                }
            }
        }
    }
}
