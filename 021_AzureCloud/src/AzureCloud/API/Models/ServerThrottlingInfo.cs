/*
 * Tracks server-reported throttling values by key; an entry is created the first time a key is
 * seen and its CurrentValue is overwritten on each later update.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace AzureCloud.API.Models
{
    public class ServerThrottlingInfo
    {
        public Dictionary<string, ThrottlingItem> ThrottlingItems = new Dictionary<string, ThrottlingItem>();

        public ServerThrottlingInfo()
        {
        }

        /// <summary>
        /// A null list, null entries and entries with a null or empty key are skipped. Keys are
        /// never removed, so a key missing from a later response keeps its last value.
        /// </summary>
        public virtual void Update(List<AzureThrottlingResponse> throttlingResponses)
        {
            if (throttlingResponses == null)
            {
                return;
            }

            foreach (var item in throttlingResponses)
            {
                if (item == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(item.Key))
                {
                    continue;
                }

                if (!ThrottlingItems.TryGetValue(item.Key, out var throttlingItem))
                {
                    throttlingItem = new ThrottlingItem();
                    ThrottlingItems.Add(item.Key, throttlingItem);
                }

                throttlingItem.CurrentValue = item.Value;
            }
        }
    }
}
