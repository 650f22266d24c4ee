// Stands in for Pidgin's Parser<TToken, T>: a parser of a token list that either gives a value or
// fails. A parser that fails after taking input stops an Or from trying the next choice; Try
// gives the input back.
using System;
using System.Collections.Generic;

namespace Pidgin
{
    public class Parser<TToken, T>
    {
        internal delegate Result<T> Run(IReadOnlyList<TToken> input, int position);

        internal readonly Run Parse;

        internal Parser(Run parse)
        {
            Parse = parse;
        }

        public Parser<TToken, U> Select<U>(Func<T, U> selector) =>
            new Parser<TToken, U>((input, position) =>
            {
                var result = Parse(input, position);
                return result.Success ? Result<U>.Ok(selector(result.Value), result.Position) : result.Cast<U>();
            });

        public Parser<TToken, U> ThenReturn<U>(U value) => Select(_ => value);

        public Parser<TToken, Unit> IgnoreResult() => ThenReturn(Unit.Value);

        public Parser<TToken, R> Then<U, R>(Parser<TToken, U> next, Func<T, U, R> selector) =>
            new Parser<TToken, R>((input, position) =>
            {
                var first = Parse(input, position);
                if (!first.Success)
                {
                    return first.Cast<R>();
                }
                var second = next.Parse(input, first.Position);
                return second.Success ? Result<R>.Ok(selector(first.Value, second.Value), second.Position) : second.Cast<R>();
            });

        public Parser<TToken, U> Then<U>(Parser<TToken, U> next) => Then(next, (_, u) => u);

        public Parser<TToken, T> Before<U>(Parser<TToken, U> next) => Then(next, (t, _) => t);

        public Parser<TToken, T> Between<U>(Parser<TToken, U> parser) => Between(parser, parser);

        public Parser<TToken, T> Between<U, V>(Parser<TToken, U> before, Parser<TToken, V> after) =>
            before.Then(this).Before(after);

        public Parser<TToken, T> Or(Parser<TToken, T> other) =>
            new Parser<TToken, T>((input, position) =>
            {
                var first = Parse(input, position);
                if (first.Success || first.Position != position)
                {
                    return first;
                }
                var second = other.Parse(input, position);
                if (second.Success || second.Position != position)
                {
                    return second;
                }
                return Result<T>.Fail(position, first.Expected + " or " + second.Expected);
            });

        public Parser<TToken, T> Labelled(string label) =>
            new Parser<TToken, T>((input, position) =>
            {
                var result = Parse(input, position);
                return result.Success || result.Position != position ? result : Result<T>.Fail(position, label);
            });
    }

    internal struct Result<T>
    {
        public bool Success;
        public T Value;
        // Where the parser stopped: after its value, or where it failed.
        public int Position;
        public string Expected;

        public static Result<T> Ok(T value, int position) => new Result<T> { Success = true, Value = value, Position = position };

        public static Result<T> Fail(int position, string expected) => new Result<T> { Position = position, Expected = expected };

        public Result<U> Cast<U>() => Result<U>.Fail(Position, Expected);
    }

    public static class ParserExtensions
    {
        public static T ParseOrThrow<T>(this Parser<char, T> parser, string input)
        {
            var tokens = input.ToCharArray();
            var result = parser.Parse(tokens, 0);
            if (!result.Success)
            {
                var unexpected = result.Position < tokens.Length ? "'" + tokens[result.Position] + "'" : "end of input";
                throw new ParseException(
                    $"Parse error.{Environment.NewLine}    unexpected {unexpected}{Environment.NewLine}    expected {result.Expected}{Environment.NewLine}    at line 1, col {result.Position + 1}");
            }
            return result.Value;
        }
    }
}
