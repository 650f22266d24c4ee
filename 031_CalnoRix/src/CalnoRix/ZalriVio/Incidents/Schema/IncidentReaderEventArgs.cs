/*
 * Input to the property readers. The descriptor supplies the column name, the encryption flag and
 * the viewer type, and the DataRow holds the values. Advanced switches IncidentEnumPropertyReader
 * to its name-based path.
 */
using System.Data;

namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentReaderEventArgs
    {
        private IncidentPropertyDescriptor _Property;
        private DataRow _IncidentDataRow;
        private eIncidentType _IncidentType;
        private bool _Advanced;


        public IncidentPropertyDescriptor Property
        {
            get { return _Property; }
            set { _Property = value; }
        }

        public DataRow IncidentDataRow
        {
            get { return _IncidentDataRow; }
            set { _IncidentDataRow = value; }
        }
        public eIncidentType IncidentType
        {
            get { return _IncidentType; }
            set { _IncidentType = value; }
        }

        public bool Advanced
        {
            get { return _Advanced; }
            set { _Advanced = value; }
        }
    }
}
