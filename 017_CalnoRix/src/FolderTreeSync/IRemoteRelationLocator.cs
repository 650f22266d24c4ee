/*
 * Finds the remote relation for a record, given an entity type argument.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;

namespace FolderTreeSync
{
    internal interface IRemoteRelationLocator
    {
        RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic);
    }
}
