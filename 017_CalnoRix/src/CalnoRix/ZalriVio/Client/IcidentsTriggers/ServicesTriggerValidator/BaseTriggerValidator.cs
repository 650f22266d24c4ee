/*
 * Base for trigger filter validators. It parses a filter from XML and collects the values compared
 * against ServiceDisplayName, which subclasses then check in Validate.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers.ServicesTriggerValidator
{
    public abstract class BaseTriggerValidator : IFilterValidator
    {
        const string DisplayName = "ServiceDisplayName";

        /// <summary>
        /// Walks the filter tree depth first, recursing into collection nodes and splitting each
        /// child's Expression on '='. When the left part, with '!' removed from its ends, is
        /// ServiceDisplayName, the part after the first '=' is added; for example,
        /// "!ServiceDisplayName=Spooler" adds "Spooler".
        /// </summary>
        public void SatisfiesTerm(FilterNodeDescriptor node, ref List<string> filterTerms)
        {
            foreach (var childNode in node.Childrens)
            {
                if (childNode.IsCollection)
                {
                    SatisfiesTerm(childNode, ref filterTerms);
                }

                string[] perColumnFilterTerms = childNode.Expression.Split('=');
                
                //IF there is more then one term. 
                if (perColumnFilterTerms.Length > 1)
                {
                    if (perColumnFilterTerms[0].Trim('!').Equals(DisplayName))
                    {
                        //filter term was found. add it to the collection of filter terms.
                        filterTerms.Add(perColumnFilterTerms[1]);
                    }
                }
            }
        }

        protected List<string> FilterTerms(string triggerFilter)
        {
            List<string> displayNameFilterTerms = new List<string>();

            var triggerfilterRoot = FilterNodeDescriptor.FromXml(triggerFilter);
            SatisfiesTerm(triggerfilterRoot, ref displayNameFilterTerms);

            return displayNameFilterTerms;
        }

        public abstract ValidationResult Validate(string triggerFilter);
    }
}
