/*
 * Turns a stored proxy type value into the text shown in audit records.
 */
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using log4net;
using CalnoRix.Communication;

namespace CalnoRix.ZalriVio.Client
{
    public class ProxyTypeToText : AuditValTranslator, IProxyTypeToText
    {
        public ProxyTypeToText(IPublicConfiguration configuration) : base(configuration)
        {
        }

        public override object GetVal(object val)
        {
            try
            {
                // Enum.Parse accepts a name or a number string, so an undefined number such as "7"
                // still parses and falls through to the default text.
                switch ((ProxyType)System.Enum.Parse(typeof(ProxyType), val.ToString()))
                {
                    case ProxyType.ptNoProxy:
                        return "Using no proxy";
                    case ProxyType.ptManual:
                        return "Manual proxy settings";
                    default:
                        return "Use system proxy settings";
                }
            }
            catch
            {
                // A null or unparsable value yields an empty string instead of an exception.
                return string.Empty;
            }
        }
    }
}
