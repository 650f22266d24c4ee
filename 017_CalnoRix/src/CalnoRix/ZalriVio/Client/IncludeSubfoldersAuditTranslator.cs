/*
 * Turns a raw audit value into Yes, No or None for display, reading the value as a boolean.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class IncludeSubfoldersAuditTranslator : Auditing.AuditValTranslatorWithConfig, IIncludeSubfoldersAuditTranslator
    {
        public IncludeSubfoldersAuditTranslator(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {
        }

        public override object GetVal(object val)
        {
            if (null != val)
            {
                bool resValue;
                // Only text that bool.TryParse accepts, such as "True" or "false", maps to Yes or
                // No; null, "1" or any other text gives None.
                if (bool.TryParse(val.ToString(), out resValue))
                {
                    return resValue ? "Yes" : "No";
                }
            }
            return "None";
        }
    }
}
