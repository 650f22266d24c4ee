/*
 * Contract for reading one incident property value from the given reader event arguments.
 */
namespace CalnoRix.ZalriVio.Incidents.Schema
{
	#region IIncidentPropertyReader
	public interface IIncidentPropertyReader
	{
		object ReadIncidentProperty(IncidentReaderEventArgs e);
	}
	#endregion IIncidentPropertyReader
}
