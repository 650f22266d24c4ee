// Stands in for Pidgin.Expression's OperatorTableRow: the operators of one precedence level.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pidgin.Expression
{
    public class OperatorTableRow<TToken, T>
    {
        internal IEnumerable<Parser<TToken, Func<T, T>>> PrefixOps { get; }

        internal IEnumerable<Parser<TToken, Func<T, T, T>>> InfixLOps { get; }

        internal OperatorTableRow(IEnumerable<Parser<TToken, Func<T, T>>> prefixOps, IEnumerable<Parser<TToken, Func<T, T, T>>> infixLOps)
        {
            PrefixOps = prefixOps;
            InfixLOps = infixLOps;
        }

        public OperatorTableRow<TToken, T> And(OperatorTableRow<TToken, T> otherRow) =>
            new OperatorTableRow<TToken, T>(PrefixOps.Concat(otherRow.PrefixOps), InfixLOps.Concat(otherRow.InfixLOps));
    }
}
