/*
 * Turns a text filter such as `Size -gt 10 gb and not (Name -match "x")` into a tree of filter
 * nodes. Small token parsers for keywords, operators, values and property names build two
 * comparison forms: one for numbers and memory sizes, and one for strings and null. A Pidgin
 * expression table combines these with not, and and or. Chains of and/or are flattened into one
 * LogicalCollectionFilterNode that each further operator extends while it stays open, and
 * parentheses close a collection so that later operators start a new one. ParseOrThrow runs the
 * whole grammar and fails if any text is left over.
 */
using System;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.PropertyValueNodes;
using Pidgin;
using Pidgin.Expression;


namespace ZalriVio.PowerShell.Common.TriggerFilterParser
{
    internal static class FilterParser
    {
        /// <summary>
        /// Whitespace before and after the whole filter is skipped, and a parse failure surfaces as
        /// Pidgin's ParseException.
        /// </summary>
        public static FilterNode ParseOrThrow(string filter) => TokenParser(ExpressionParser).ParseOrThrow(filter);
        /// <summary>
        /// Both and and or go through this combiner, so "a and b or c" yields one collection
        /// holding a, then (b, And), then (c, Or), rather than a nested tree; each operand keeps
        /// its own operator.
        /// </summary>
        private static Parser<char, Func<FilterNode, FilterNode, FilterNode>> LogicalParser(Parser<char, FilterLogicalOperator> op) =>
            op.Select<Func<FilterNode, FilterNode, FilterNode>>(operation => (left, right) =>
            {
                var leftCollection = left as LogicalCollectionFilterNode;
                // A closed collection, which comes from parentheses, is not extended; it becomes
                // the first operand of a fresh collection instead.
                var collectionNode = leftCollection != null && !leftCollection.IsClosed ? leftCollection : new LogicalCollectionFilterNode(left);
                collectionNode.Add(new LogicalOperandFilterNode(right, operation));

                return collectionNode;
            });

        private static Parser<char, Func<FilterNode, FilterNode>> NegationParser(Parser<char, Unit> parser) =>
            Parser.Map<char, Unit, Func<FilterNode, FilterNode>>(_ => expression => new NegationFilterNode(expression), parser);

        /// <summary>
        /// The lookahead stops a property name that begins with "not", such as "notes", from being
        /// read as the negation keyword.
        /// </summary>
        private static readonly Parser<char, Func<FilterNode, FilterNode>> NotParser =
            NegationParser(TokenParser(Parser.CIString("not").Before(Parser.Not(Parser.LetterOrDigit))).IgnoreResult());

        private static readonly Parser<char, Func<FilterNode, FilterNode, FilterNode>> AndParser =
            LogicalParser(TokenParser(Parser.CIString("and")).ThenReturn(FilterLogicalOperator.And));

        private static readonly Parser<char, Func<FilterNode, FilterNode, FilterNode>> OrParser =
            LogicalParser(TokenParser(Parser.CIString("or")).ThenReturn(FilterLogicalOperator.Or));

        /// <summary>
        /// Each operator keyword is case-insensitive, so "-EQ" and "-eq" match alike. The Try
        /// inside TokenParser lets a failed attempt, such as "-ge" on "-gt", back up so the next
        /// alternative sees the whole text.
        /// </summary>
        private static readonly Parser<char, FilterComparisonOperator> EqualParser =
            TokenParser(Parser.CIString("-eq")).ThenReturn(FilterComparisonOperator.Equal);
        private static readonly Parser<char, FilterComparisonOperator> GreaterThanOrEqualParser =
            TokenParser(Parser.CIString("-ge")).ThenReturn(FilterComparisonOperator.GreaterThanOrEqual);
        private static readonly Parser<char, FilterComparisonOperator> LessThanOrEqualParser =
            TokenParser(Parser.CIString("-le")).ThenReturn(FilterComparisonOperator.LessThanOrEqual);
        private static readonly Parser<char, FilterComparisonOperator> GreaterThanParser =
            TokenParser(Parser.CIString("-gt")).ThenReturn(FilterComparisonOperator.GreaterThan);
        private static readonly Parser<char, FilterComparisonOperator> LessThanParser =
            TokenParser(Parser.CIString("-lt")).ThenReturn(FilterComparisonOperator.LessThan);
        private static readonly Parser<char, FilterComparisonOperator> RegExpParser =
            TokenParser(Parser.CIString("-match")).ThenReturn(FilterComparisonOperator.Regexp);

        /// <summary>
        /// Only these five operators accept numeric or memory values; "-match" is missing here and
        /// is accepted only by the string comparison.
        /// </summary>
        private static readonly Parser<char, FilterComparisonOperator> NumericComparisonOperatorParser =
            TokenParser(
                EqualParser
                    .Or(GreaterThanOrEqualParser)
                    .Or(LessThanOrEqualParser)
                    .Or(GreaterThanParser)
                    .Or(LessThanParser));

        private static readonly Parser<char, FilterComparisonOperator> MatchingComparisonOperatorParser =
            TokenParser(EqualParser.Or(RegExpParser));

        /// <summary>
        /// Values are double-quoted, and a doubled quote inside stands for one quote, so "a""b"
        /// yields a"b. The Try lets a lone closing quote end the loop instead of failing it.
        /// </summary>
        public static readonly Parser<char, ValueFilterNode> StringValueParser =
            Parser.Map<char, string, ValueFilterNode>(value => new StringValueFilterNode(value),
                TokenParser(Parser.ManyString(Parser.Try(Parser.String("\"\""))
                    .ThenReturn('"')
                    .Or(Parser.AnyCharExcept('\"')))
                .Between(Parser.Char('\"'))));

        /// <summary>
        /// Rejecting a trailing letter refuses "1.5gb" rather than reading 1.5 followed by stray
        /// text. Whole numbers with a unit never reach here: the memory parser is tried first.
        /// </summary>
        private static readonly Parser<char, ValueFilterNode> FloatingValueParser =
            Parser.Map<char, double, ValueFilterNode>(value => new FloatingPointNumberFilterNode(value),
                    Parser.Real)
            .Before(Parser.Not(Parser.Letter));

        /// <summary>
        /// The longer "ps" form is tried first so that "10 kbps" is not left with "ps" after "kb"
        /// matches; both forms give the same unit.
        /// </summary>
        private static readonly Parser<char, MemoryUnit> KilobytesParser = TokenParser(Parser.Try(Parser.CIString("kbps")).Or(Parser.CIString("kb")).ThenReturn(MemoryUnit.Kb));
        private static readonly Parser<char, MemoryUnit> GigabytesParser = TokenParser(Parser.Try(Parser.CIString("gbps")).Or(Parser.CIString("gb")).ThenReturn(MemoryUnit.Gb));
        private static readonly Parser<char, MemoryUnit> MegabytesParser = TokenParser(Parser.Try(Parser.CIString("mbps")).Or(Parser.CIString("mb")).ThenReturn(MemoryUnit.Mb));

        private static readonly Parser<char, MemoryUnit> MemoryTypeParser =
            KilobytesParser
                .Or(GigabytesParser)
                .Or(MegabytesParser);

        /// <summary>
        /// Reads a whole number, optional spaces, then a unit, so "10 gb" becomes value 10 with Gb.
        /// The label replaces the expected-input text in error messages when no unit follows.
        /// </summary>
        private static readonly Parser<char, ValueFilterNode> MemoryValueParser =
            Parser.Map<char, long, MemoryUnit, ValueFilterNode>((value, type) =>
                    new MemoryValueFilterNode(value, type),
                    Parser.LongNum.Before(Parser.SkipWhitespaces), MemoryTypeParser)
                .Labelled("Use 'gb', 'mb', 'kb', empty space");

        /// <summary>
        /// Matched case-insensitively, so "NULL" also yields a NullValueFilterNode.
        /// </summary>
        private static readonly Parser<char, ValueFilterNode> NullValueParser =
            Parser.Map<char, Unit, ValueFilterNode>(_=> new NullValueFilterNode(),
                TokenParser(Parser.CIString("null").IgnoreResult()));

        /// <summary>
        /// The memory form is tried first under Try. On "1.5" it reads 1, fails at the missing unit
        /// and backs up, so the floating form then reads 1.5.
        /// </summary>
        private static readonly Parser<char, ValueFilterNode> NumericComparedValueParser =
            TokenParser(Parser.Try(MemoryValueParser)
            .Or(FloatingValueParser));

        private static readonly Parser<char, ValueFilterNode> MatchingValueParser =
            TokenParser(StringValueParser.Or(NullValueParser));

        /// <summary>
        /// A name starts with a letter and may contain letters, digits, '_' and '-'. Because '-'
        /// belongs to names, "Size-gt" would be read whole as one name; the required whitespace
        /// after the name is what separates it from the operator.
        /// </summary>
        private static readonly Parser<char, string>
            PropertyNameParser = TokenParser(Parser.Letter.Then(Parser.ManyString(Parser.OneOf(
                    Parser.Try(Parser.LetterOrDigit),
                    Parser.Try(Parser.Char('_')),
                    Parser.Char('-')
                )), (c, s) => c + s)
                .Before(Parser.Whitespace));

        /// <summary>
        /// Tried before the string form in the expression. "Name -eq \"x\"" fails here at the value
        /// and falls back to StringComparisonParser, while "Size -gt null" fits neither form.
        /// </summary>
        private static readonly Parser<char, FilterNode> ComparisonParser =
            Parser.Map<char, string, FilterComparisonOperator, ValueFilterNode, FilterNode>(
                (field, @operator, value) => new ComparisonFilterNode(field, @operator, value),
                PropertyNameParser, NumericComparisonOperatorParser, NumericComparedValueParser);

        private static readonly Parser<char, FilterNode> StringComparisonParser =
            Parser.Map<char, string, FilterComparisonOperator, ValueFilterNode, FilterNode>(
                (field, @operator, value) => new ComparisonFilterNode(field, @operator, value),
                PropertyNameParser, MatchingComparisonOperatorParser, MatchingValueParser);

        /// <summary>
        /// Try makes every token all-or-nothing, which the alternatives throughout rely on for
        /// backtracking; whitespace on either side is optional.
        /// </summary>
        private static Parser<char, T> TokenParser<T>(Parser<char, T> token) => Parser.Try(token).Between(Parser.SkipWhitespaces);
        private static Parser<char, string> TokenParser(string token) => TokenParser(Parser.String(token));
        /// <summary>
        /// Closing the collection after ")" keeps "(a and b) or c" as two levels; without it, the
        /// outer or would append c to the inner group.
        /// </summary>
        private static Parser<char, T> ParenthesizedParser<T>(Parser<char, T> parser) =>
            parser.Between(TokenParser("("), TokenParser(")")).Select(x =>
            {
                if (x is LogicalCollectionFilterNode collectionNode)
                {
                    collectionNode.Close();
                }
                return x;
            });

        /// <summary>
        /// Terms are the two comparison forms and a parenthesized recursive expression. The first
        /// operator row binds tighter, so "not a and b" negates only a; and and or share the second
        /// row with equal precedence, grouping left. The end-of-input check applies only to the
        /// outermost expression, not to the recursive one inside parentheses.
        /// </summary>
        private static readonly Parser<char, FilterNode> ExpressionParser =
            Pidgin.Expression.ExpressionParser.Build<char, FilterNode>(expression =>
                (Parser.OneOf(
                    Parser.Try(ComparisonParser),
                    Parser.Try(StringComparisonParser),
                    ParenthesizedParser(expression)),
                new[]
                {
                    Operator.Prefix(NotParser),
                    Operator.InfixL(AndParser)
                        .And(Operator.InfixL(OrParser))
                })).Before(Parser.Not(Parser.AnyCharExcept()));
    }
}
