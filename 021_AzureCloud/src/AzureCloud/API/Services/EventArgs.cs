using AzureCloud.API.Models;
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// Carries a single settable text message for events that need nothing else.
    /// </summary>
    public class SimpleMessageArgs : EventArgs
    {
        /// <summary>
        /// Gets/Sets the message value
        /// </summary>
        public string Message { get; set; }
    }

    public class ItemsRefreshedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets/Sets the refreshed list of strongly typed Azure items.
        /// </summary>
        public List<AzureResponse> Items { get; set; }

        /// <summary>
        /// Gets/Sets a list of items that were removed because their parent item could not be found.
        /// </summary>
        public List<AzureBaseDataItem> RemovedItems { get; set; }

        /// <summary>
        /// Gets/Sets the total process time.
        /// </summary>
        public TimeSpan TotalProcessTime { get; set; }

        /// <summary>
        /// Gets/Sets remaining Azure Subscription requests info.
        /// </summary>
        public IReadOnlyDictionary<string, RemainingRequestsInfo> RemainingSubscriptionRequestsInfo { get; set; }

        /// <summary>
        /// Gets/Sets the number of subscription request retries.
        /// </summary>
        public int SubscriptionRequestRetries { get; set; }
    }

    public class AzureItemsReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The three lists are stored as passed, not copied, so the sender and every handler share
        /// them; a change made by either is seen by the other.
        /// </summary>
        private readonly List<AzureBaseDataItem> toAdd;
        private readonly List<AzureBaseDataItem> toUpdate;
        private readonly List<AzureBaseDataItem> toRemove;

        /// <summary>
        /// Keyed by subscription, with one remaining-requests entry for each key.
        /// </summary>
        private readonly IReadOnlyDictionary<string, RemainingRequestsInfo> remainingSubscriptionRequestsInfo;
        private readonly int subscriptionRequestRetries;

        /// <summary>
        /// No argument is checked, so any list or the dictionary may arrive null and handlers must
        /// allow for it.
        /// </summary>
        public AzureItemsReceivedEventArgs(List<AzureBaseDataItem> toAdd, List<AzureBaseDataItem> toUpdate, List<AzureBaseDataItem> toRemove, IReadOnlyDictionary<string, RemainingRequestsInfo> remainingSubscriptionRequestsInfo, int subscriptionRequestRetries)
        {
            this.toAdd = toAdd;
            this.toUpdate = toUpdate;
            this.toRemove = toRemove;
            this.remainingSubscriptionRequestsInfo = remainingSubscriptionRequestsInfo;
            this.subscriptionRequestRetries = subscriptionRequestRetries;
        }

        /// <summary>
        /// Only the reference is read-only: handlers can still add to or remove from the list
        /// itself.
        /// </summary>
        public List<AzureBaseDataItem> ToAdd => toAdd;

        public List<AzureBaseDataItem> ToUpdate => toUpdate;

        public List<AzureBaseDataItem> ToRemove => toRemove;

        public IReadOnlyDictionary<string, RemainingRequestsInfo> RemainingSubscriptionRequestsInfo => remainingSubscriptionRequestsInfo;

        public int SubscriptionRequestRetries => subscriptionRequestRetries;
    }

    public class AzureResponseEventArgs : EventArgs
    {
        private readonly AzureResponse rawResponse;

        public AzureResponseEventArgs(AzureResponse rawResponse)
        {
            this.rawResponse = rawResponse;
        }

        public AzureResponse RawResponse => rawResponse;
    }

    public class NewItemsCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets/Sets the new list of strongly typed Azure items.
        /// </summary>
        public List<IAzureSourceItem> Items { get; set; }
    }

    /// <summary>
    /// Carries only the parent's id, together with the same quota and retry figures as the other
    /// sync events, so the front end can keep its progress view current even when an item is
    /// dropped.
    /// </summary>
    public class ParentItemNotFoundEventArgs : EventArgs
    {
        private readonly string parentId;
        private readonly IReadOnlyDictionary<string, RemainingRequestsInfo> remainingSubscriptionRequestsInfo;
        private readonly int subscriptionRequestRetries;

        /// <summary>
        /// Neither the id nor the dictionary is checked for null.
        /// </summary>
        public ParentItemNotFoundEventArgs(string parentId, IReadOnlyDictionary<string, RemainingRequestsInfo> remainingSubscriptionRequestsInfo, int subscriptionRequestRetries)
        {
            this.parentId = parentId;
            this.remainingSubscriptionRequestsInfo = remainingSubscriptionRequestsInfo;
            this.subscriptionRequestRetries = subscriptionRequestRetries;
        }

        public string ParentId => parentId;

        public IReadOnlyDictionary<string, RemainingRequestsInfo> RemainingSubscriptionRequestsInfo => remainingSubscriptionRequestsInfo;

        public int SubscriptionRequestRetries => subscriptionRequestRetries;
    }

    public class WarningEventArgs : EventArgs
    {
        /// <summary>
        /// The message is fixed here because the setter is private; handlers can read it but never
        /// replace it.
        /// </summary>
        public WarningEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>
    /// Lists the item types present in the snapshot, not the items.
    /// </summary>
    public class SnapshotReadyArgs : EventArgs
    {
        /// <summary>
        /// Gets/Sets the collection of item types that were in the snapshot
        /// </summary>
        public IEnumerable<Type> AzureItemTypes { get; set; }
    }

    /// <summary>
    /// Pairs an Azure item with a mark flag that the item itself does not carry.
    /// </summary>
    public class RepositoryItem
    {
        /// <summary>
        /// Gets/sets the Azure item.
        /// </summary>
        public AzureBaseDataItem Value { get; set; }

        /// <summary>
        /// Gets/Sets whether or not the Azure item is marked.
        /// </summary>
        public bool Marked { get; set; }
    }
}
