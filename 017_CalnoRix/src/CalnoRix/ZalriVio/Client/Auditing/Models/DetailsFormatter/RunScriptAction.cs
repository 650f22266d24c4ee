/*
 * Generic formatter that keeps every key, including SbaId and SBAVersionId. It leaves the listed
 * sba keys spelled as they are; the match is case-sensitive, so "SbaId" still becomes "Sba Id".
 * The result also loses indents after line breaks and any leading whitespace.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public class RunScriptAction : Generic
    {
        private HashSet<string> SBAResultKey = new HashSet<string>(); 

        public RunScriptAction()
        {
            SBAResultKey.Add("sbaId");
            SBAResultKey.Add("sbaModifiedDate");
            SBAResultKey.Add("sbaRepo");
            SBAResultKey.Add("sbaRootId");
            RemoveKeys.Clear();
        }

        public override string FormatDetails(Dictionary<string, object> details, CalnoRix.Core.Auditing.AuditEntry message)
        {
           return base.FormatDetails(details, message).Replace("\r\n  ", "\r\n").TrimStart();
        }


        public override string AddSpacesToSentence(string text)
        {
            if (SBAResultKey.Contains(text))
                return text;

            return base.AddSpacesToSentence(text);
        }
    }
}
