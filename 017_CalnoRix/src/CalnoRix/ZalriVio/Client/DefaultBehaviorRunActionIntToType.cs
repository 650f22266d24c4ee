/*
 * Turns an audited DefaultRunAction value into its enum name for display.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    public class DefaultBehaviorRunActionIntToType:AuditValTranslator
    {
        public DefaultBehaviorRunActionIntToType(IPublicConfiguration configuration)
            : base(configuration)
        {
        }

        public override object GetVal(object val)
        {
            try
            {
                // This unboxing cast throws for null or for a value that cannot unbox to the enum.
                // The catch then returns the name of default(DefaultRunAction).
                DefaultRunAction oldValue = (DefaultRunAction)val;
                return oldValue.ToString();
            }
            catch
            {
                return default(DefaultRunAction).ToString();
            }
            
        }
    }
}
