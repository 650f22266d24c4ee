using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// A record passes an input table's filters when one of its properties has the filter's value.
    /// </summary>
    public class Filter
    {
        public string PropName { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Reads a table's filter text, "Prop=Value" pairs separated by ';'. Null or blank text, and
        /// pairs without '=', give no filter.
        /// </summary>
        public static List<Filter> Parse(string text)
        {
            var filters = new List<Filter>();
            if (string.IsNullOrWhiteSpace(text))
                return filters;

            foreach (var pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var i = pair.IndexOf('=');
                if (i > 0)
                    filters.Add(new Filter { PropName = pair.Substring(0, i).Trim(), Value = pair.Substring(i + 1).Trim() });
            }
            return filters;
        }
    }
}
