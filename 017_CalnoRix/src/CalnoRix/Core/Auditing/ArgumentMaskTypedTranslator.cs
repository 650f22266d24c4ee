/*
 * Audit value translator that replaces a value with six asterisks when the audited instance is an
 * SBAArgumentDescriptor with MaskTypedCharacters set, and passes every other value through
 * unchanged.
 */
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.Core.Auditing
{
    public class ArgumentMaskTypedTranslator : AuditValTranslator
    {
        public ArgumentMaskTypedTranslator(object configuration) : base(configuration) { }

        public override object GetVal(object val)
        {
            return val;
        }

        public override object GetVal(object value, object instance)
        {
            if (instance is SBAArgumentDescriptor arg && arg.MaskTypedCharacters)
                return new string('*', 6);
            return value;
        }
    }
}
