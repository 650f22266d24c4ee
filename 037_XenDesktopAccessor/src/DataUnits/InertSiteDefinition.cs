/*
 * Describes a monitored site: its identity, licensing details, one HttpCallsStat per kind of
 * queried resource, and counters and timestamps about data collection. Instances come from the
 * nested builder, which takes a name and GUID, either directly or from a SiteAllData. Build sets
 * only Key, Name and SiteGuid, and every other property keeps its default until assigned later.
 * The key is the site GUID as a string, and both the builder and the built object expose it
 * through FetchKey, so a builder and its product return the same key.
 */
using System;
using CommonLibrary.CommonClass;
using CommonLibrary.RestApi;

namespace XenDesktopAccessor.DataUnits
{
    public class InertSiteDefinition : IKeyedDef
    {
        public InertSiteDefinition()
        {
        }

        /// <summary>
        /// PLT is the first member and so has the value 0, which means a definition whose License
        /// is never assigned reports PLT.
        /// </summary>
        public enum licenseVersion
        {
            PLT,
            NOTPLT
        }

        /// <summary>
        /// Each With method stores a value and returns the same builder, so calls chain in any
        /// order and Build reads whatever was set last. The builder keeps its state after Build, so
        /// calling Build again yields a new definition with the same values.
        /// </summary>
        public class InertSiteBuilder : IInertObjectBuilder<InertSiteBuilder, SiteAllData>, IKeyedDef
        {
            public InertSiteBuilder()
            {
            }

            public InertSiteBuilder WithName(string value)
            {
                name = value;
                return this;
            }

            public InertSiteBuilder WithSiteGuid(Guid value)
            {
                siteGuid = value;
                return this;
            }

            /// <summary>
            /// Copies only the site name and BrokerServiceGroupUid, which becomes SiteGuid and
            /// therefore the key; a null currSite throws NullReferenceException on the first
            /// property read.
            /// </summary>
            public InertSiteBuilder WithAll(
                SiteAllData currSite)
            {
                return WithName(currSite.Name)
                    .WithSiteGuid(currSite.BrokerServiceGroupUid);
            }

            /// <summary>
            /// The key is computed before the object is created so that Key matches this builder's
            /// FetchKey. In the result, the HttpCallsStat properties are null, the counters and
            /// ProductVersion are zero, and the nullable timestamps are null.
            /// </summary>
            public InertSiteDefinition Build()
            {
                string currkey = FetchKey();
                return new InertSiteDefinition{
                    Key = currkey,
                    Name = name,
                    SiteGuid = siteGuid
                };
            }

            /// <summary>
            /// Formats the GUID in the default "D" form, 32 hex digits in hyphen-separated groups
            /// of 8-4-4-4-12, so calling WithSiteGuid again before Build changes the key.
            /// </summary>
            public string FetchKey()
            {
                return siteGuid.ToString();
            }

            private string name;

            private Guid siteGuid;
        }

        /// <summary>
        /// Settable independently of SiteGuid: assigning either one after Build does not update the
        /// other.
        /// </summary>
        public string Key
        {
            get => key;
            set => key = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public Guid SiteGuid
        {
            get => siteGuid;
            set => siteGuid = value;
        }

        /// <summary>
        /// Held as a float, so a decimal version such as 7.15 is stored as the nearest float value
        /// rather than exactly.
        /// </summary>
        public float ProductVersion
        {
            get => productVersion;
            set => productVersion = value;
        }

        public licenseVersion License
        {
            get => licence;
            set => licence = value;
        }

        public string LicenseServerName
        {
            get => licenseServerName;
            set => licenseServerName = value;
        }

        /// <summary>
        /// This is the first of eleven HttpCallsStat properties that pass straight through to their
        /// fields; all are null after Build until assigned.
        /// </summary>
        public HttpCallsStat MachinesHttpCallsStat
        {
            get => machinesHttpCallsStat;
            set => machinesHttpCallsStat = value;
        }

        public HttpCallsStat SessionsHttpCallsStat
        {
            get => sessionsHttpCallsStat;
            set => sessionsHttpCallsStat = value;
        }

        public HttpCallsStat ApplicationsHttpCallsStat
        {
            get => applicationsHttpCallsStat;
            set => applicationsHttpCallsStat = value;
        }


        public HttpCallsStat AppInstancesHttpCallsStat
        {
            get => appInstancesHttpCallsStat;
            set => appInstancesHttpCallsStat = value;
        }


        public HttpCallsStat CatalogsHttpCallsStat
        {
            get => catalogsHttpCallsStat;
            set => catalogsHttpCallsStat = value;
        }

        public HttpCallsStat CloudConnectorsHttpCallsStat
        {
            get => cloudConnectorsHttpCallsStat;
            set => cloudConnectorsHttpCallsStat = value;
        }

        public HttpCallsStat DeliveryGroupsHttpCallsStat
        {
            get => deliveryGroupsHttpCallsStat;
            set => deliveryGroupsHttpCallsStat = value;
        }

        public HttpCallsStat ResourceLocationsHttpCallsStat
        {
            get => resourceLocationsHttpCallsStat;
            set => resourceLocationsHttpCallsStat = value;
        }

        public HttpCallsStat ConnectionFailureLogsHttpCallsStat
        {
            get => failureLogsHttpCallsStat;
            set => failureLogsHttpCallsStat = value;
        }


        public HttpCallsStat ConnectionsHttpCallsStat
        {
            get => connectionsHttpCallsStat;
            set => connectionsHttpCallsStat = value;
        }

        public HttpCallsStat UsersHttpCallsStat
        {
            get => usersHttpCallsStat;
            set => usersHttpCallsStat = value;
        }

        /// <summary>
        /// The error counters are plain settable ints with no increment logic here. Nothing ties
        /// TotalErrors to the specific kinds or keeps ConcecutiveErrors at or below
        /// MaxConcecutiveErrors, so any such relation is left to the code that assigns them.
        /// </summary>
        public int TotalErrors
        {
            get => totalErrors;
            set => totalErrors = value;
        }

        public int CollectionModifiedErrors
        {
            get => collectionModifiedErrors;
            set => collectionModifiedErrors = value;
        }

        public int ThrottlingErrors
        {
            get => throttlingErrors;
            set => throttlingErrors = value;
        }

        public int MaxConcecutiveErrors
        {
            get => maxConcecutiveErrors;
            set => maxConcecutiveErrors = value;
        }

        public int ConcecutiveErrors
        {
            get => concecutiveErrors;
            set => concecutiveErrors = value;
        }

        /// <summary>
        /// A long in milliseconds, unlike LastCollectionDuration, which is a nullable TimeSpan;
        /// this one reads 0 rather than null before it is set.
        /// </summary>
        public long LongestModelQueryInMs
        {
            get => longestModelQueryInMs;
            set => longestModelQueryInMs = value;
        }

        public TimeSpan? LastCollectionDuration
        {
            get => lastCollectionDuration;
            set => lastCollectionDuration = value;
        }

        /// <summary>
        /// Null until assigned, independent of IsLastDataCollectionSuccessful, which defaults to
        /// false.
        /// </summary>
        public DateTimeOffset? LastSuccessfulDataCollectionTimestamp
        {
            get => lastSuccessfulDataCollectionTimestamp;
            set => lastSuccessfulDataCollectionTimestamp = value;
        }

        public int ThrottlingErrorsForLastSnapshot
        {
            get => throttlingErrorsForLastSnapshot;
            set => throttlingErrorsForLastSnapshot = value;
        }

        public int ThrottlingErrorsForLastHour
        {
            get => throttlingErrorsForLastHour;
            set => throttlingErrorsForLastHour = value;
        }

        public string DataCollectorName
        {
            get => dataCollectorName;
            set => dataCollectorName = value;
        }

        public bool IsLastDataCollectionSuccessful
        {
            get => isLastDataCollectionSuccessful;
            set => isLastDataCollectionSuccessful = value;
        }

        /// <summary>
        /// Returns the stored Key, which Build fills from the site GUID but which can be replaced
        /// through the Key setter.
        /// </summary>
        public string FetchKey()
        {
            return Key;
        }

        private string key;

        private string name;
        private Guid siteGuid;
        private float productVersion;
        private licenseVersion licence;
        private string licenseServerName;

        private HttpCallsStat machinesHttpCallsStat;
        private HttpCallsStat sessionsHttpCallsStat;
        private HttpCallsStat applicationsHttpCallsStat;
        private HttpCallsStat appInstancesHttpCallsStat;
        private HttpCallsStat catalogsHttpCallsStat;
        private HttpCallsStat cloudConnectorsHttpCallsStat;
        private HttpCallsStat deliveryGroupsHttpCallsStat;
        private HttpCallsStat resourceLocationsHttpCallsStat;
        private HttpCallsStat failureLogsHttpCallsStat;
        private HttpCallsStat connectionsHttpCallsStat;
        private HttpCallsStat usersHttpCallsStat;

        private int totalErrors;
        private int collectionModifiedErrors;
        private int throttlingErrors;
        private int maxConcecutiveErrors;
        private int concecutiveErrors;
        private long longestModelQueryInMs;

        private TimeSpan? lastCollectionDuration;
        private DateTimeOffset? lastSuccessfulDataCollectionTimestamp;
        private int throttlingErrorsForLastSnapshot;
        private int throttlingErrorsForLastHour;

        private string dataCollectorName;
        private bool isLastDataCollectionSuccessful;
    }
}
