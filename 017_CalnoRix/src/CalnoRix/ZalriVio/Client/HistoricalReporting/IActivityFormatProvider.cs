/*
 * Returns an ActivityFormatter for an entity and field, with a settable default and custom
 * registrations.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IActivityFormatProvider
    {
        ActivityFormatter DefaultFormatter { get; set; }
        ActivityFormatter GetFormatter(string entity, string field);
        void AddCustomFormatter(string entity, string field, ActivityFormatter formatter);
    }
}
