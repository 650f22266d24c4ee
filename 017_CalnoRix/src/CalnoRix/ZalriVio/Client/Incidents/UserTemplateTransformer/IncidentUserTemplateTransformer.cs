/*
 * Fills webhook templates from one incident by passing every substitution to that incident's
 * FillWebHookVariablesForUri and FillWebHookVariablesForText. A null template yields an empty
 * string.
 */
using Newtonsoft.Json;
using System;
using ew = ZalriVio.Common.Enums.EnumWorkerTypes;
using ZalriVio.ConfigurationModels.Models.Templates;

namespace CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer
{
    public class IncidentUserTemplateTransformer : IUserTemplateTransformer
    {
        private readonly Incident _incident;

        public IncidentUserTemplateTransformer(Incident incident)
        {
            _incident = incident;
        }

        public Uri FillWebHookVariablesForUri(string data)
        {
            return _incident.FillWebHookVariablesForUri(data);
        }

        public string GetFilledHttpHeaders(TemplateModel template)
        {
            // The HTTP header text is filled from the template's Subject field, not from a
            // separate header field.
            return template == null ? string.Empty : _incident.FillWebHookVariablesForText(template.Subject);
        }

        public string GetFilledTemplateBody(TemplateModel template)
        {
            return template == null ? string.Empty : _incident.FillWebHookVariablesForText(template.Body);
        }
    }
}
