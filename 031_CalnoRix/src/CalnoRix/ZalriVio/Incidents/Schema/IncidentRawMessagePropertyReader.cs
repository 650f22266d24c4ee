/*
 * Ignores e.Property and reads fixed columns instead. RowMessage is read as-is, and MessageParams
 * is read through IncidentEncryptedPropertyReader using the EventEntryRecieved schema descriptor.
 * That reader's decryption and missing-column checks therefore apply to the parameters.
 */
using System;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.General;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;


namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentRawMessagePropertyReader : IIncidentPropertyReader
    {
        /// <summary>
        /// Builds the event log text from the RowMessage column and the decrypted MessageParams
        /// column of the Windows-event (EventEntryRecieved) table.
        /// </summary>
        public object ReadIncidentProperty(IncidentReaderEventArgs e)
        {   
            if (e.IncidentDataRow == null )
                return null;
            if (e.IncidentDataRow.Table == null )
                return null;

                 // The DataRow indexer throws if the table has no RowMessage column. Nothing here
                 // catches that, unlike the other readers.
                 string rowMsg = Convert.ToString(e.IncidentDataRow["RowMessage"]);
                 IIncidentPropertyReader encryptedReader = new IncidentEncryptedPropertyReader();               
                IncidentReaderEventArgs args = new IncidentReaderEventArgs()
                {
                    IncidentDataRow = e.IncidentDataRow,
                    Property = IncidentsSchema.Current.GetCulumnDescriptor(eIncidentType.EventEntryRecieved, "MessageParams")
                };
                // A missing or failed MessageParams read returns null, which Convert.ToString
                // turns into an empty string before the message is built.
                string tmpParms = Convert.ToString(encryptedReader.ReadIncidentProperty(args));
                return sxEventLogStripper.BuildEvnetLogMessageEx(tmpParms, rowMsg);
        }

        
    }
}
