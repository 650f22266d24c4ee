/*
 * Holds the subscription name that becomes the tree's root folder, and rejects null at
 * construction.
 */
using System;

namespace paConsole.UI.DTD.WPF.Grid.FolderTree.Azure;

internal class AzureFolderTreeConfig
{
    public AzureFolderTreeConfig(
        string subscriptionName)
    {
        SubscriptionName = subscriptionName ?? throw new ArgumentNullException(nameof(subscriptionName));
    }

    public string SubscriptionName { get; }
}
