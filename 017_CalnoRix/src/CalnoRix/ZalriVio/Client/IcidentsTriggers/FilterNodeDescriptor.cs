using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    /// <summary>
    /// One node of a trigger filter tree: either a condition such as "!CPU&gt;=80" (the text that
    /// IncidentTriggerHelper.BuildExpression writes) or a collection of child nodes. Each child's
    /// Connective tells how it joins the children before it, read from left to right.
    /// The stored XML form of a filter stands nowhere in the sources, so a trigger's Filter text is
    /// this class written by XmlSerializer over its own members; FromXml reads it back.
    /// </summary>
    [XmlRoot("FilterNodeDescriptor")]
    public class FilterNodeDescriptor
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FilterNodeDescriptor));

        public FilterNodeDescriptor()
        {
            Childrens = new Collection<FilterNodeDescriptor>();
            Expression = string.Empty;
        }

        public FilterNodeDescriptor(int connective, int negation, bool isCollection, string expression, bool isRegex)
            : this()
        {
            Connective = connective;
            Negation = negation;
            IsCollection = isCollection;
            Expression = expression ?? string.Empty;
            IsRegex = isRegex;
        }

        /// <summary>
        /// eLogicalConnectives value: 0 And, 1 Or.
        /// </summary>
        public int Connective { get; set; }

        /// <summary>
        /// eLogicalNegation value: 0 Is, 1 IsNot. A negated condition also carries '!' in its
        /// expression; a negated collection is wrapped in a not.
        /// </summary>
        public int Negation { get; set; }

        public bool IsCollection { get; set; }

        public string Expression { get; set; }

        public bool IsRegex { get; set; }

        public Collection<FilterNodeDescriptor> Childrens { get; private set; }

        public string ToXml()
        {
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null for an empty text, so callers can tell "no filter" from a filter.
        /// </summary>
        public static FilterNodeDescriptor FromXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            using (var reader = new StringReader(xml))
            {
                return (FilterNodeDescriptor)Serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The record filter of a stored filter; null when there is no filter.
        /// </summary>
        public static RecordLDAPFilter FilterFromXml(string xml)
        {
            return FromXml(xml)?.CreateFilter();
        }

        /// <summary>
        /// The tree as an LDAP filter, with each condition's regex flag passed on.
        /// </summary>
        public RecordLDAPFilter CreateFilter()
        {
            var expressions = new Dictionary<string, bool>();
            CollectExpressions(this, expressions);
            return new RecordLDAPFilter(ToLDAPString(this) ?? string.Empty, expressions);
        }

        public RecordLDAPFromFilter CreateFromFilter()
        {
            var expressions = new Dictionary<string, bool>();
            CollectExpressions(this, expressions);
            return new RecordLDAPFromFilter(ToLDAPString(this) ?? string.Empty, expressions);
        }

        /// <summary>
        /// Renames each condition's column from its field name to the field's header, for display.
        /// </summary>
        public static string TranslateFields(string xml, List<ZalriVioFieldDescriptor> fields)
        {
            FilterNodeDescriptor root = FromXml(xml);
            if (root == null || fields == null)
            {
                return xml;
            }

            TranslateNode(root, fields);
            return root.ToXml();
        }

        /// <summary>
        /// Readable text of a stored filter, e.g. "CPU is greater than 80 Or (Name equals to calc)".
        /// </summary>
        public static string ToString(string xml)
        {
            FilterNodeDescriptor root = FromXml(xml);
            if (root == null)
            {
                return string.Empty;
            }

            return root.Childrens.Count > 0 ? ChildrenText(root.Childrens) : NodeText(root);
        }

        /// <summary>
        /// Finds the comparison in an expression: CBoffset is where it starts and Topoffset its
        /// length. Without one, CBoffset is the length of the expression and None is returned.
        /// </summary>
        public static eComparationOperator GetComparationOperator(string expression, out int CBoffset, out int Topoffset)
        {
            string operation;
            CBoffset = LocateOperator(expression ?? string.Empty, out operation);
            Topoffset = operation.Length;

            switch (operation)
            {
                case "=": return eComparationOperator.Equal;
                case ">=": return eComparationOperator.GreaterThanOrEqual;
                case "<=": return eComparationOperator.LessThanOrEqual;
                case ">": return eComparationOperator.GreaterThan;
                case "<": return eComparationOperator.LessThan;
                default: return eComparationOperator.None;
            }
        }

        public int GetLocation(string expression, out string operation)
        {
            return LocateOperator(expression ?? string.Empty, out operation);
        }

        /// <summary>
        /// The column before the offset, without the negation mark.
        /// </summary>
        public string GetAttribute(int offset)
        {
            return Expression.Substring(0, offset).TrimStart('!');
        }

        public string GetValue(int offset)
        {
            return offset < Expression.Length ? Expression.Substring(offset) : string.Empty;
        }

        /// <summary>
        /// Splits the expression into column, comparison and value; a collection gives an empty
        /// column, None and a null value.
        /// </summary>
        public string GetColumnName(out eComparationOperator comparationOperator, out string value)
        {
            if (string.IsNullOrEmpty(Expression))
            {
                comparationOperator = eComparationOperator.None;
                value = null;
                return string.Empty;
            }

            int CBoffset, Topoffset;
            comparationOperator = GetComparationOperator(Expression, out CBoffset, out Topoffset);
            value = GetValue(CBoffset + Topoffset);
            return GetAttribute(CBoffset);
        }

        private static int LocateOperator(string expression, out string operation)
        {
            int index = expression.IndexOfAny(new[] { '<', '>', '=' }, expression.Length > 0 ? 1 : 0);
            if (index < 0)
            {
                operation = string.Empty;
                return expression.Length;
            }

            char sign = expression[index];
            bool orEqual = sign != '=' && index + 1 < expression.Length && expression[index + 1] == '=';
            operation = orEqual ? sign + "=" : sign.ToString();
            return index;
        }

        private static string ToLDAPString(FilterNodeDescriptor node)
        {
            if (node.Childrens.Count == 0)
            {
                return string.IsNullOrEmpty(node.Expression) ? null : "(" + node.Expression + ")";
            }

            string result = null;
            foreach (FilterNodeDescriptor child in node.Childrens)
            {
                string part = ToLDAPString(child);
                if (part == null)
                {
                    continue;
                }

                result = result == null
                    ? part
                    : "(" + (child.Connective == (int)eLogicalConnectives.Or ? "|" : "&") + result + part + ")";
            }

            if (result != null && node.IsCollection && node.Negation == (int)eLogicalNegation.IsNot)
            {
                result = "(!" + result + ")";
            }

            return result;
        }

        private static void CollectExpressions(FilterNodeDescriptor node, Dictionary<string, bool> expressions)
        {
            if (node.Childrens.Count == 0 && !string.IsNullOrEmpty(node.Expression))
            {
                bool isRegex;
                expressions.TryGetValue(node.Expression, out isRegex);
                expressions[node.Expression] = isRegex || node.IsRegex;
            }

            foreach (FilterNodeDescriptor child in node.Childrens)
            {
                CollectExpressions(child, expressions);
            }
        }

        private static void TranslateNode(FilterNodeDescriptor node, List<ZalriVioFieldDescriptor> fields)
        {
            if (node.Childrens.Count == 0 && !string.IsNullOrEmpty(node.Expression))
            {
                int CBoffset, Topoffset;
                GetComparationOperator(node.Expression, out CBoffset, out Topoffset);
                string column = node.GetAttribute(CBoffset);
                ZalriVioFieldDescriptor field = fields.FirstOrDefault(f => string.Equals(f.Name, column, System.StringComparison.OrdinalIgnoreCase));
                if (field != null && !string.IsNullOrEmpty(field.Header))
                {
                    string mark = node.Expression.StartsWith("!") ? "!" : string.Empty;
                    node.Expression = mark + field.Header + node.Expression.Substring(CBoffset);
                }
            }

            foreach (FilterNodeDescriptor child in node.Childrens)
            {
                TranslateNode(child, fields);
            }
        }

        private static string ChildrenText(Collection<FilterNodeDescriptor> children)
        {
            var text = new StringBuilder();
            foreach (FilterNodeDescriptor child in children)
            {
                if (text.Length > 0)
                {
                    text.Append(' ').Append((eLogicalConnectives)child.Connective).Append(' ');
                }

                text.Append(NodeText(child));
            }

            return text.ToString();
        }

        /// <summary>
        /// The wording of the configuration converter's log text: "Name equals to calc", "Name does
        /// not equal to calc", "CPU is greater than 80", "CPU is not greater than 80".
        /// </summary>
        private static string NodeText(FilterNodeDescriptor node)
        {
            bool negated = node.Negation == (int)eLogicalNegation.IsNot;
            if (node.Childrens.Count > 0)
            {
                return (negated ? "Not (" : "(") + ChildrenText(node.Childrens) + ")";
            }

            string column = node.GetColumnName(out eComparationOperator comparation, out string value);
            string words = !negated
                ? (comparation == eComparationOperator.Equal ? "" : "is")
                : (comparation == eComparationOperator.Equal ? "does not" : "is not");
            string compare = eComparationOperatorClass.GetComparisonOperatorText(comparation, !negated);

            return string.Join(" ", new[] { column, words, compare, value }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }
}
