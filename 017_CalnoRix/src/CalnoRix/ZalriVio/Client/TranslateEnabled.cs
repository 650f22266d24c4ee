/*
 * Turns a raw audit value into Yes, No or None for display, reading the value as a short number.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class TranslateEnabled : Auditing.AuditValTranslatorWithConfig, ITranslateEnabled
    {
        public TranslateEnabled(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {
        }

        public override object GetVal(object val)
        {
            if (null != val)
            {
                short resValue;
                if (short.TryParse(val.ToString(), out resValue))
                {
                    // Any positive value is Yes and zero or negatives are No, so "2" gives Yes and
                    // "-1" gives No; null, non-numeric text or values outside short range give
                    // None.
                    return resValue <= 0 ? "No" : "Yes";
                }
            }
            return "None";
        }
    }
}
