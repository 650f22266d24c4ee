// Stands in for the part of PowerShell's parser that reads a script of one command: a cmdlet name
// followed by named parameters (-Name value) and switches (-Name), the values bare words,
// quoted strings ('' and "" inside quotes stand for the quote itself) or $true / $false.
using System;
using System.Collections.Generic;
using System.Text;

namespace System.Management.Automation
{
    internal static class CommandLine
    {
        /// <summary>
        /// False for anything else: pipelines, statements, variables, expressions.
        /// </summary>
        internal static bool TryParse(string script, out string command, out List<KeyValuePair<string, object>> parameters)
        {
            command = null;
            parameters = new List<KeyValuePair<string, object>>();
            var tokens = new List<KeyValuePair<string, bool>>();
            for (var i = 0; i < script.Length;)
            {
                var c = script[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'' || c == '"')
                {
                    var text = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= script.Length || (c == '"' && (script[i] == '$' || script[i] == '`')))
                            return false;
                        if (script[i] == c && (i + 1 >= script.Length || script[i + 1] != c))
                            break;
                        if (script[i] == c)
                            i++;
                        text.Append(script[i]);
                    }
                    i++;
                    tokens.Add(new KeyValuePair<string, bool>(text.ToString(), true));
                }
                else if (Word(script, i, "$true") || Word(script, i, "$false"))
                {
                    var word = Word(script, i, "$true") ? "True" : "False";
                    tokens.Add(new KeyValuePair<string, bool>(word, true));
                    i += word.Length + 1;
                }
                else
                {
                    var start = i;
                    for (; i < script.Length && !char.IsWhiteSpace(script[i]); i++)
                    {
                        if ("|;$(){}[]@,`'\"&<>=#".IndexOf(script[i]) >= 0)
                            return false;
                    }
                    tokens.Add(new KeyValuePair<string, bool>(script.Substring(start, i - start), false));
                }
            }
            if (tokens.Count == 0 || tokens[0].Value || tokens[0].Key.StartsWith("-"))
                return false;
            command = tokens[0].Key;
            for (var t = 1; t < tokens.Count; t++)
            {
                if (tokens[t].Value || !tokens[t].Key.StartsWith("-") || tokens[t].Key.Length < 2)
                    return false;
                var name = tokens[t].Key.Substring(1);
                if (t + 1 < tokens.Count && (tokens[t + 1].Value || !tokens[t + 1].Key.StartsWith("-")))
                    parameters.Add(new KeyValuePair<string, object>(name, tokens[++t].Key));
                else
                    parameters.Add(new KeyValuePair<string, object>(name, SwitchParameter.Present));
            }
            return true;
        }

        private static bool Word(string script, int i, string word) =>
            string.Compare(script, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
            && (i + word.Length == script.Length || char.IsWhiteSpace(script[i + word.Length]));
    }
}
