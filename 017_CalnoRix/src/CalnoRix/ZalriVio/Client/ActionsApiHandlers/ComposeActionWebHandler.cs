/*
 * Answers the create-action query by building, without running, the actions a request describes.
 * It reuses the inherited validation and conversion, asks the cluster's IClusterActionProvider for
 * the subject action lists and serializes them under subjects. Each matched action's PropertyBag
 * is then flattened into a plain name-to-value object, decrypting only the secured values the
 * caller names in decrypt. Errors write error and errorCode, or error and stacktrace for
 * exceptions, without the status field or events the base pipeline produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.LibUI;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ComposeActionWebHandler : RunActionAsyncWebHandler
    {
        public override string WebApiName => "create-action";

        public ComposeActionWebHandler(MonitorCluster cluster, IPresetResolver presetResolver, ICredentialExtractor credentialExtractor, IVisibleSiteNodesProvider visibleSiteNodesProvider, IIndependentSitesHelper independentSitesHelper) : base(cluster, presetResolver, credentialExtractor, visibleSiteNodesProvider, independentSitesHelper)
        {
        }

        /// <summary>
        /// This replaces the base pipeline entirely, so ReportRequestReceived and the other report
        /// hooks are never called.
        /// </summary>
        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            WhatIfRunActionRequest request = queryjson.ToObject<WhatIfRunActionRequest>();
            JObject json = new JObject();
            var errorCode = ValidateRequest(request);
            if (IsError(errorCode))
            {
                json["error"] = errorCode.Description();
                json["errorCode"] = (int) errorCode;
                return json;
            }

            var result = ConvertRequest(request);

            if (IsError(result.ErrorCode))
            {
                json["error"] = result.ErrorCode.Description();
                json["errorCode"] = (int)result.ErrorCode;
                return json;
            }

            try
            {
                IEnumerable<SubjectActionList> actions = _cluster.Controller.FindComponent<IClusterActionProvider>().CreateAction(result.ActionRequest);
                json["subjects"] = JToken.FromObject(actions.ToArray());
            }
            catch (Exception ex)
            {
                json["error"] = JToken.FromObject(ex.Message);
                json["stacktrace"] = JToken.FromObject(ex.StackTrace);
                return json;
            }

            try
            {
                // For example, a bag {"p1":{"Name":"Host","StringValue":"srv","IsSecured":false}}
                // becomes {"Host":"srv"}. Entries with a null or empty StringValue are dropped.
                foreach (var item in json.SelectTokens("$...Action"))
                {
                    var pars = new JObject();
                    foreach (var pbag in item["PropertyBag"].Children<JProperty>())
                    {
                        JToken pb = pbag.Value;
                        string name = pb["Name"].Value<string>();
                        string value = pb["StringValue"].Value<string>();
                        bool isSecure = pb["IsSecured"].Value<bool>();
                        if (!string.IsNullOrEmpty(value))
                        {
                            // A secured value stays in its stored encrypted form unless its name
                            // appears in request.decrypt.
                            if (isSecure && request.decrypt != null && request.decrypt.Contains(name))
                                value =
                                    CalnoRix.Core.CalnoRix.Crypto.PasswordStore.PasswordRegularEncryptor.DecryptString(
                                        value);

                            pars[name] = JToken.FromObject(value);
                        }
                    }

                    item["PropertyBag"] = pars;
                }
            }
            catch (Exception ex)
            {
                // Subjects already written stay in the reply, possibly only partly flattened,
                // alongside the error.
                json["error"] = JToken.FromObject(ex.Message);
                json["stacktrace"] = JToken.FromObject(ex.StackTrace);
                return json;
            }

            return json;
        }
    }
}
