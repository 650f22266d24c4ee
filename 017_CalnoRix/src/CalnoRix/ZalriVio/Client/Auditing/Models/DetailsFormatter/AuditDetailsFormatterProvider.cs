/*
 * Picks a details formatter for an audit entry from its activity text. The constructor creates one
 * instance of each formatter, keyed by its lowercased class name. RetrieveFormatter hands back
 * those same instances on every call and falls back to the Generic one when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public class AuditDetailsFormatterProvider
    {
        private Dictionary<string, IDetailsFormatter> FormatterByActivity;

        public AuditDetailsFormatterProvider()
        {
            InitFormatterProvider();
        }

        private void InitFormatterProvider()
        {
            FormatterByActivity = new Dictionary<string, IDetailsFormatter>();

            RegisterFormattersByActivity();

        }

        private void RegisterFormattersByActivity()
        {
            FormatterByActivity.Add(nameof(RunScriptAction).ToLower(), new RunScriptAction());
            FormatterByActivity.Add(nameof(Generic).ToLower(), new Generic());
            FormatterByActivity.Add(nameof(AuditSBA).ToLower(), new AuditSBA());
        }


        public IDetailsFormatter RetrieveFormatter(CalnoRix.Core.Auditing.AuditEntry message)
        {
            // Activity must be non-null. Spaces and slashes are dropped and case is folded, so
            // "Run Script Action" and "run/script action" both become the key "runscriptaction".
            var messageActivityWithoutSpaces = message.Activity.Replace(" ", "").Replace("/", "").ToLower();
            if (FormatterByActivity.ContainsKey(messageActivityWithoutSpaces))
            {
                return FormatterByActivity[messageActivityWithoutSpaces];
            }
            else
            {
                //use case that the activity doesnt exist in the formatter dict
                messageActivityWithoutSpaces = FormatterByActivity.Keys?.FirstOrDefault(x => messageActivityWithoutSpaces.Contains(x));
                // The fallback takes the first key, in the dictionary's enumeration order, that
                // appears inside the activity. For example, "auditsbaexport" contains "auditsba"
                // and gets AuditSBA.
                if (messageActivityWithoutSpaces != null)
                {
                    return FormatterByActivity[messageActivityWithoutSpaces];
                }
                return GetGenericFormatter();
            }
        }

        public IDetailsFormatter GetGenericFormatter()
        {
            return FormatterByActivity[nameof(Generic).ToLower()];
        }

    }
}
