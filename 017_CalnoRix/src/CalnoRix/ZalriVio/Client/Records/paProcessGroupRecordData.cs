/*
 * Gives a process group record's data typed access to its Name and Version strings, each read
 * through the inherited GetStringProperty on every access. The constructor only passes the owning
 * record to the aggregation base data class. paProcessGroupRecord joins the two values into its
 * display name.
 */
using System;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Entity;
using CalnoRix.ZalriVio.Schema.SessionData;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.LicenseCheck;


namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    ///  paProcessGroupRecord
    /// </summary>
    public class paProcessGroupRecordData : paProcessAggregationRecordData
    {
        /// <summary>
        /// Retrieves the Application Name.
        /// </summary>
        public string sName { get { return GetStringProperty("Name"); } }
        /// <summary>
        /// Retrieves the Application Version.
        /// </summary>
        public string sVersion { get { return GetStringProperty("Version"); } }

        public paProcessGroupRecordData(paRecord record) : base(record) { }
    }
}
