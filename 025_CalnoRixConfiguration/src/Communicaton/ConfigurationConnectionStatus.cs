/*
 * Three-state connection status, including a partial connection state.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CalnoRix.Configuration.Communicaton
{
	public enum ConfigurationConnectionStatus
	{
		Disconnected,
		Connected,
		PartiallyConnected
	}
}
