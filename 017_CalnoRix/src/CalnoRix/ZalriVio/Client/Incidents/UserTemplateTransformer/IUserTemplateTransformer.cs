/*
 * Contract that fills variables into webhook data to build a Uri, and into a TemplateModel's
 * headers and body as strings.
 */
using global::ZalriVio.ConfigurationModels.Models.Templates;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer
{
    public interface IUserTemplateTransformer
    {
        Uri FillWebHookVariablesForUri(string data);
        string GetFilledHttpHeaders(TemplateModel template);
        string GetFilledTemplateBody(TemplateModel template);
    }
}
