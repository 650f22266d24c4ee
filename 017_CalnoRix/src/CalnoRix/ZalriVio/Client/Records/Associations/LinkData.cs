/*
 * Groups records by the values of the property that one association join reads. It creates one
 * LinkMembers entry per distinct value, with values compared ignoring case.
 */
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class LinkData
    {
        private NamedAssoicationJoinDescriptor _Link;
        private Dictionary<string, LinkMembers> _Values = new Dictionary<string, LinkMembers>(StringComparer.OrdinalIgnoreCase);

        public LinkData( NamedAssoicationJoinDescriptor l ) {
            Link = l;
        }

        public NamedAssoicationJoinDescriptor Link {
            get { return _Link; }
            set { _Link = value; }
        }

        public Dictionary<string, LinkMembers> Values {
            get { return _Values; }
            set { _Values = value; }
        }

        public void Append(ZalriVioRecordData data) {
            // A record whose TableName equals Table1 is read through Property1. Every other table,
            // not only Table2, uses Property2.
            string attr = Link.Table1 == data.TableName ? Link.Property1 : Link.Property2;

            string values = Convert.ToString(data.GetPropertyValueOrDefault(attr, string.Empty));

            // One property may hold several values separated by CR, LF or semicolons. "A;B\r\nA"
            // yields A, B, A, and the second A reaches the same LinkMembers, which skips that
            // record the second time.
            foreach (string value in values.Split(new char[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                if (string.IsNullOrEmpty(value)) {
                    continue;
                }

                LinkMembers members;

                if (!Values.TryGetValue(value, out members)) {
                    members = new LinkMembers(value);
                    Values[value] = members;
                }

                members.Append(data);
            }
        }
    }
}
