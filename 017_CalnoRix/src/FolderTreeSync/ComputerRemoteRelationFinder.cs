/*
 * Resolves which owner in the "ComputerView" association a record belongs to, for a few record
 * types viewed against a machine. The guard method decides whether a record and target type
 * qualify. FindRemoteRelation then looks up the association observer on the engine, asks it for
 * the member owner of the record, and returns a RemoteRelation mapping that owner's node id to its
 * id.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio;
using CalnoRix.Services;
using System;

namespace FolderTreeSync
{
    internal class ComputerRemoteRelationFinder : RemoteRelationFinderAbs
    {
        /// <summary>
        /// True only for a non-null Session, Process, ProcessGroup, Service or Account record when
        /// atomic is Machine. A Machine record, or any other target type, gives false.
        /// </summary>
        private bool isRecentSearchAndView(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Session || record.EntityType == eEntityType.Process || record.EntityType == eEntityType.ProcessGroup || record.EntityType == eEntityType.Service || record.EntityType == eEntityType.Account)
                {
                    if (atomic == eEntityType.Machine)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!isRecentSearchAndView(record, atomic))
            {
                // A null result means no relation applies to this record and type pair.
                return null;
            }

            var relation = new RemoteRelation();
            var engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;

            IAssociationObserver observer;
            var res = engine.RecordsDB.AssociationManager.TryGetObserver("ComputerView", out observer);
            var associationNode = observer as IAssociationNode;
            // Finds the owner of the record's membership from the record's ID, zero and LocalID.
            var memberOwner = associationNode.GetMemberOwner(new AssociationIdInfo(record.ID, 0, LocalID));

            Dictionary<string, List<string>> nodes2Id = new Dictionary<string, List<string>>();
            // The map holds a single entry: the owner's node id mapped to a list containing only
            // the owner's id.
            nodes2Id.Add(memberOwner.NodeId, new List<string>() { memberOwner.Id });

            if (nodes2Id.Count > 0)
            {
                relation.Nodes2IDs = nodes2Id;
                // The relation is tagged with Machine as its input entity type.
                relation.InputEntityType = eEntityType.Machine;
            }
            return relation;
        }

    }
}
