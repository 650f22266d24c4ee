/*
 * Action model for an RDS server, identified by its id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class RdsServerActions: BaseActions
    {
        public RdsServerActions(string rdsServerId) : base(rdsServerId)
        { }
    }
}
