using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Fills a message template (an e-mail subject or body, a webhook's text or address): its
    /// variables, such as "$(compname)", are replaced by their values, then the text is rendered.
    /// </summary>
    public class TemplateRenderer
    {
        private readonly StringBuilder _text;

        public TemplateRenderer(string template)
        {
            _text = new StringBuilder(template ?? string.Empty);
        }

        /// <summary>
        /// Replaces each variable of the map that stands in the text by its value. A variable whose
        /// value is null is left as it stands, unless withNull is set: then it is removed. For a
        /// JSON template the values are escaped as JSON string content.
        /// </summary>
        public void UpdateVariablesInTemplate(IDictionary<string, string> variables, bool withNull, bool toJson = false)
        {
            if (variables == null)
            {
                return;
            }

            foreach (var variable in variables)
            {
                if (string.IsNullOrEmpty(variable.Key) || (variable.Value == null && !withNull))
                {
                    continue;
                }

                var value = variable.Value ?? string.Empty;
                if (toJson)
                {
                    var quoted = JsonConvert.ToString(value);
                    value = quoted.Substring(1, quoted.Length - 2);
                }

                _text.Replace(variable.Key, value);
            }
        }

        public TemplateRenderer Replace(string oldValue, string newValue)
        {
            if (!string.IsNullOrEmpty(oldValue))
            {
                _text.Replace(oldValue, newValue);
            }

            return this;
        }

        public TemplateRenderer Append(string value)
        {
            _text.Append(value);
            return this;
        }

        /// <summary>
        /// Drops the white space the text starts with.
        /// </summary>
        public void RemoveLeadingSpace()
        {
            var count = 0;
            while (count < _text.Length && char.IsWhiteSpace(_text[count]))
            {
                count++;
            }

            _text.Remove(0, count);
        }

        /// <summary>
        /// The first match of the pattern in the text as it stands.
        /// </summary>
        public System.Text.RegularExpressions.Match Match(string pattern)
        {
            return System.Text.RegularExpressions.Regex.Match(_text.ToString(), pattern);
        }

        public string Render()
        {
            return _text.ToString();
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
