/*
 * Reads the descriptor's column as a DateTime converted to local time, and returns null when the
 * row, table or column is missing.
 */
using System;
using System.Linq;


namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentTimePropertyReader : IIncidentPropertyReader
    {
        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null )
                return null;
            if (e.IncidentDataRow.Table  == null )
                return null;
            if (!e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                return null;  
            // Convert.ToDateTime throws on DBNull, and nothing here catches it. ToLocalTime treats
            // Unspecified-kind values as UTC.
            return Convert.ToDateTime(e.IncidentDataRow[e.Property.Name]).ToLocalTime();
        }

    }
}
