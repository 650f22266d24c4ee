/*
 * Data holder for one incident: its ID, table, folder, computer, trigger, status and property
 * list.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentInfoObject
    {
        /// <summary>
        /// The property list starts empty instead of null, so callers can add to it at once.
        /// </summary>
        public IncidentInfoObject()
        {
            IncidentProperties = new List<IncidentProperty>();
        }
        public uint IncidentId { get; set; }
        public string TableName { get; set; }
        public Guid FolderId { get; set; }
        public Guid ComputerId { get; set; }
        public string TriggerId { get; set; }
        public List<IncidentProperty> IncidentProperties { get; set; }
        public int IncidentStatus { get; set; }
    }


}
