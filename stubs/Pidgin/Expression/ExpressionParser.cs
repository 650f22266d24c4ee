// Stands in for Pidgin.Expression's ExpressionParser: builds a parser of terms joined by the
// operators of a table whose rows go from the tightest binding to the loosest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pidgin.Expression
{
    public static class ExpressionParser
    {
        public static Parser<TToken, T> Build<TToken, T>(
            Func<Parser<TToken, T>, (Parser<TToken, T> term, IEnumerable<OperatorTableRow<TToken, T>> operatorTable)> buildExpressionParsers)
        {
            Parser<TToken, T> expression = null;
            var (term, operatorTable) = buildExpressionParsers(Parser.Rec(() => expression));
            expression = operatorTable.Aggregate(term, AddRow);
            return expression;
        }

        private static Parser<TToken, T> AddRow<TToken, T>(Parser<TToken, T> operand, OperatorTableRow<TToken, T> row)
        {
            if (row.PrefixOps.Any())
            {
                var prefix = Parser.OneOf(row.PrefixOps.ToArray());
                operand = prefix.Then(operand, (op, value) => op(value)).Or(operand);
            }
            if (row.InfixLOps.Any())
            {
                operand = LeftAssociative(operand, Parser.OneOf(row.InfixLOps.ToArray()));
            }
            return operand;
        }

        private static Parser<TToken, T> LeftAssociative<TToken, T>(Parser<TToken, T> operand, Parser<TToken, Func<T, T, T>> op) =>
            new Parser<TToken, T>((input, position) =>
            {
                var left = operand.Parse(input, position);
                while (left.Success)
                {
                    var @operator = op.Parse(input, left.Position);
                    if (!@operator.Success)
                    {
                        return @operator.Position == left.Position ? left : @operator.Cast<T>();
                    }
                    var right = operand.Parse(input, @operator.Position);
                    if (!right.Success)
                    {
                        return right;
                    }
                    left = Result<T>.Ok(@operator.Value(left.Value, right.Value), right.Position);
                }
                return left;
            });
    }
}
