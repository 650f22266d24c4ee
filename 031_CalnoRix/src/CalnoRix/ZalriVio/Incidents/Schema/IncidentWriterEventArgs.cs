/*
 * Carries only the descriptor of the property being written, with no value or row.
 */
namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentWriterEventArgs
    {
        private IncidentPropertyDescriptor _Property;

        public IncidentPropertyDescriptor Property
        {
            get { return _Property; }
            set { _Property = value; }
        }
    }
}
