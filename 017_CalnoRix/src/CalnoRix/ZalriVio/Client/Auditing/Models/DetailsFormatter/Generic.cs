/*
 * Turns an audit entry's details dictionary into readable "Key: value" lines. FormatDetails first
 * splits a run-together activity name into words on the entry itself. It then copies the details
 * with unwanted keys dropped and keys split into words, and serializes that copy as indented JSON.
 * ReplaceSpecialCharacter prepends name, folder and type lines taken from the entry and strips the
 * JSON punctuation. Subclasses change the result by overriding methods or by editing RemoveKeys.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public class Generic : IDetailsFormatter
    {
        /// <summary>
        /// Keys matched case-insensitively and left out at every nesting level by
        /// RemoveAndReplaceKeys.
        /// </summary>
        protected HashSet<string> RemoveKeys = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase) { "SbaId", "SBAVersionId" };
        Dictionary<string, string> NiceNaming = new Dictionary<string, string>()
        {

        };

        public virtual string AddSpacesToSentence(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            StringBuilder newText = new StringBuilder(text.Length * 2);
            newText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (Char.IsUpper(text[i]))
                {
                    //check if lower uppercase
                    var prev = text[i - 1] != ' ' && !Char.IsUpper(text[i - 1]);

                    //check if string contines with multiple uppercases
                    var uppercaseIncludeMulty = Char.IsUpper(text[i - 1]) && i + 1 < text.Length &&
                        !Char.IsUpper(text[i + 1]) && i + 1 < text.Length && text[i + 1] != ' ';

                    if (prev || uppercaseIncludeMulty)
                        newText.Append(' ');
                }
                newText.Append(text[i]);
            }
            return newText.ToString();
        }

        /// <summary>
        /// Overwrites message.Activity as a side effect. Any exception is swallowed and null is
        /// returned.
        /// </summary>
        public virtual string FormatDetails(Dictionary<string, object> details, CalnoRix.Core.Auditing.AuditEntry message)
        {
            try
            {
                // Only an activity with no inner space, once Edit, Add and Remove are removed, is
                // split. So "EditFolderPath" becomes "Edit Folder Path", while "Add Folder Path"
                // is left as it is.
                if (!message.Activity.Replace("Edit", "").Replace("Add", "").Replace("Remove", "").Trim().Contains(" "))
                {
                    switch (message.Activity)
                    {
                        default:
                            message.Activity = AddSpacesToSentence(message.Activity);
                            break;
                    }
                }

                details = RemoveAndReplaceKeys(details);
                string jsonResult = JsonConvert.SerializeObject(details, Formatting.Indented);
                string result = ReplaceSpecialCharacter(details, message, ref jsonResult);
                
                if (result.StartsWith("\r\n"))
                {
                    result = result.Substring("\r\n".Length);
                    result = " " + result;
                }

                return result;
            }
            catch { return null; }
        }

        /// <summary>
        /// Each header line is added only when the entry has the value and details has no key
        /// already carrying it. The flattening expects \r\n line breaks and strips braces, brackets
        /// and quotes everywhere, values included. Example: {"Name": "A", "Size": 3} ends as "Name:
        /// A" and "Size: 3" on two lines.
        /// </summary>
        protected virtual string ReplaceSpecialCharacter(Dictionary<string, object> details, CalnoRix.Core.Auditing.AuditEntry message, ref string json)
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(message.ObjectName))
            {

                if (!details.ContainsKey(message.Type + " Name"))
                {
                    if (!details.ContainsKey("Name"))

                        sb.AppendLine(message.Type + " Name: " + message.ObjectName);
                }
            }
            if (!string.IsNullOrEmpty(message.ObjectFolderPath))
            {
                if (!details.ContainsKey("FolderPath"))
                {
                    if(!details.ContainsKey("Folder Path"))
                        sb.AppendLine("Folder Path: " + message.ObjectFolderPath);

                }
            }
            if (!string.IsNullOrEmpty(message.SubType))
            {
                if (!details.ContainsKey(message.Type + " Type"))
                {
                    if (!details.ContainsKey(message.Type + "Type"))
                    {
                        if (!details.ContainsKey("Type"))
                            sb.AppendLine(message.Type + " Type: " + message.SubType);
                    }
                }
            }

            json = json.Replace("}", "");
            json = json.Replace("{", "");
            json = json.Replace("[", "");
            json = json.Replace("]", "");
            json = json.Replace(",\r\n", "\r\n");
            json = json.Replace("\"", "");
            // Removes one two-space indent after each line break, so top-level keys start the
            // line.
            json = json.Replace("\r\n  ", "\r\n");
            json = json.Trim();
            var r = System.Text.RegularExpressions.Regex.Replace(json, @"^\s*$[\r\n]*", String.Empty, System.Text.RegularExpressions.RegexOptions.Multiline);
            // Drops a line break together with a numeric key label such as "0: ", which joins that
            // value onto the line before.
            r = System.Text.RegularExpressions.Regex.Replace(r, @"(\r\n[\s]*[\d]+:\s)", "", System.Text.RegularExpressions.RegexOptions.Multiline);
            // Collapses a Value line followed by a Name line into one line: "Value: 5" then "Name:
            // Size" gives "Size: 5".
            r = System.Text.RegularExpressions.Regex.Replace(r,
                @"([\r\n]*\s*)(Value:\s)([\w\s-]*)(\r\n\s*)(Name:\s)([\w\s]*)(\r\n)",
                                                                                     "$1$6: $3\r\n", System.Text.RegularExpressions.RegexOptions.Multiline);
            r = System.Text.RegularExpressions.Regex.Replace(r, @"NDRDOT", "\r\n");
            sb.Append(r);
            return sb.ToString();

        }

        /// <summary>
        /// Builds a new object, so the caller's dictionary keeps its keys. Nested
        /// AuditObjectDetails values are copied the same way recursively.
        /// </summary>
        public CalnoRix.Core.Auditing.AuditObjectDetails RemoveAndReplaceKeys(Dictionary<string, object> details)
        {
            var copyDetails = new CalnoRix.Core.Auditing.AuditObjectDetails();
            foreach (var detail in details)
            {
                if (!RemoveKeys.Contains(detail.Key))
                {
                    switch (detail.Key)
                    {
                        default:
                            var AddedSpacesToSentence = AddSpacesToSentence(detail.Key);

                            if (detail.Value is CalnoRix.Core.Auditing.AuditObjectDetails)
                            {
                                var detahiledCopy = RemoveAndReplaceKeys(detail.Value as CalnoRix.Core.Auditing.AuditObjectDetails);
                                copyDetails.Add(AddedSpacesToSentence, detahiledCopy);
                            } else
                            {
                                copyDetails.Add(AddedSpacesToSentence, detail.Value);
                            }
                            break;

                    }

                }
            }
            return copyDetails;
        }
    }
}
