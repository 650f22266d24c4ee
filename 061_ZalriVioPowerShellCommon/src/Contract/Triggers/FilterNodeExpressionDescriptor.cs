using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    /// <summary>
    /// Leaf expression of a filter tree, referenced from TriggerFilterNode.ExpressionDescriptor.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class FilterNodeExpressionDescriptor
    {
        /// <summary>
        /// Column name for the expression.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string Column { get; set; }

        /// <summary>
        /// Expression matching value.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string Value { get; set; }

        /// <summary>
        /// Filter comparison operator.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public ComparisonOperator ComparisonOperator { get; set; }

        /// <summary>
        /// If TRUE, expression would be handled as a .NET regular expression.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public bool IsRegex { get; set; }
    }
}
