/*
 * Turns a parsed filter-node tree into TriggerFilterNode descriptors by visiting it depth-first
 * and keeping partial results on a stack. A comparison pushes a new descriptor, and its value node
 * then fills in that descriptor's value. Negation and logical-operand visits first visit their
 * inner node and then mark whatever it left on top. A collection visit pops each child's result
 * into a new parent, so every complete subtree leaves one net entry. FilterNodes is read after the
 * root has been visited.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes;


namespace ZalriVio.PowerShell.Common.TriggerFilterParser
{
    internal class BuildingFilterNodeDescriptorVisitor : IFilterNodeVisitor
    {
        public TriggerFilterNode[] FilterNodes
        {
            get
            {
                // Zero entries means no root was visited, and any count above one means entries
                // were left over.
                if (_stack.Count != 1) { throw new InvalidOperationException("Failed to parse filter expression"); }

                // A root collection is unwrapped into its children unless negated, and a lone comparison comes
                // back as a one-element array.
                return _stack.Peek().ChildNodes == null || _stack.Peek().IsNegation
                    ? _stack.ToArray()
                    : _stack.Peek().ChildNodes.ToArray();
            }
        }

        /// <summary>
        /// Value visits write into the descriptor on top of the stack, so they must run right after
        /// the owning comparison pushes it; with an empty stack, Peek throws
        /// InvalidOperationException.
        /// </summary>
        public void Visit(StringValueFilterNode filterNode)
        {
            _stack.Peek().ExpressionDescriptor.Value = filterNode.Value;
        }

        public void Visit(NullValueFilterNode filterNode)
        {
            _stack.Peek().ExpressionDescriptor.Value = null;
        }

        public void Visit(MemoryValueFilterNode filterNode)
        {
            _stack.Peek().ExpressionDescriptor.Value = filterNode.Value.ToString();
        }

        public void Visit(FloatingPointNumberFilterNode filterNode)
        {
            // Invariant culture keeps '.' as the decimal separator, so 2.5 becomes "2.5" even
            // where the current culture would write "2,5".
            _stack.Peek().ExpressionDescriptor.Value =
                filterNode.Value.ToString(CultureInfo.InvariantCulture);
        }

        public void Visit(ComparisonFilterNode filterNode)
        {
            var newNode = new TriggerFilterNode
            {
                ExpressionDescriptor = new FilterNodeExpressionDescriptor
                {
                    Column = filterNode.Property
                }
            };
            // Regexp has no operator of its own: it maps to Equal with IsRegex set.
            switch (filterNode.FilterComparisonOperator)
            {
                case FilterComparisonOperator.Equal:
                    newNode.ExpressionDescriptor.ComparisonOperator = ComparisonOperator.Equal;
                    break;
                case FilterComparisonOperator.Regexp:
                    newNode.ExpressionDescriptor.ComparisonOperator = ComparisonOperator.Equal;
                    newNode.ExpressionDescriptor.IsRegex = true;
                    break;
                case FilterComparisonOperator.GreaterThan:
                    newNode.ExpressionDescriptor.ComparisonOperator = ComparisonOperator.GreaterThan;
                    break;
                case FilterComparisonOperator.LessThan:
                    newNode.ExpressionDescriptor.ComparisonOperator = ComparisonOperator.LessThan;
                    break;
                case FilterComparisonOperator.GreaterThanOrEqual:
                    newNode.ExpressionDescriptor.ComparisonOperator =
                        ComparisonOperator.GreaterThanOrEqual;
                    break;
                case FilterComparisonOperator.LessThanOrEqual:
                    newNode.ExpressionDescriptor.ComparisonOperator = ComparisonOperator.LessThanOrEqual;
                    break;
                default:
                    throw new NotSupportedException($"Not supported comparison operator {filterNode.FilterComparisonOperator}");
            }
            
            // Pushed before the value is visited, because value visits write to whatever is on
            // top.
            _stack.Push(newNode);
            filterNode.ValueFilterNode.Accept(this);
        }

        public void Visit(NegationFilterNode filterNode)
        {
            filterNode.NegatedNode.Accept(this);
            // Toggling means a double negation cancels out: not not x ends with IsNegation false.
            // After a collection visit the top is the collection itself, so a negated group is
            // marked as a whole.
            _stack.Peek().IsNegation = !_stack.Peek().IsNegation;
        }

        public void Visit(LogicalOperandFilterNode filterNode)
        {
            filterNode.LogicalNode.Accept(this);
            // The inner node has already left its descriptor on top, so the operator is stored on
            // that child; in a and b, the descriptor for b carries And.
            var stackItemRef = _stack.Peek();
            switch (filterNode.LogicalOperator)
            {
                case FilterLogicalOperator.And:
                    stackItemRef.LogicalOperator = LogicalOperator.And;
                    break;

                case FilterLogicalOperator.Or:
                    stackItemRef.LogicalOperator = LogicalOperator.Or;
                    break;

                default:
                    throw new NotSupportedException($"Not supported logical operator type {filterNode.LogicalOperator}");
            }
        }

        public void Visit(LogicalCollectionFilterNode collectionFilterNode)
        {
            var collectionStackItem = new TriggerFilterNode
            {
                ChildNodes = new List<TriggerFilterNode>()
            };
            // Each child is popped right after its visit, so children never pile up, and the
            // collection is pushed only once all of them are added.
            foreach (var childFilterNode in collectionFilterNode.GetOperands())
            {
                childFilterNode.Accept(this);
                var childNode = _stack.Pop();
                collectionStackItem.ChildNodes.Add(childNode);
            }
            
            _stack.Push(collectionStackItem);
        }

        private readonly Stack<TriggerFilterNode> _stack =
            new Stack<TriggerFilterNode>();
    }
}
