// Stands in for Pidgin.Expression's Operator: makes operator-table rows from operator parsers.
using System;

namespace Pidgin.Expression
{
    public static class Operator
    {
        public static OperatorTableRow<TToken, T> Prefix<TToken, T>(Parser<TToken, Func<T, T>> opParser) =>
            new OperatorTableRow<TToken, T>(new[] { opParser }, new Parser<TToken, Func<T, T, T>>[0]);

        public static OperatorTableRow<TToken, T> InfixL<TToken, T>(Parser<TToken, Func<T, T, T>> opParser) =>
            new OperatorTableRow<TToken, T>(new Parser<TToken, Func<T, T>>[0], new[] { opParser });
    }
}
