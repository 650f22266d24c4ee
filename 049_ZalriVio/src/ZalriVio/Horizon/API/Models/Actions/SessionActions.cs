/*
 * Action model for a session, identified by its session id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class SessionActions : BaseActions
    {
        public SessionActions(string sessionId) : base(sessionId)
        { }
    }
}
