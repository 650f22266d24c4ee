using System.Collections.Generic;
using CalnoRix.General;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// An LDAP filter over a record's properties, as triggers, views and counter categories write
    /// it: "(&amp;(sName=calc*)(CPU&gt;50))".
    /// </summary>
    public class RecordLDAPFilter : sxLDAPQueryString<ZalriVioBaseRecord, RecordLDAPQueryNode>
    {
        public RecordLDAPFilter(string sLDAPString, IDictionary<string, bool> expressions = null, bool regexCanBeTransformed = false)
            : base(sLDAPString, expressions, regexCanBeTransformed)
        {
        }

        /// <summary>
        /// The conditions and operators directly under the filter's top node.
        /// </summary>
        public List<sxLDAPQueryNode<ZalriVioBaseRecord>> GetChildren()
        {
            return root.GetChildren();
        }
    }

    public class RecordLDAPQueryNode : sxLDAPQueryNode<ZalriVioBaseRecord>
    {
        protected override string GetInstanceValue(ZalriVioBaseRecord instance)
        {
            return RecordLDAPFromQueryNode.GetPropertyString(instance?.Properties, _sAttribute);
        }
    }
}
