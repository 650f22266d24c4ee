/*
 * Holds the state of one Azure REST query: the request (URL, body, and an HTTP method that
 * defaults to GET), the raw JSON response and its deserialized object, response metadata strings,
 * and timing. Subclasses supply the type to deserialize into and the paging contract: whether
 * results are paged, the link to the next page, and how a fetched page is merged through
 * AppendPage. GetSubItems reports no nested queries unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AzureCloud.API.Models
{
    public abstract class AzureQueryBaseItem : IAzureQueryableItem
    {
        #region Private Fields
        private long totalMilliseconds;
        private DateTime lastUpdateTimeStamp;
        private ItemStatus status;
        private string dataJson;
        private bool dataChanged;
        private string remainingReads;
        private string contentLength;
        private string responseReasonPhrase;
        private string responseStatusCode;
        private object deserializedData;
        private string apiUrl;
        private string apiBody;
        /// <summary>
        /// Only the setters of TotalMilliseconds and LastUpdateTimeStamp take this lock; their
        /// getters and every other field are read and written without it.
        /// </summary>
        private readonly object syncRoot = new object();
        private string httpMethod = "GET";
        #endregion

        #region Public Properties

        public string DataJSON
        {
            get { return dataJson; }

            set
            {
                // Every assignment recomputes DataChanged, so storing the same text again resets
                // the flag to false; read the flag right after setting the JSON.
                this.DataChanged = dataJson != value;

                if (DataChanged)
                {
                    dataJson = value;
                }
            }
        }

        public object DeserializedData { get { return deserializedData; } set { deserializedData = value; } }

        public string ApiUrl { get => apiUrl; set => apiUrl = value; }
        public string ApiBody { get => apiBody; set => apiBody = value; }

        public string HttpMethod { get => httpMethod; set => httpMethod = value; }

        /// <summary>
        /// The base returns an empty sequence; subclasses that hold nested queries override it.
        /// </summary>
        public virtual IEnumerable<IAzureQueryableItem> GetSubItems()
        {
            return Enumerable.Empty<IAzureQueryableItem>();
        }

        public bool DataChanged { get => dataChanged; set => dataChanged = value; }
        public long TotalMilliseconds { get => totalMilliseconds; set { lock (this.syncRoot) { totalMilliseconds = value; } } }
        /// <summary>
        /// Formatting uses the invariant culture, so the text does not change with the machine's
        /// locale; it gives hours, minutes, seconds and milliseconds, such as 09:15:03.042.
        /// </summary>
        public string LastUpdateTimeStampStr { get => lastUpdateTimeStamp.ToString("hh:mm:ss.fff", CultureInfo.InvariantCulture); }
        public DateTime LastUpdateTimeStamp { get { return lastUpdateTimeStamp; } set { lock (this.syncRoot) { lastUpdateTimeStamp = value; } } }
        #endregion

        #region IAzureQueryableItem Members
        public abstract Type TargetDataType { get; }
        public ItemStatus Status { get => status; set => status = value; }
        public string RemainingReads { get => remainingReads; set => remainingReads = value; }
        public string ContentLength { get => contentLength; set => contentLength = value; }
        public string ResponseStatusCode { get => responseStatusCode; set => responseStatusCode = value; }
        public string ResponseReasonPhrase { get => responseReasonPhrase; set => responseReasonPhrase = value; }
        public abstract string NextPageLink { get; }

        public abstract bool DataPaged { get; }

        public abstract void AppendPage(IAzureQueryableItem item);
        #endregion
    }
}
