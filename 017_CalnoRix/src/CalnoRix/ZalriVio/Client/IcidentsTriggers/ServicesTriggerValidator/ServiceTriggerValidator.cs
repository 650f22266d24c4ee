using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.AgentConfiguration;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator
{
    /// <summary>
    /// Validation will pass if the term is part\exact term of the serivce name\display name
    /// </summary>
    public class ServiceTriggerValidator : BaseTriggerValidator
    {
        private readonly ServicesConfigurationSettings _config;
        private List<string> _serviceAgentConfigNames;

        public const string NoConfigRules = "No Service Monitoring configurations were found.\nAdd the service in the Service Monitoring settings.";
        public const string NoSupportingRules = "The configured service is not currently monitored and can't be used as a trigger condition.\nAdd the service in the Service Monitoring settings.\nFaulty condition for - ";
        public const string EmptySearchTerm = "A service name must be configured.";
        const string WildCard = "*";

        public ServiceTriggerValidator(BaseAgentConfiguration config)
        {
            _config = (ServicesConfigurationSettings)config;
            _serviceAgentConfigNames = new List<string>();
        }

        /// <summary>
        /// Must run before Validate, and again after the service rules change, because Validate
        /// only reads this cached name list.
        /// </summary>
        public void Init()
        {
            _serviceAgentConfigNames.Clear();
            //used for search the filter term in the agent configuration settings for both display name and service name.
            if (_config?.Rules != null && _config.Rules.Any())
            {
                _serviceAgentConfigNames.AddRange(_config.Rules.Select(item => item.Value.Name));
            }
        }

        /// <summary>
        /// Each display-name term must match a monitored service name, ignoring case. A term with *
        /// matches any name containing the rest of the term, so "*sql*" matches "MSSQLSERVER".
        /// Without * the term must equal one of the names.
        /// </summary>
        public override ValidationResult Validate(string triggerFilter)
        {
            //check first if there entries in the agent configuration
            if (!_serviceAgentConfigNames.Any())
            {
                return new ValidationResult { IsValid = false, Message = NoConfigRules };
            }

            // An empty filter fails only after the check for configured services, so a missing
            // configuration is reported first.
            if (triggerFilter.IsNullOrEmpty())
            {
                return new ValidationResult { IsValid = false, Message = EmptySearchTerm };
            }

            List<string> allfilterSearchTerms = FilterTerms(triggerFilter);

            //check if the filter is empty
            if (allfilterSearchTerms.Count == 0)
            {
                return new ValidationResult { IsValid = false, Message = EmptySearchTerm };
            }

            //iterate over the filter terms.
            foreach (var term in allfilterSearchTerms)
            {
                //term cannot be a wild card or empty.
                if (term.IsNullOrEmpty() || term.Equals(WildCard))
                {
                    return new ValidationResult { IsValid = false, Message = EmptySearchTerm };
                }

                bool containsWildCard = term.Contains(WildCard);

                //strip the * from the term
                string termToSearch = containsWildCard? term.Replace(WildCard, string.Empty).ToUpper() : term.ToUpper();

                string filterTerm = _serviceAgentConfigNames.FirstOrDefault(item => containsWildCard ? item.ToUpper().Contains(termToSearch) : item.ToUpper().Equals(termToSearch));

                // A term made only of * characters, such as "**", ends up empty here and is
                // rejected.
                if (termToSearch.IsNullOrEmpty())
                {
                    return new ValidationResult { IsValid = false, Message = EmptySearchTerm };
                }

                if (filterTerm.IsNullOrEmpty())
                {
                    return new ValidationResult
                    {
                        IsValid = false,
                        Message = NoSupportingRules + $"'{term}'"
                    };
                }

                if (containsWildCard)
                {
                    if (!(filterTerm.ToUpper().Contains(termToSearch.ToUpper())))
                    {
                        return new ValidationResult
                        {
                            IsValid = false,
                            Message = NoSupportingRules + $"'{term}'"
                        };
                    }
                }

                if (!containsWildCard)
                {
                    if (!(filterTerm.ToUpper().Equals(termToSearch.ToUpper())))
                    {
                        return new ValidationResult
                        {
                            IsValid = false,
                            Message = NoSupportingRules + $"'{term}'"
                        };
                    }
                }
                
            }
            return new ValidationResult { IsValid = true };
        }



       
    }
}
