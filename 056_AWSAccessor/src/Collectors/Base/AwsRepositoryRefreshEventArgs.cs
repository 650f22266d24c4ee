/*
 * Event data for one refresh: the list of item changes and the wrapped folder. The collector
 * passes its own CollectionChanges list by reference, and the next refresh replaces that field
 * with a new list, so a handler keeps its list while the collector moves on.
 */
namespace AwsAccessor.Collectors.Base;

using System;

using System.Collections.Generic;

public class AwsRepositoryRefreshEventArgs<TAwsWrapper, TAwsFolderWrapper> : EventArgs
{
    private List<AwsChanges<TAwsWrapper>> _collectionChanges;
    private TAwsFolderWrapper _folderChanges;
    
    public List<AwsChanges<TAwsWrapper>> CollectionChanges
    {
        get
        {
            return _collectionChanges;
        }
        set
        {
            _collectionChanges = value;
        }
    }
    
    public TAwsFolderWrapper FolderChanges
    {
        get
        {
            return _folderChanges;
        }
        set
        {
            _folderChanges = value;
        }
    }
    
    public AwsRepositoryRefreshEventArgs(List<AwsChanges<TAwsWrapper>> changes, TAwsFolderWrapper folder)
    {
        // Both values are stored as given; a null list or folder is not rejected.
        CollectionChanges = changes;
        FolderChanges = folder;
    }
}
