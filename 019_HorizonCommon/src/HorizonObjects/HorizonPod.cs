/*
 * Holds the collected state of one pod. This covers site placement, display name, the endpoint
 * list and current endpoint, availability counts and percentages for desktop pools and farms,
 * state text and round-trip time, plus per-pod fault state and collection diagnostics. The
 * constructor creates the list, the fault state and the diagnostics objects, so none of them is
 * null on a new pod. EndpointListString flattens the endpoint list into one semicolon-separated
 * string. UpdateRecord refreshes the pod from a newer one: it copies the scalars, shares the
 * endpoint list, and passes the diagnostics on to the diagnostics object's own update.
 */
using System.Collections.Generic;

namespace HorizonCommon.HorizonObjects
{
    public class HorizonPod: HorizonRecord
    {
        private bool retrievePodData;
        private string siteId;
        private string siteName;
        private string displayName;
        private List<string> endpointList;
        private int availableDesktopPools;
        /// <summary>
        /// Percent values are stored separately from the counts. Nothing here derives them from
        /// AvailableDesktopPools or AvailableFarms, checks them against those counts, or limits
        /// them to 0 to 100.
        /// </summary>
        private int availableDesktopPoolsPercent;
        private int availableFarms;
        private int availableFarmsPercent;
        private DataCollectionHorizonFaultsState dataCollectionHorizonFaultsState;
        private HorizonCollectionDiagnostics hZCollectDiagnostics;
        private string endpointId;
        private string endpointURL;
        private bool endpointInterCState;
         private string state;
        /// <summary>
        /// Uses a Value suffix because the property is named roundTripTime. It is nullable, so null
        /// is held apart from a time of 0.
        /// </summary>
        private long? roundTripTimeValue;

        public HorizonPod() : base()
        {
            this.EndpointList = new List<string>();
            this.DataCollectionHorizonFaultsState = new DataCollectionHorizonFaultsState();
            this.HZCollectDiagnostics = new HorizonCollectionDiagnostics ();

        }

        public bool RetrievePodData
        {
            get
            {
                return retrievePodData;
            }
            set
            {
                this.retrievePodData = value;
            }
        }
        public string SiteId
        {
            get
            {
                return siteId;
            }
            set
            {
                this.siteId = value;
            }
        }
        public string SiteName
        {
            get
            {
                return siteName;
            }
            set
            {
                this.siteName = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                this.displayName = value;
            }
        }
        public List<string> EndpointList
        {
            get
            {
                return endpointList;
            }
            set
            {
                this.endpointList = value;
            }
        }
        public int AvailableDesktopPools
        {
            get
            {
                return availableDesktopPools;
            }
            set
            {
                this.availableDesktopPools = value;
            }
        }
        public int AvailableDesktopPoolsPercent
        {
            get
            {
                return availableDesktopPoolsPercent;
            }
            set
            {
                this.availableDesktopPoolsPercent = value;
            }
        }
       
        public int AvailableFarms
        {
            get
            {
                return availableFarms;
            }
            set
            {
                this.availableFarms = value;
            }
        }
        public int AvailableFarmsPercent
        {
            get
            {
                return availableFarmsPercent;
            }
            set
            {
                this.availableFarmsPercent = value;
            }
        }
        public DataCollectionHorizonFaultsState DataCollectionHorizonFaultsState
        {
            get
            {
                return dataCollectionHorizonFaultsState;
            }
            set
            {
                this.dataCollectionHorizonFaultsState = value;
            }
        }
        public HorizonCollectionDiagnostics HZCollectDiagnostics
        {
            get
            {
                return hZCollectDiagnostics;
            }
            set
            {
                this.hZCollectDiagnostics = value;
            }
        }
        /// <summary>
        /// Builds the text by appending each endpoint followed by "; ", so the result keeps a
        /// trailing separator: ["a", "b"] gives "a; b; ". A null list and an empty list both give
        /// null, because the accumulator starts as null and an empty loop never assigns it. A null
        /// entry contributes just "; ". The property is read-only, and nothing parses the text back
        /// into EndpointList.
        /// </summary>
        public string EndpointListString
        {
            get
            {
                if (this.EndpointList == null)
                {
                    return null;
                }

                string listAsString = null;

                foreach (var endpoint in this.EndpointList)
                {
                    listAsString += endpoint + "; ";
                }

                return listAsString;
            }
        }
        public string EndpointId
        {
            get
            {
                return endpointId;
            }
            set
            {
                this.endpointId = value;
            }
        }
        public string EndpointURL
        {
            get
            {
                return endpointURL;
            }
            set
            {
                this.endpointURL = value;
            }
        }
        public bool EndpointInterCState
        {
            get
            {
                return endpointInterCState;
            }
            set
            {
                this.endpointInterCState = value;
            }
        }
        public string State
        {
            get
            {
                return state;
            }
            set
            {
                this.state = value;
            }
        }
        public long? roundTripTime
        {
            get
            {
                return roundTripTimeValue;
            }
            set
            {
                this.roundTripTimeValue = value;
            }
        }

        public override HorizonType HorizonType => HorizonType.Pod;
        /// <summary>
        /// Refreshes in place the same way as HorizonConnectionServer. A null or non-pod argument
        /// leaves the pod unchanged, and no id match is checked before copying.
        /// </summary>
        public override void UpdateRecord(HorizonRecord record)
        {
            if (!(record is HorizonPod newHP))
            {
                return;
            }

            this.Name = newHP.Name;
            this.RetrievePodData = newHP.RetrievePodData;
            this.Id = newHP.Id;
            this.SiteId = newHP.SiteId;
            this.DisplayName = newHP.DisplayName;
            this.SiteName = newHP.SiteName;
            this.AvailableDesktopPools = newHP.AvailableDesktopPools;
            this.AvailableDesktopPoolsPercent = newHP.AvailableDesktopPoolsPercent;
            this.AvailableFarms = newHP.AvailableFarms;
            this.AvailableFarmsPercent = newHP.AvailableFarmsPercent;
            // Assigns the incoming list by reference, so both pods then share one List instance. A
            // later change made through either pod shows in the other. A null list on the source
            // makes this pod's list null too.
            this.EndpointList = newHP.EndpointList;
            this.EndpointId = newHP.EndpointId;
            this.EndpointURL = newHP.EndpointURL;
            this.EndpointInterCState = newHP.EndpointInterCState;
            this.State = newHP.State;
            this.roundTripTime = newHP.roundTripTime;
            // Diagnostics are not replaced; they are handed to the existing object's UpdateRecord,
            // so this pod keeps its own instance. That object must be non-null here; the
            // constructor sets one up, but the setter can later assign null. The fault state is
            // not copied at all.
            this.HZCollectDiagnostics.UpdateRecord(newHP.HZCollectDiagnostics);
        }
    }
}
