/*
 * Builds one RequestResponseMapper in its constructor, so the JSON schema is loaded once per
 * instance and every lookup is forwarded to it.
 */
using CalnoRix.ZalriVio.Controllers;
using CalnoRix.ZalriVio.Instructions;

namespace Auditing
{
    public class ResponseMapper
    {
        private RequestResponseMapper mapper;

        public ResponseMapper()
        {
            mapper = new RequestResponseMapper();
        }

        public IActionResultValue GetResponseMessage(paAction action)
        {
            return mapper.GetResponseMessage(action);
        }
    }
}
