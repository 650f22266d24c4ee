/*
 * Action model for a connection server, identified by its id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class ConnectionServerActions : BaseActions
    {
        public ConnectionServerActions(string connectionServerId) : base(connectionServerId)
        { }
    }
}
