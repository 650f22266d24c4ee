/*
 * Reads one property's value from the incident DataRow, using the descriptor's Name as the column.
 * Values flagged IsEncrypted are decrypted through the organisation encryptor service. A missing
 * row, table or column, or any exception, yields null.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.Common;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;


namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentEncryptedPropertyReader : IIncidentPropertyReader
    {
        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {
            if (e.IncidentDataRow == null)
                return null;
            if (e.IncidentDataRow.Table == null)
                return null;
            if (!e.IncidentDataRow.Table.Columns.Contains(e.Property.Name))
                return null;

            try
            {
                if (!e.Property.IsEncrypted)
                {
                    return e.IncidentDataRow[e.Property.Name];
                }
                // Convert.ToString turns DBNull into an empty string before it is decrypted.
                return DecryptProperty(Convert.ToString(e.IncidentDataRow[e.Property.Name]));
            }
            catch
            {
                return null;
            }
        }

        public static string DecryptProperty(string msg)
        {
            return ServiceDirector.GetService<IOrganizationEncryptor>().DecryptString(msg);
        }
    }
}
