/*
 * Groups a required first operand with further operands, each wrapped in a
 * LogicalOperandFilterNode that carries its operator.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes
{
    internal sealed class LogicalCollectionFilterNode : FilterNode
    {
        public FilterNode FirstOperand { get; }

        private readonly List<FilterNode> _operands = new List<FilterNode>();

        /// <summary>
        /// Lazily yields FirstOperand and then the added operands in insertion order; calling Add
        /// while this is being enumerated makes the list enumerator throw.
        /// </summary>
        public IEnumerable<FilterNode> GetOperands()
        {
            yield return FirstOperand;

            foreach (var operand in _operands)
            {
                yield return operand;
            }
        }

        public bool IsClosed { get; private set; }

        public LogicalCollectionFilterNode(FilterNode firstOperand)
        {
            FirstOperand = firstOperand ?? throw new ArgumentNullException(nameof(firstOperand));
        }

        public void Add(LogicalOperandFilterNode operand)
        {
            _operands.Add(operand);
        }

        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Only sets IsClosed; Add does not check the flag, and nothing clears it.
        /// </summary>
        public void Close()
        {
            IsClosed = true;
        }
    }
}
