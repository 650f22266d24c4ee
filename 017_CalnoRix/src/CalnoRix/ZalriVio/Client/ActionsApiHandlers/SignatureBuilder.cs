/*
 * Builds a JSON description of an instruction's action signature: its id, title, in and out
 * parameters and message parameters, with credentials appended as an extra in-parameter.
 * Properties are camel-cased and enums written as names, and an example object is added that gives
 * each in-parameter a sample value. A null signature yields null.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Instructions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class SignatureBuilder
    {
        private const string UserInputValueNotFound = "<<user input>>";
        private const string ExampleKey = "example";

        public static JObject CreateSignatureInfo(Instruction inst, ActionSignature sig)
        {
            if (sig == null)
                return null;

            // InParam is copied into a new list so adding the credentials parameter leaves
            // sig.InParam unchanged.
            var sigInfo = new ActionSignatureInfo()
            {
                Id = inst.ID,
                Title = inst.Title,
                InParam = new List<ActionParameter>(sig.InParam),
                OutParam = sig.OutParam,
                MessageInParam = sig.MessageInParam,
                MessageOutParam = sig.MessageOutParam,
            };

            if (sig.Crednetials != null)
            {
                sigInfo.InParam.Add(sig.Crednetials);
            } 

            var resolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy()
            };

            JsonSerializer serializer = JsonSerializer.CreateDefault(
                new JsonSerializerSettings {ContractResolver = resolver,  Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() }});
            var sigJson = (JObject)JToken.FromObject(sigInfo, serializer);
            var exampleJson = new JObject();
            foreach (var param in sig.InParam)
            {
                // Sample order is the default value, then the validator's example, then the <<user
                // input>> placeholder; the loop covers the original parameters only, so
                // credentials get their own entry below.
                var example = param.DefaultValue ?? param.Validator?.GetExampleValue();

                exampleJson[param.Name] = JToken.FromObject( example ?? UserInputValueNotFound);
            }

            if (sig.Crednetials != null)
            {
                exampleJson[sig.Crednetials.Name] = JToken.FromObject(new CredentialDescriptor(), serializer);
            }

            sigJson[ExampleKey] = exampleJson;

            return sigJson;
        }
    }
}
