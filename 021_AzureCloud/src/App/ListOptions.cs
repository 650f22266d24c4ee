using System;
using AzureCloud.API.Models;

namespace App
{
    /// <summary>
    /// What one list request of the management client needs from the item that asks for it: the
    /// resource path (the item's Id), its timeout, and the item, whose throttling figures the
    /// answer's headers update.
    /// </summary>
    public class ListOptions
    {
        public ListOptions(IAzureSourceItem sourceItem)
        {
            SourceItem = sourceItem ?? throw new ArgumentNullException(nameof(sourceItem));
        }

        public IAzureSourceItem SourceItem { get; }

        public string Path => SourceItem.Id;

        public TimeSpan Timeout => SourceItem.Timeout;
    }
}
