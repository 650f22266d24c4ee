using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class converts boolean values to strings for the audit trail
    /// </summary>
    public class TranslateOverridePreset : AuditValTranslator
    {
        public TranslateOverridePreset(object configuration)
            : base(configuration)
        {

        }

        public override object GetVal(object val)
        {
            // The text is inverted: true shows "No" and false shows "Yes". Text that is not a
            // boolean throws.
            if (bool.Parse(val.ToString()))
            {
                return "No";
            }
            else
            {
                return "Yes";
            }
        }
    }
}
