using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Holds the formatter of each entity field that has its own, and the default formatter for
    /// all others. Entity and field names are matched without regard to case.
    /// </summary>
    public class ActivityFormatProvider : IActivityFormatProvider
    {
        private readonly Dictionary<string, ActivityFormatter> _customFormatters =
            new Dictionary<string, ActivityFormatter>(StringComparer.InvariantCultureIgnoreCase);

        public ActivityFormatProvider()
        {
            DefaultFormatter = new ActivityFormatter(this);
        }

        public ActivityFormatter DefaultFormatter { get; set; }

        public ActivityFormatter GetFormatter(string entity, string field)
        {
            lock (_customFormatters)
            {
                ActivityFormatter formatter;
                return _customFormatters.TryGetValue(entity + "." + field, out formatter) ? formatter : DefaultFormatter;
            }
        }

        public void AddCustomFormatter(string entity, string field, ActivityFormatter formatter)
        {
            lock (_customFormatters)
            {
                _customFormatters[entity + "." + field] = formatter;
            }
        }
    }
}
