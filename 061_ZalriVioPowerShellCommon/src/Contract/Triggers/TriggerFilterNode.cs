/*
 * Recursive filter-tree node. A leaf holds an ExpressionDescriptor, while an inner node groups
 * ChildNodes under a LogicalOperator, and IsNegation flags negation.
 */
using System.Collections.Generic;
namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ZalriVio.PowerShell.Common.Helpers;

    public class TriggerFilterNode
    {
        /// <summary>
        /// For leaf node only. 
        /// </summary>
        public FilterNodeExpressionDescriptor ExpressionDescriptor { get; set; }
        public bool IsNegation { get; set; }
        public LogicalOperator LogicalOperator { get; set; }
        public List<TriggerFilterNode> ChildNodes { get; set; }

        public override string ToString()
        {
            // Delegates to JsonConvertHelper.SerializeObject for a text form of this node.
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
