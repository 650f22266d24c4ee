using System.Xml.Serialization;

namespace CalnoRix.DrateVio.Lib.Rules
{
    /// <summary>
    /// A condition of a rule; logic ("and", "or") joins it to the conditions before it.
    /// </summary>
    [XmlInclude(typeof(RuleExpression))]
    [XmlInclude(typeof(RuleExpressionGroup))]
    public abstract class RuleExpressionBase
    {
        [XmlAttribute]
        public string logic { get; set; }
    }
}
