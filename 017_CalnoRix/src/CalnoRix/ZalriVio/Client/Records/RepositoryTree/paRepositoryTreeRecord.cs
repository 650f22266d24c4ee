/*
 * Gives a repository tree record an entity type read from its stored properties rather than a
 * fixed one.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.RepositoryTree
{
    internal class paRepositoryTreeRecord : paRepositoryRecord
    {
        public paRepositoryTreeRecord(cuTreeItem treeItem, paFolderTree parentTreeModel, DB.RecordCreationParams param)
            : base(treeItem, parentTreeModel, param)
        {
        }

        public override eEntityType EntityType
        {
            // A missing or non-ulong "EntityType" value makes `as` return null, so the result is
            // the entity type with value 0.
            get { return (eEntityType)(ulong)(this.Properties.GetPropertyValue("EntityType") as ulong?).GetValueOrDefault(); }
        }
    }
}
