using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CalnoRix.DrateVio.Lib.Rules
{
    /// <summary>
    /// The conditions of a rule, kept as XML in the check's settings.
    /// </summary>
    public class RuleExpressionsCollection
    {
        private static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(RuleExpressionsCollection));

        public RuleExpressionsCollection()
        {
            RuleExpressions = new List<RuleExpressionBase>();
        }

        public List<RuleExpressionBase> RuleExpressions { get; set; }

        public string Serialize()
        {
            using (var writer = new StringWriter())
            {
                s_Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Empty or missing XML gives no conditions (null), so the rule always holds.
        /// </summary>
        public static RuleExpressionsCollection Deserialize(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            using (var reader = new StringReader(xml))
                return (RuleExpressionsCollection)s_Serializer.Deserialize(reader);
        }
    }
}
