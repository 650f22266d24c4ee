using System.Xml.Serialization;

namespace CalnoRix.DrateVio.Lib.Rules
{
    /// <summary>
    /// Compares a template property with a value through an operator of the property's model,
    /// for example Prop "ServiceName", Operator "StartsWith", Value "Win".
    /// </summary>
    public class RuleExpression : RuleExpressionBase
    {
        [XmlAttribute]
        public string Prop { get; set; }

        [XmlAttribute]
        public string Operator { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
