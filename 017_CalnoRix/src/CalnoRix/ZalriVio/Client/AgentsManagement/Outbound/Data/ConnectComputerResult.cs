/*
 * Plain settable data holder carrying a single string, the connection id.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data
{
	public class ConnectComputerResult
	{
		public string ConnectionId { get; set; }
	}
}
