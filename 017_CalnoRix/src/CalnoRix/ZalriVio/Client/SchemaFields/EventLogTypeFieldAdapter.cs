using System;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    /// <summary>
    /// Event log entry types: the agents' paEventLogEntryType, its number or its name (as in a
    /// filter term) become a paELEntryType, which filters compare by its rank.
    /// </summary>
    public class EventLogTypeFieldAdapter : ZalriVioFieldAdapter
    {
        public override object ConvertDataType(object value, ZalriVioFieldDescriptor field)
        {
            if (value == null || value is paELEntryType)
                return value;
            if (value is paEventLogEntryType)
                return new paELEntryType((paEventLogEntryType)value);
            var text = value as string;
            if (text != null)
                return text.Length == 0 ? null : new paELEntryType((paEventLogEntryType)Enum.Parse(typeof(paEventLogEntryType), text, true));
            return new paELEntryType((paEventLogEntryType)Convert.ToInt32(value));
        }
    }
}
