/*
 * Serves the "get-signature" web query, which returns signature details for action instructions. A
 * request with an id gets that instruction's signature object directly. A request without an id
 * gets an object whose "items" array holds the signature of each instruction, across all entity
 * types, whose action handler reports credentials or at least one input parameter. Both paths
 * build each entry through GetSignature.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class GetActionSignatureWebHandler : WebHandlerBase
    {
        public GetActionSignatureWebHandler(MonitorCluster cluster): base(cluster)
        {
        }
        public override string WebApiName => "get-signature";

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            var req = queryjson.ToObject<ListInstructionsRequest>();
            // A null or empty id selects the list-all path rather than a single lookup.
            if (string.IsNullOrEmpty(req.id))
            {
                // Signatures are fetched here only to filter the instructions, and GetSignature
                // fetches each one again when it builds the entries.
                var allsignatures =
                    InstructionFactory.CreateFactory().GetInstructionsByEntity(EntityTypes.All)
                    .Select(inst => new { inst, aeh = inst.GetActionEventHandler() })
                    .Where(info => info.aeh != null)
                    .Select(info => new { info, sig = info.aeh.GetSignature(info.inst.ID) })
                    .Where(sig => sig.sig.Crednetials != null || sig.sig.InParam.Count > 0)
                    .Select(sig => sig.info.inst.ID);

                JArray arrsigs = new JArray();
                foreach (var id in allsignatures)
                    arrsigs.Add(GetSignature(id));

                var retobj = JObject.FromObject(new { });
                retobj["items"] = arrsigs;
                return retobj;
            }
            else return GetSignature(req.id);
        }

        public static JObject GetSignature(string inst_id)
        {
            var instruction = InstructionFactory.CreateFactory().GetInstruction(inst_id);
            var actionHandler = instruction.GetActionEventHandler();

            if (actionHandler is null)
            {
                // An instruction without an action handler yields an empty JSON object instead of
                // signature data.
                return (JObject)JToken.FromObject(new { });
            }

            var signature = actionHandler.GetSignature(inst_id);
            return SignatureBuilder.CreateSignatureInfo(instruction, signature);
        }
    }
}
