/*
 * Contract for writing incident properties, returning either the written value or the raw value
 * for the same event arguments.
 */
namespace CalnoRix.ZalriVio.Incidents.Schema
{
	#region IIncidentPropertyWriter interface
	public interface IIncidentPropertyWriter
	{
		object WriteIncdientProperty(IncidentWriterEventArgs e);
		object GetIncidentPropertyValueRaw(IncidentWriterEventArgs e);
	}
	#endregion IIncidentPropertyWriter
}
