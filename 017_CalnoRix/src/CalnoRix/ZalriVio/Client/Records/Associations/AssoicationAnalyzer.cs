/*
 * Checks how records from several tables join through named associations. Descriptors are added
 * first, then PrepareLinks indexes every join link under both of its table names and gives each
 * link its own LinkData accumulator. Records are then fed through Append, often from the lazy
 * sequence Flatten builds out of a computer snapshot. Analyze summarises each link's accumulated
 * values into a report. PrepareLinks must run after all Add calls and before Append or Analyze,
 * because both look up myassociatedLinks by link.
 */
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriVio.Configuration.Client;
using libSecureStream;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Downstream.Client;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class AssoicationAnalyzer
    {
        private readonly List<NamedAssociationDescriptor> myassociations = new List<NamedAssociationDescriptor>();
        /// <summary>
        /// Maps a table name to every link that has that table on either side, so a record reaches
        /// all joins touching its table.
        /// </summary>
        private readonly Dictionary<string, List<NamedAssoicationJoinDescriptor>> mylinks = new Dictionary<string, List<NamedAssoicationJoinDescriptor>>();
        /// <summary>
        /// Filled only by PrepareLinks; until then lookups in Append and Analyze throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<NamedAssoicationJoinDescriptor, LinkData> myassociatedLinks = new Dictionary<NamedAssoicationJoinDescriptor, LinkData>();
        public AssoicationAnalyzer()
        {
        }
        

        public void Add(NamedAssociationDescriptor assoc)
        {
            myassociations.Add(assoc);
        }

        public void PrepareLinks()
        {
           var links = myassociations.SelectMany(c => c.Links).ToArray();

           // Indexing by Table1 and then Table2 lets a table appearing on either end of a join
           // find the link.
           MergeLinks(links.GroupBy(c => c.Table1));
           MergeLinks(links.GroupBy(c => c.Table2));


           myassociatedLinks = links.ToDictionary(c => c, c => new LinkData(c));
        }

        private void MergeLinks(IEnumerable<IGrouping<string, NamedAssoicationJoinDescriptor>> groups)
        {
            foreach (var c in groups)
            {
                List<NamedAssoicationJoinDescriptor> existing;

                if (mylinks.TryGetValue(c.Key, out existing))
                {
                    existing.AddRange(c);
                }
                else
                {
                    // ToList copies the grouping, so later AddRange calls for other keys extend an
                    // independent list.
                    mylinks[c.Key] = c.ToList();
                }
            }
        }


        public void Append(ZalriVioRecordData data)
        {
            List<NamedAssoicationJoinDescriptor> links;
            // Records from tables that no association mentions are ignored.
            if (!this.mylinks.TryGetValue(data.TableName, out links)) return;

            var res = links.Select(c => myassociatedLinks[c]).ForEach(c => c.Append(data));
        }

        public void Analyze(string file = null)
        {
            var report = new StringBuilder();
            foreach (var as1 in myassociations)
            {
                foreach (var l in as1.Links)
                {
                    var asl = myassociatedLinks[l].Values.Values;
                    // Only value entries holding more than one record count as join matches and
                    // feed the member totals.
                    var withvals = asl.Where(c => c.Count > 1).ToArray();
                    var haveCollisions = asl.Where(c => c.HasCollisions).Count();
                    var withduplicates = asl.Where(c => c.Count > 0).Count();

                    // Members are deduplicated by RecordId, keeping the first, then counted per
                    // table; for example R1(A), R1(A), R2(B) gives "A: 1,B: 1".
                    var dict = withvals.SelectMany(c => c.GetMembers()).GroupBy(c => c.RecordId).ToDictionary(c => c.Key, c => c.First()).Values.GroupBy(c => c.TableName).ToDictionary(c => c.Key, c => c.Count());

                    var members = string.Join(",", dict.Select(c => $"{c.Key}: {c.Value}").ToArray());

                    // The association key is left-aligned and padded to 75 characters so the
                    // columns line up.
                    report.AppendLine($"{AssociationExtensions.ToAssociationKey(l, as1.Name),-75}:distinct_values: {withvals.Length}\t duplicates: {haveCollisions}\t members: {members}");
                }
            }


            System.Console.WriteLine(report.ToString());
            // The report always goes to the console but is written to a file only when a path is
            // given and there is text.
            if (file != null && report.Length > 0)
            {
                SecureStream.WriteAllText(file, report.ToString());
            }
        }

        /// <summary>
        /// The sequence is lazy: the FQDN property is set on the machine record only when
        /// enumeration reaches it.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> Flatten(ComputerSnapshot snapshot)
        {
            if (snapshot.Machine != null)
            {
                //fix fqdn
                var name =snapshot.Machine.GetPropertyValueOrDefault(nameof(FillComputerEntryV1.sName), null);
                var domain = snapshot.Machine.GetPropertyValueOrDefault(nameof(FillComputerEntryV1.sPrimaryDnsDomain), null);
                if (name != null && domain != null)
                {
                    // For example, name "host" and domain "corp.local" give "host.corp.local".
                    snapshot.Machine.AddOrUpdateProperty("FQDN", $"{name}.{domain}");
                }
                yield return snapshot.Machine;
            }

            //sessions
            if (snapshot.Sessions != null)
            {
                foreach (var item in snapshot.Sessions)
                {
                    yield return item;
                }
            }

            if (snapshot.ExtentionData != null)
            {
                foreach (RecordTableData typeData in snapshot.ExtentionData)
                {
                    foreach (ZalriVioRecordData typeDatum in typeData.Records)
                    {
                        yield return typeDatum;
                    }
                }
            }

        }
    }
}
