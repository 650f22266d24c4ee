/*
 * Models the reply for a report job: identifiers, a status string, a validity string, a type, and
 * a nested manifest that lists the produced blobs and echoes the request that made them. The
 * manifest holds a request context (a scope plus a body with a metric and a start/end period) and
 * a list of blobs, each with a link and a byte count. As an AzureResponse it yields no items from
 * GetItems, so a caller has to read Manifest.Blobs itself to reach the data. Every member is a
 * plain get/set pair with no checks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.Costs
{
    /// <summary>
    /// Derives from AzureResponse so it can be handled alongside other replies, and its only
    /// override is GetItems.
    /// </summary>
    public class CostDetailsOperationResultsAzureResponse : AzureResponse
    {
        private string id;

        private string name;

        /// <summary>
        /// Held as free text with no allowed values checked here, so callers must compare it with
        /// the strings they expect.
        /// </summary>
        private string status;

        /// <summary>
        /// Null until set, so code that walks Manifest.Blobs should test both Manifest and Blobs
        /// for null first.
        /// </summary>
        private CostDetailsOperationResultsAzureResponse.ManifestObject manifest;

        /// <summary>
        /// Kept as raw text and never parsed here, so any date comparison needs the caller to parse
        /// it first.
        /// </summary>
        private string validTill;

        private string type;

        /// <summary>
        /// A non-nullable Guid, so it always has a value; nothing in this class assigns one, so it
        /// stays at default(Guid) until a caller sets it.
        /// </summary>
        private Guid dataCollectorGeneratedGuid;

        // Constructors
        public CostDetailsOperationResultsAzureResponse()
        {
        }

        // Properties
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public CostDetailsOperationResultsAzureResponse.ManifestObject Manifest
        {
            get
            {
                return manifest;
            }
            set
            {
                manifest = value;
            }
        }

        public string ValidTill
        {
            get
            {
                return validTill;
            }
            set
            {
                validTill = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public Guid DataCollectorGeneratedGUID
        {
            get
            {
                return dataCollectorGeneratedGuid;
            }
            set
            {
                dataCollectorGeneratedGuid = value;
            }
        }

        /// <summary>
        /// The job's status only tells where the report files are, so it has nothing to store.
        /// </summary>
        public override IReadOnlyCollection<AzureBaseDataItem> GetItems()
        {
            // Returns a new empty list on every call, so callers always see zero items and no list
            // instance is shared between calls.
            return new List<AzureBaseDataItem>();
        }

        public class ManifestObject
        {
            /// <summary>
            /// ManifestVersion and DataFormat are stored as given, and nothing here branches on
            /// them, so an unfamiliar version or format passes through unchanged.
            /// </summary>
            private string manifestVersion;

            private string dataFormat;

            /// <summary>
            /// A declared count kept separately from Blobs; nothing here keeps the two in step, so
            /// use Blobs.Count when iterating.
            /// </summary>
            private int blobCount;

            /// <summary>
            /// An int tops out at 2,147,483,647, so a total above about 2 GB cannot be held in this
            /// field; BlobObject.ByteCount has the same range.
            /// </summary>
            private int byteCount;

            /// <summary>
            /// Only records the flag; this class does no decompression, so whoever downloads the
            /// blobs must act on it.
            /// </summary>
            private bool compressData;

            private CostDetailsOperationResultsAzureResponse.ManifestObject.RequestContextObject requestContext;

            /// <summary>
            /// Null until assigned rather than an empty list; each entry pairs one blob link with
            /// its size.
            /// </summary>
            private List<CostDetailsOperationResultsAzureResponse.ManifestObject.BlobObject> blobs;

            // Constructors
            public ManifestObject()
            {
            }

            // Properties
            public string ManifestVersion
            {
                get
                {
                    return manifestVersion;
                }
                set
                {
                    manifestVersion = value;
                }
            }

            public string DataFormat
            {
                get
                {
                    return dataFormat;
                }
                set
                {
                    dataFormat = value;
                }
            }

            public int BlobCount
            {
                get
                {
                    return blobCount;
                }
                set
                {
                    blobCount = value;
                }
            }

            public int ByteCount
            {
                get
                {
                    return byteCount;
                }
                set
                {
                    byteCount = value;
                }
            }

            public bool CompressData
            {
                get
                {
                    return compressData;
                }
                set
                {
                    compressData = value;
                }
            }

            /// <summary>
            /// Null until set, like the other nested objects, so reading
            /// RequestContext.RequestBody.TimePeriod.Start needs a null test at each step.
            /// </summary>
            public CostDetailsOperationResultsAzureResponse.ManifestObject.RequestContextObject RequestContext
            {
                get
                {
                    return requestContext;
                }
                set
                {
                    requestContext = value;
                }
            }

            public List<CostDetailsOperationResultsAzureResponse.ManifestObject.BlobObject> Blobs
            {
                get
                {
                    return blobs;
                }
                set
                {
                    blobs = value;
                }
            }

            /// <summary>
            /// Echoes the request that produced the report: a scope string and a body holding the
            /// metric and time period.
            /// </summary>
            public class RequestContextObject
            {
                private string requestScope;

                private CostDetailsOperationResultsAzureResponse.ManifestObject.RequestContextObject.RequestBodyObject requestBody;

                // Constructors
                public RequestContextObject()
                {
                }

                // Properties
                public string RequestScope
                {
                    get
                    {
                        return requestScope;
                    }
                    set
                    {
                        requestScope = value;
                    }
                }

                public CostDetailsOperationResultsAzureResponse.ManifestObject.RequestContextObject.RequestBodyObject RequestBody
                {
                    get
                    {
                        return requestBody;
                    }
                    set
                    {
                        requestBody = value;
                    }
                }

                public class RequestBodyObject
                {
                    /// <summary>
                    /// Stored as text only, with no list of allowed metric names in this class.
                    /// </summary>
                    private string metric;

                    private CostDetailsOperationResultsAzureResponse.ManifestObject.RequestContextObject.RequestBodyObject.TimePeriodObject timePeriod;

                    // Constructors
                    public RequestBodyObject()
                    {
                    }

                    // Properties
                    public string Metric
                    {
                        get
                        {
                            return metric;
                        }
                        set
                        {
                            metric = value;
                        }
                    }

                    public CostDetailsOperationResultsAzureResponse.ManifestObject.RequestContextObject.RequestBodyObject.TimePeriodObject TimePeriod
                    {
                        get
                        {
                            return timePeriod;
                        }
                        set
                        {
                            timePeriod = value;
                        }
                    }

                    /// <summary>
                    /// Start and End are raw strings with no parsing or ordering check, so an end
                    /// earlier than the start is kept as given.
                    /// </summary>
                    public class TimePeriodObject
                    {
                        private string start;

                        private string end;

                        // Constructors
                        public TimePeriodObject()
                        {
                        }

                        // Properties
                        public string Start
                        {
                            get
                            {
                                return start;
                            }
                            set
                            {
                                start = value;
                            }
                        }

                        public string End
                        {
                            get
                            {
                                return end;
                            }
                            set
                            {
                                end = value;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// One entry per blob; BlobLink is plain text that this class never opens or validates,
            /// and its ByteCount is a separate int that nothing compares with the manifest total.
            /// </summary>
            public class BlobObject
            {
                private string blobLink;

                private int byteCount;

                // Constructors
                public BlobObject()
                {
                }

                // Properties
                public string BlobLink
                {
                    get
                    {
                        return blobLink;
                    }
                    set
                    {
                        blobLink = value;
                    }
                }

                public int ByteCount
                {
                    get
                    {
                        return byteCount;
                    }
                    set
                    {
                        byteCount = value;
                    }
                }
            }
        }
    }
}
