/*
 * Pairs a subscription identifier with a count of remaining reads in an object that cannot change
 * after construction. The constructor checks the identifier, and the getters return the stored
 * values.
 */
using System;

namespace AzureCloud.API.Models.QueryItems
{
    public class SubscriptionRequestLimitInfo
    {
        private readonly string _subscriptionId;
        private readonly int _remainingReads;

        public SubscriptionRequestLimitInfo(string subscriptionId, int remainingReads)
        {
            // A null or empty identifier throws an ArgumentException before any field is set, so
            // no instance exists without a subscription id.
            if (string.IsNullOrEmpty(subscriptionId))
            {
                throw new ArgumentException("Value cannot be null or empty.", "subscriptionId");
            }

            // The count is stored as given, with no range check, so zero or negative values pass
            // through unchanged.
            this._remainingReads = remainingReads;
            this._subscriptionId = subscriptionId;
        }

        /// <summary>
        /// Gets the subscription identifier.
        /// </summary>
        /// <value>
        /// The subscription identifier.
        /// </value>
        public string SubscriptionId
        {
            get
            {
                return this._subscriptionId;
            }
        }

        /// <summary>
        /// Gets the remaining reads.
        /// </summary>
        /// <value>
        /// The remaining reads.
        /// </value>
        public int RemainingReads
        {
            get
            {
                return this._remainingReads;
            }
        }
    }
}
