/*
 * Holds one client identifier together with a read-only set of per-subscription read limits, and
 * is built once through its constructor with no setters. The constructor checks its arguments and
 * stores them, and the two getters only return what was stored.
 */
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Models.QueryItems
{
    public class ClientRequestLimitInfo
    {
        private readonly string _clientId;
        private readonly IReadOnlyCollection<SubscriptionRequestLimitInfo> _subscriptionsRequestLimits;

        public ClientRequestLimitInfo(string clientId, IReadOnlyCollection<SubscriptionRequestLimitInfo> subscriptionsRequestLimits)
        {
            // An empty string fails this check just as null does, so an instance always has a
            // non-empty ClientId.
            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentException("Value cannot be null or empty.", "clientId");
            }

            this._clientId = clientId;
            // A null collection becomes an empty array, so SubscriptionsRequestLimits never
            // returns null and callers can enumerate it without a null check.
            this._subscriptionsRequestLimits = subscriptionsRequestLimits ?? new SubscriptionRequestLimitInfo[0];
        }

        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>
        /// The client identifier.
        /// </value>
        public string ClientId
        {
            get
            {
                return this._clientId;
            }
        }

        /// <summary>
        /// Gets the subscriptions request limits.
        /// </summary>
        /// <value>
        /// The subscriptions request limits.
        /// </value>
        public IReadOnlyCollection<SubscriptionRequestLimitInfo> SubscriptionsRequestLimits
        {
            get
            {
                return this._subscriptionsRequestLimits;
            }
        }
    }
}
