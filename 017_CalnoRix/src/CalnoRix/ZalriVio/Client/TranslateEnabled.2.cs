/*
 * Renders a numeric enabled flag for the audit trail as Yes, No or None.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class converts boolean values to strings for the audit trail
    /// </summary>
    public class TranslateEnabled : CalnoRix.ZalriVio.Client.Auditing.AuditValTranslatorWithConfig
    {
        public TranslateEnabled(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {

        }

        public override object GetVal(object val)
        {
            if (val != null)
            {
                // Parses the value as a short, so "1" gives Yes while "0" and "-1" give No; "true"
                // or a value beyond the short range fails to parse.
                if (short.TryParse(val.ToString(), out short result))
                {
                    if (result <= 0)
                    {
                        return "No";
                    }
                    else
                    {
                        return "Yes";
                    }
                }
            }

            // Null or unparseable input gives None.
            return "None";
        }
    }
}
