using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    /// <summary>
    /// Builds one property of an audit record's details. A value with no original (an addition or
    /// a removal) or an unchanged value is written as it is; a changed value is written as its
    /// Before and After, which is the form the details formatter reads back.
    /// </summary>
    public static class AuditDetailsBuilder
    {
        public static object BuildProperty(object newValue, object originalValue)
        {
            if (originalValue == null || Equals(newValue, originalValue))
            {
                return newValue;
            }

            return new Dictionary<string, object>
            {
                [CoreAuditingConstants.BeforePrefix] = originalValue,
                [CoreAuditingConstants.AfterPrefix] = newValue
            };
        }
    }
}
