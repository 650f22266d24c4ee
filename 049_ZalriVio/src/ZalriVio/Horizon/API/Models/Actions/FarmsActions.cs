/*
 * Action model for a farm, identified by the given id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class FarmsActions : BaseActions
    {
        public FarmsActions(string id) : base(id)
        {
        }
    }
}
