/*
 * Holds a table name, a record type, a target type and a remote relation, and formats them as
 * multi-line text through Print.
 */
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class RelatedEntityProviderTestResult
    {
        public RelatedEntityProviderTestResult(string tableName, eEntityType recordType, eEntityType targetType, RemoteRelation rr)
        {
            this.TableName = tableName;
            this.RecordType = recordType;
            this.TargetType = targetType;
            this.RemRelation = rr;

        }

        public string TableName { get; set; }
        public eEntityType RecordType { get; set; }
        public eEntityType TargetType { get; set; }
        public RemoteRelation RemRelation { get; set; }

        /// <summary>
        /// Output starts with an empty line, then the three labeled fields. For each Nodes2IDs
        /// entry, a MonitorID line is followed by one indented RecordID line per id, so key "m1"
        /// with ids "r1" and "r2" gives three lines. A null relation, null map or empty map prints
        /// "Not found" instead.
        /// </summary>
        public string Print()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine();
            stringBuilder.Append("TableName: "); stringBuilder.AppendLine(this.TableName);
            stringBuilder.Append("RecordType: "); stringBuilder.AppendLine(this.RecordType.ToString());
            stringBuilder.Append("TargetType: "); stringBuilder.AppendLine(this.TargetType.ToString());

            if (this.RemRelation != null && this.RemRelation.Nodes2IDs != null && this.RemRelation.Nodes2IDs.Count > 0) {
                foreach (var nodes2IdNodes in this.RemRelation.Nodes2IDs)
                {
                    stringBuilder.Append("MonitorID: "); stringBuilder.AppendLine(nodes2IdNodes.Key);
                    foreach (var nodeID in nodes2IdNodes.Value)
                    {
                        stringBuilder.Append("         :"); stringBuilder.Append("RecordID: "); stringBuilder.AppendLine(nodeID);
                    }
                }
            }
            else
            {
                stringBuilder.AppendLine("Not found");
            }

            return stringBuilder.ToString();
        }
    }
}
