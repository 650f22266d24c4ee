/*
 * Pairs an entity type with the text shown for it. Both values can be changed after construction.
 */
using CalnoRix.ZalriVio;

namespace paConsole.UI.IncidentTriggers
{
    public class InternalEntityType
    {
        private string _viewString;

        public InternalEntityType(eEntityType entityType, string view)
        {
            EntityType = entityType;
            ViewString = view;
        }

        public eEntityType EntityType { get; set; }

        public string ViewString
        {
            get { return _viewString; }
            set { _viewString = value; }
        }
    }
}
