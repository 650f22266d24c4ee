/*
 * Action model for an application pool, identified by its id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class ApplicationPoolActions : BaseActions
    {
        public ApplicationPoolActions(string appPoolId) : base(appPoolId)
        { }
    }
}
