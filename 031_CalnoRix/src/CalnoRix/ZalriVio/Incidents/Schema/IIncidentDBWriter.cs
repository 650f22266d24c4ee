/*
 * Contract for converting an incident property into the value written to the database.
 */
namespace CalnoRix.ZalriVio.Incidents.Schema
{
	#region IIncidentDBWriter interface
	public interface IIncidentDBWriter
	{
		object ParsePropertyForDB(IncidentDBWriterEventArgs e);
	}
	#endregion IIncidentDBWriter
}
