/*
 * Renders an include-subfolders flag for the audit trail as Yes, No or None.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.QuickActions;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class converts Boolean values to strings for the audit trail
    /// </summary>
    public class IncludeSubfoldersAuditTranslator : CalnoRix.ZalriVio.Client.Auditing.AuditValTranslatorWithConfig
    {
        public IncludeSubfoldersAuditTranslator(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {

        }

        public override object GetVal(object val)
        {
            if (val != null)
            {
                // bool.TryParse accepts True or False in any letter case, so "false" gives No and
                // "TRUE" gives Yes.
                if (bool.TryParse(val.ToString(), out bool result))
                {
                    if (!result)
                    {
                        return "No";
                    }

                    return "Yes";
                }
            }

            // Null, or text such as "1" that is not a boolean word, ends up here.
            return "None";
        }
    }
}
