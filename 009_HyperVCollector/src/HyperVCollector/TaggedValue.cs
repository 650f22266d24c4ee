/*
 * Pairs a value with a string tag; the extension builds that pair from a (value, tag) tuple,
 * boxing the value as object.
 */
using System;

namespace HyperVCollector
{
    public class TaggedValue
    {
        public object Value;
        public string Tag;
        public TaggedValue(object value, string tag)
        {
            this.Value = value;
            this.Tag = tag;
        }
    }

    public static class TaggedValueExtensions
    {
        public static TaggedValue ToTaggedValue<T>(this Tuple<T, string> tuple)
        {
            return new TaggedValue(tuple.Item1, tuple.Item2);
        }
    }
}
