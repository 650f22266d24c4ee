/*
 * Maps a stored ProxyType value to the wording shown for it in the audit trail.
 */
using CalnoRix.Communication;
using System;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client
{
    public class ProxyTypeToText : CalnoRix.Core.Auditing.AuditValTranslator
    {
        public ProxyTypeToText(CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration configuration)
            : base(configuration)
        {

        }

        public override object GetVal(object val)
        {
            try
            {
                // Enum.Parse takes a member name or numeric text, and a number with no named
                // member still parses and falls through to the default wording.
                var type = (ProxyType)Enum.Parse(typeof(ProxyType), val.ToString());

                switch (type)
                {
                case ProxyType.Manual:
                    return "Manual proxy settings";
                case ProxyType.NoProxy:
                    return "Using no proxy";
                case ProxyType.SystemProxySettings:
                default:
                    return "Use system proxy settings";
                }
            }
            catch
            {
                // Null input, or text that is not a ProxyType, gives an empty string.
                return string.Empty;
            }
        }
    }
}
