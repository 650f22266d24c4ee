// Stands in for Pidgin's static Parser class: the text parsers and combinators that the trigger
// filter grammar is built from.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Pidgin
{
    public static class Parser
    {
        public static Parser<char, char> Char(char character) => Token(c => c == character, "'" + character + "'");

        public static Parser<char, char> AnyCharExcept(params char[] characters) =>
            Token(c => !characters.Contains(c), characters.Length == 0 ? "any character" : "a character other than " + new string(characters));

        public static Parser<char, char> Letter { get; } = Token(char.IsLetter, "letter");

        public static Parser<char, char> LetterOrDigit { get; } = Token(char.IsLetterOrDigit, "letter or digit");

        public static Parser<char, char> Whitespace { get; } = Token(char.IsWhiteSpace, "whitespace");

        public static Parser<char, Unit> SkipWhitespaces { get; } =
            new Parser<char, Unit>((input, position) =>
            {
                while (position < input.Count && char.IsWhiteSpace(input[position]))
                {
                    position++;
                }
                return Result<Unit>.Ok(Unit.Value, position);
            });

        public static Parser<char, string> String(string text) => Literal(text, StringComparison.Ordinal);

        public static Parser<char, string> CIString(string text) => Literal(text, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// An optional sign, digits, then an optional fraction and exponent.
        /// </summary>
        public static Parser<char, double> Real { get; } =
            Number(allowFraction: true).Select(text => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));

        public static Parser<char, long> LongNum { get; } =
            Number(allowFraction: false).Select(text => long.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));

        public static Parser<char, string> ManyString(Parser<char, char> parser) =>
            new Parser<char, string>((input, position) =>
            {
                var text = new StringBuilder();
                while (true)
                {
                    var result = parser.Parse(input, position);
                    if (!result.Success)
                    {
                        return result.Position == position ? Result<string>.Ok(text.ToString(), position) : result.Cast<string>();
                    }
                    text.Append(result.Value);
                    position = result.Position;
                }
            });

        public static Parser<TToken, T> Try<TToken, T>(Parser<TToken, T> parser) =>
            new Parser<TToken, T>((input, position) =>
            {
                var result = parser.Parse(input, position);
                return result.Success ? result : Result<T>.Fail(position, result.Expected);
            });

        /// <summary>
        /// Succeeds, taking nothing, where the parser fails without taking input.
        /// </summary>
        public static Parser<TToken, Unit> Not<TToken, T>(Parser<TToken, T> parser) =>
            new Parser<TToken, Unit>((input, position) =>
            {
                var result = parser.Parse(input, position);
                if (!result.Success && result.Position == position)
                {
                    return Result<Unit>.Ok(Unit.Value, position);
                }
                return Result<Unit>.Fail(result.Position, "not " + (result.Expected ?? "this"));
            });

        public static Parser<TToken, T> OneOf<TToken, T>(params Parser<TToken, T>[] parsers) =>
            parsers.Skip(1).Aggregate(parsers[0], (choice, next) => choice.Or(next));

        public static Parser<TToken, R> Map<TToken, T1, R>(Func<T1, R> func, Parser<TToken, T1> parser1) =>
            parser1.Select(func);

        public static Parser<TToken, R> Map<TToken, T1, T2, R>(Func<T1, T2, R> func, Parser<TToken, T1> parser1, Parser<TToken, T2> parser2) =>
            parser1.Then(parser2, func);

        public static Parser<TToken, R> Map<TToken, T1, T2, T3, R>(Func<T1, T2, T3, R> func, Parser<TToken, T1> parser1, Parser<TToken, T2> parser2, Parser<TToken, T3> parser3) =>
            parser1.Then(parser2, (a, b) => (a, b)).Then(parser3, (ab, c) => func(ab.a, ab.b, c));

        internal static Parser<TToken, T> Rec<TToken, T>(Func<Parser<TToken, T>> parser) =>
            new Parser<TToken, T>((input, position) => parser().Parse(input, position));

        private static Parser<char, char> Token(Func<char, bool> predicate, string expected) =>
            new Parser<char, char>((input, position) =>
                position < input.Count && predicate(input[position])
                    ? Result<char>.Ok(input[position], position + 1)
                    : Result<char>.Fail(position, expected));

        /// <summary>
        /// Takes the characters that match; a partial match fails where it stopped.
        /// </summary>
        private static Parser<char, string> Literal(string text, StringComparison comparison) =>
            new Parser<char, string>((input, position) =>
            {
                for (var i = 0; i < text.Length; i++)
                {
                    if (position + i >= input.Count ||
                        string.Compare(input[position + i].ToString(), text[i].ToString(), comparison) != 0)
                    {
                        return Result<string>.Fail(position + i, "\"" + text + "\"");
                    }
                }
                return Result<string>.Ok(new string(input.Skip(position).Take(text.Length).ToArray()), position + text.Length);
            });

        private static Parser<char, string> Number(bool allowFraction) =>
            new Parser<char, string>((input, position) =>
            {
                var end = position;
                if (end < input.Count && (input[end] == '-' || input[end] == '+'))
                {
                    end++;
                }
                var digitsStart = end;
                end = SkipDigits(input, end);
                if (end == digitsStart)
                {
                    return Result<string>.Fail(end, "number");
                }
                if (allowFraction)
                {
                    if (end + 1 < input.Count && input[end] == '.' && char.IsDigit(input[end + 1]))
                    {
                        end = SkipDigits(input, end + 1);
                    }
                    if (end < input.Count && (input[end] == 'e' || input[end] == 'E'))
                    {
                        var exponent = end + 1;
                        if (exponent < input.Count && (input[exponent] == '-' || input[exponent] == '+'))
                        {
                            exponent++;
                        }
                        if (exponent < input.Count && char.IsDigit(input[exponent]))
                        {
                            end = SkipDigits(input, exponent);
                        }
                    }
                }
                return Result<string>.Ok(new string(input.Skip(position).Take(end - position).ToArray()), end);
            });

        private static int SkipDigits(System.Collections.Generic.IReadOnlyList<char> input, int position)
        {
            while (position < input.Count && char.IsDigit(input[position]))
            {
                position++;
            }
            return position;
        }
    }
}
