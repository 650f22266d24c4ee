using System;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Schema;

namespace CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses
{
    /// <summary>
    /// An incident type as the viewer shows it: by its description ("Machine Stress"), sorted by
    /// that text.
    /// </summary>
    public class IncidentTypeObj : IComparable
    {
        public IncidentTypeObj(eIncidentType type)
        {
            IncidentType = type;
        }

        public eIncidentType IncidentType { get; private set; }

        public override string ToString()
        {
            return IncidentEnumPropertyReader.GetEnumDescription(IncidentType);
        }

        /// <summary>
        /// A null or another type compares as smaller.
        /// </summary>
        public int CompareTo(object obj)
        {
            IncidentTypeObj other = obj as IncidentTypeObj;
            if (other == null)
                return 1;
            return string.Compare(ToString(), other.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
