/*
 * Maps an audited boolean to Community for true and Local for false. The unboxing cast throws for
 * null or for any value that is not a bool.
 */
using log4net;
using System.Security.Cryptography;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class TranslateSource : CalnoRix.Core.Auditing.AuditValTranslator
    {
        public TranslateSource(object cong) : base(cong)
        {

        }
        public override object GetVal(object val)
        {
            if ((bool)val)
            { return "Community"; }
            else
            { return "Local"; }


        }

    }
}
