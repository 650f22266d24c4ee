/*
 * Holds one pod's record: its site, endpoint, availability counts and state, plus nested
 * diagnostics and fault-state objects. The constructor creates the lists and nested objects so
 * they are non-null from the start. UpdateRecord refreshes an existing instance from a newer Pod
 * by copying its scalar fields and merging the nested objects in place. EndpointListString formats
 * the endpoint list as one string.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Represents ADAM Pod record which will be retrieved from View
    /// </summary>
    public class Pod : Record
    {
        public Pod()
        {
            EndpointList = new List<string>();
            ConnectionServers = new List<string>();
            DataCollectionHorizonFaultsState = new FaultsState();
            HZCollectDiagnostics = new Diagnostics();
        }
        public bool RetrievePodData { get; set; }
        public string SiteId { get; set; }
        public string SiteName { get; set; }
        public string DisplayName { get; set; }
        public List<string> EndpointList { get; set; }
        internal List<string> ConnectionServers { get; set; }
        public int AvailableDesktopPools { get; set; }
        public int AvailableDesktopPoolsPercent { get; set; }
        public int AvailableFarms { get; set; }
        public int AvailableFarmsPercent { get; set; }
        public FaultsState DataCollectionHorizonFaultsState { get; set; }
        public Diagnostics HZCollectDiagnostics { get; set; }

        public string EndpointListString
        {
            get {
                // A null list returns null, and an empty list also returns null because msg starts
                // as null and the loop never runs.
                if (this.EndpointList == null)
                {
                    return null;
                }
                string msg = null;
                foreach (var item in this.EndpointList)
                {
                    // Each item gets a "; " suffix, so ["a", "b"] becomes "a; b; " with a trailing
                    // separator.
                    msg += $"{item}; ";
                }
                return msg; }
        }

        public string EndpointId { get; set; }
        public string EndpointURL { get; set; }
        public bool EndpointInterCState { get; set; }
        public string State { get; set; }

        public long? roundTripTime { get; set; }
        public override RecordType RecordType { get { return RecordType.Pod; } }
        public bool IsLocalPod { get; set; }
        internal string Description { get; set; }

        public override void UpdateRecord(Record record)
        {
            var newRecord = record as Pod;
            // A record of any other type is ignored without error, and this instance stays
            // unchanged.
            if (newRecord == null)
            {
                return;
            }
            // ConnectionServers, IsLocalPod and Description are not copied, so they keep their
            // current values.
            this.Name = newRecord.Name;
            this.RetrievePodData = newRecord.RetrievePodData;
            this.Id = newRecord.Id;
            this.SiteId = newRecord.SiteId;
            this.DisplayName = newRecord.DisplayName;
            this.SiteName = newRecord.SiteName;
            this.AvailableDesktopPools = newRecord.AvailableDesktopPools;
            this.AvailableDesktopPoolsPercent = newRecord.AvailableDesktopPoolsPercent;
            this.AvailableFarms = newRecord.AvailableFarms;
            this.AvailableFarmsPercent = newRecord.AvailableFarmsPercent;
            // The list reference is shared with newRecord rather than copied, so a later change to
            // either list shows in both.
            this.EndpointList = newRecord.EndpointList;
            this.EndpointId = newRecord.EndpointId;
            this.EndpointURL = newRecord.EndpointURL;
            this.EndpointInterCState = newRecord.EndpointInterCState;
            this.State = newRecord.State;
            this.roundTripTime = newRecord.roundTripTime;

            // The nested objects are merged in place rather than replaced. These calls rely on the
            // constructor having created them, and they would throw if this instance's objects had
            // been set to null.
            this.HZCollectDiagnostics.UpdateRecord(newRecord.HZCollectDiagnostics);
            this.DataCollectionHorizonFaultsState.Update(newRecord.DataCollectionHorizonFaultsState);
        }
    }
}
