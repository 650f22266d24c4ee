/*
 * Turns an action into an IActionResultValue using a list of RequestResponseModel entries that the
 * constructor deserializes once from an embedded JSON resource. When an entry's Id equals the
 * action's InstructionId, the action property named by that entry's Response becomes the result;
 * otherwise the action's own values decide it.
 */
using FolderTreeSync;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Controllers;
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Generic;

namespace Auditing
{
    public class RequestResponseMapper
    {
        private List<RequestResponseModel> allRequestsResponses;

        public RequestResponseMapper()
        {
            Init();
        }

        private void Init()
        {
            var request_response_json = ClientResources.AuditingRequestResponseSchema;
            allRequestsResponses = JsonConvert.DeserializeObject<List<RequestResponseModel>>(request_response_json);
        }

        public IActionResultValue GetResponseMessage(paAction action)
        {
            // Find returns the first entry whose Id matches, so if the schema repeats an Id, the
            // earlier entry wins.
            var find = allRequestsResponses.Find(x => x.Id == action.InstructionId);

            if (find == null)
            {
                var responseValue = action.GetProperty("response");
                if (responseValue != null && responseValue is IActionResultValue)
                {
                    return responseValue as IActionResultValue;
                }

                var executionStatus = action.GetProperty<int>("executionStatus");
                // Statuses 0 and 4 fall through to the eResult check; any other status, e.g. 2,
                // fails with stdErr as the description when sMessage is null.
                if (executionStatus != 4 && executionStatus != 0)
                {
                    return new BasicActionResultValue() { ErrorDescription = action.sMessage ?? action.GetProperty<string>("stdErr"), IsSuccess = false };
                }

                return new BasicActionResultValue() { ErrorDescription = action.sMessage, IsSuccess = action.eResult == eActionResult.Success };
            }

            // The cast throws if the named property holds a non-null value that does not implement
            // IActionResultValue.
            var response = action.GetProperty(find.Response);

            return (IActionResultValue)response;
        }
    }
}
