/*
 * Exposes a read-only virtual table named "IndexEntries" with one row per value member of each
 * association link node. Discover reads the schema's named associations, keeps those that are not
 * local, asks the lazily resolved association node manager for each link node, and yields a row
 * for every member of every flattened match. DefineFields maps row data to columns. The link-name,
 * table and property columns are resolved through an AssociationIndex that is built from the
 * schema once, on first column read.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class IndexEntriesVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Resolved on first use, so creating the table does not touch the cluster services.
        /// </summary>
        private Lazy<Associations.IAssociationNodeManager> notAssociationNodeManager;
        private Lazy<AssociationIndex> _NamedLinkMapper;

        public IndexEntriesVirtualTable()
	    {

            // The node manager is found as a component of the cluster controller service.
            notAssociationNodeManager = new Lazy<Associations.IAssociationNodeManager>(() => { return GetAssociationNodeManager(); });
		    _NamedLinkMapper = new Lazy<AssociationIndex>(() => {return new AssociationIndex();});
	    }

        private static Associations.IAssociationNodeManager GetAssociationNodeManager()
        {
            return CalnoRix.Services.ServiceDirector.TryGetService<ClusterMonitor.NodesManager.IClusterController>(null).FindComponent<Associations.IAssociationNodeManager>();
        }

        public override IEnumerable Discover()
        {
            ZalriVioSchema schema = Schema.ZalriVioSchemaFactory.Schema;
            var list = schema.GetNamedAssoications();
            // Cast<T> throws if a returned node is not an AssociationLinkNode.
            IEnumerable<Associations.AssociationLinkNode> localLinks = (from l in list where ! l.IsLocalAssociation select notAssociationNodeManager.Value.GetLocalLinkNode(l.Name)).Cast<Associations.AssociationLinkNode>();
            foreach (var localLink in localLinks)
            {
                // Each match tuple carries the link id (Item1), the partition (Item2) and the
                // member set (Item3).
                var matches = localLink.FlatMap();
                foreach (var m in matches)
                {
                    // Each value member comes as a (member info, role) pair, and each pair becomes
                    // one row.
                    foreach(var member in m.Item3.GetValueMembers())
                        yield return new IndexEntryRow { Assoc = localLink.AssocDescriptor.Name, linkId = m.Item1, Partition = m.Item2, member = member.Item1, Role = member.Item2 };
                }
            }
        }

	    public override string Name
	    {
		    get { return "IndexEntries"; }
	    }

	    protected override void DefineFields(Schema.ZalriVioTableBuilder builder)
	    {
            Define(builder, "Assoc", (IndexEntryRow ca) => ca.Assoc);
            Define(builder, "LinkName", (IndexEntryRow ca) => _NamedLinkMapper.Value.LookupLinkName(ca.linkId));
            // member.Order is used as the position in the association's members after they are
            // sorted by priority.
            Define(builder, "TableName", (IndexEntryRow ca) => _NamedLinkMapper.Value.LookupMemberTable(ca.linkId, ca.member.Order));
            Define(builder, "PropertyName", (IndexEntryRow ca) => _NamedLinkMapper.Value.LookupMemberProperty(ca.linkId, ca.member.Order));
            Define(builder, "Link", (IndexEntryRow ca) => ca.linkId);

            Define(builder, "Parition", (IndexEntryRow ca) => ca.Partition);
		    Define(builder, "Value", (IndexEntryRow ca) => ca.member.Value);
		    Define(builder, "NodeId", (IndexEntryRow ca) => ca.member.NodeId);
		    Define(builder, "Order", (IndexEntryRow ca) => ca.member.Order);
		    Define(builder, "RecordId", (IndexEntryRow ca) => ca.member.RecordId);

			Define(builder, "Role", (IndexEntryRow ca) => ca.Role);
			Define(builder, "RemoteNode", (IndexEntryRow ca) => ca.member.RemoteNode);
			Define(builder, "RemoteOrder", (IndexEntryRow ca) => ca.member.RemoteOrder);
			Define(builder, "RemoteRecord", (IndexEntryRow ca) => ca.member.RemoteRecord);
        }

        private class AssociationIndex
        {

            /// <summary>
            /// Keyed by the association GUID string of each (association, link) pair and compared
            /// case-insensitively. Each value keeps the association and the link.
            /// </summary>
            private Dictionary<string, (NamedAssociationDescriptor, NamedAssoicationJoinDescriptor)> LinkIdToLink;
            private Dictionary<string, Dictionary<int, string>> LinktIDtToMemberPosToTableName;

            public  AssociationIndex()
            {
                ZalriVioSchema schema = ZalriVioSchemaFactory.Schema;
                var list = schema.GetNamedAssoications();

                // ToDictionary throws if two pairs produce the same GUID string, which makes
                // construction fail.
                LinkIdToLink = (from l in list from j in l.Links select ((l,j)))
                            .ToDictionary(ca =>AssociationExtensions.ToAssociationGuid( ca.Item2, ca.Item1.Name).ToString(), ca => ca, StringComparer.OrdinalIgnoreCase);

                // Members are sorted by Priority and numbered from 0. For example, priorities 5,
                // 1, 3 put the priority-1 table at position 0, the priority-3 table at 1 and the
                // priority-5 table at 2.
                LinktIDtToMemberPosToTableName = list.ToDictionary(ca => ca.Name, ca => ca.Memebers.OrderBy(cac => cac.Priority).Select((cac, i) => (i, cac.Table)).ToDictionary(cad => cad.i, cad => cad.Table), StringComparer.OrdinalIgnoreCase);
            }

            public string LookupLinkName(string linkId)
            {
                // An unknown linkId gives a tuple of nulls, so the association name falls back to
                // an empty string.
                var tuple = LinkIdToLink.GetValueOrDefault(linkId);
                return AssociationExtensions.ToAssociationKey(tuple.Item2, LookupAssociationName(linkId) ?? string.Empty);
            }

            public string LookupAssociationName(string linkId)
            {
                var tuple = LinkIdToLink.GetValueOrDefault(linkId);
                return tuple.Item1?.Name;
            }

            public string LookupMemberTable(string linkId, int memberPosition)
            {
                // For an unknown link, the empty name finds no entry, and the result is null.
                var items = LinktIDtToMemberPosToTableName.GetValueOrDefault(LookupAssociationName(linkId) ?? string.Empty);
                return items?.GetValueOrDefault(memberPosition);
            }


            public string LookupMemberProperty(string linkId, int memberPosition)
            {
                var desc = LinkIdToLink.GetValueOrDefault(linkId);
                var tableName = LookupMemberTable(linkId, memberPosition);
                // Without a link descriptor or a table name, no property can be chosen.
                if (desc.Item2 == null || string.IsNullOrEmpty(tableName))
                    return null;

                // The match is case-insensitive. A member table equal to Table1 gets Property1,
                // and any other table gets Property2.
                if (string.Compare(desc.Item2.Table1, tableName, true) != 0)
                    return desc.Item2.Property2;
                return desc.Item2.Property1;
            }
        }

        /// <summary>
        /// Holds the values for one row. The columns read them through the lambdas in DefineFields.
        /// </summary>
        private class IndexEntryRow
        {
            internal int Partition;

            public string Assoc { get; set; }

            public string linkId { get; set; }

            public Associations.IndexMemberInfo member { get; set; }

            public string Role { get; set; }
        }
    }
}
