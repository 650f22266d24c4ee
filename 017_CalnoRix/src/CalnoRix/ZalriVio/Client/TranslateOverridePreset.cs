/*
 * Audit value translator that renders a boolean's text as an inverted label: true gives "No" and
 * false gives "Yes".
 */
using CalnoRix.Core.Auditing;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class TranslateOverridePreset : AuditValTranslator, IOverridePresetsTranslator
    {
        public TranslateOverridePreset(object configuration) : base(configuration)
        {
        }

        public override object GetVal(object val)
        {
            // Boolean.Parse throws on text other than true or false, and a null val throws at
            // ToString.
            if (Boolean.Parse(val.ToString()))
                return "No";
            return "Yes";
        }
    }
}
