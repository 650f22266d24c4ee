/*
 * Fills webhook templates for a test run from a fixed name-to-value map instead of a real
 * incident. Each call copies the map case-insensitively, adds every $(...) token found in the text
 * with an empty value if it is absent, and renders through TemplateRenderer. For headers and body
 * it also unwraps ListOfColumns tokens and removes trailing JSON commas.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ew = ZalriVio.Common.Enums.EnumWorkerTypes;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.General.JsonConverters;
using HorizonEnums = ZalriVio.Core.Users.Horizon.CalnoRixEntityService.EnumTypes;

namespace CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer
{
    public class TestUserTemplateTransformer : IUserTemplateTransformer
    {
        private readonly Dictionary<string, string> _metadataTypeValueMapper;

        public TestUserTemplateTransformer(Dictionary<string, string> metadataTypeValueMapper)
        {
            _metadataTypeValueMapper = metadataTypeValueMapper ?? throw new ArgumentNullException(nameof(metadataTypeValueMapper));
        }

        public string GetFilledHttpHeaders(TemplateModel template)
        {
            return template == null ? string.Empty : GetFilledTemplate(template.Subject);
        }

        public string GetFilledTemplateBody(TemplateModel template)
        {
            return template == null ? string.Empty : GetFilledTemplate(template.Body);
        }

        private string GetFilledTemplate(string body)
        {
            Dictionary<string, string> variables = FindVariablesInTemplate(body);
            var template = new TemplateRenderer(body);
            template.UpdateVariablesInTemplate(variables, true, true);
            // The regex drops a comma followed only by whitespace and a closing brace or bracket,
            // so {"a":1,} becomes {"a":1}; carriage returns are then removed.
            return Regex.Replace(UserTemplateTransformerHelper.CleanMultiCounterWrapper(template.Render()), ",(?=\\s*?[\\}\\]])", "").Replace("\r", "");
        }

        private Dictionary<string, string> FindVariablesInTemplate(string body)
        {
            MatchCollection matches = Regex.Matches(body, @"\$\((.*?)\)");

            Dictionary<string, string> variables = new Dictionary<string, string>(_metadataTypeValueMapper, StringComparer.OrdinalIgnoreCase);

            foreach (var match in matches)
            {
                // The key added is the whole matched token including $( and ), for example
                // $(Name), not the bare name.
                string variableName = match.ToString();
                if (!variables.ContainsKey(variableName))
                    variables[variableName] = string.Empty;
            }

            return variables;
        }

        public Uri FillWebHookVariablesForUri(string data)
        {
            Dictionary<string, string> variables = FindVariablesInTemplate(data);
            var template = new TemplateRenderer(data);
            template.UpdateVariablesInTemplate(variables, true, false);
            // Uri(string) throws UriFormatException unless the rendered text is an absolute URI.
            return new Uri(template.Render());
        }
    }
}
