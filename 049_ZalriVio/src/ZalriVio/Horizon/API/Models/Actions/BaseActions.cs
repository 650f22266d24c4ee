/*
 * Base for action models, holding a target id and a status code.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class BaseActions
    {
        public BaseActions(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string status_code { get; set; }
    }
}
