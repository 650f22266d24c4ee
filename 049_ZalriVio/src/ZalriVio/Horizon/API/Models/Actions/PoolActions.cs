/*
 * Action model for a pool, identified by its pool id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class PoolActions : BaseActions
    {
        public PoolActions(string poolId) : base(poolId) 
        { }
    }
}
