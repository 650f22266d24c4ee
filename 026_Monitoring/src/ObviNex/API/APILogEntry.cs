using System;

namespace ObviNex.API
{
    /// <summary>
    /// One cloud API call as the provider log writes it. Retrieved is filled in from the snapshot
    /// the call contributed to.
    /// </summary>
    public class APILogEntry
    {
        public string Entity { get; set; }

        public DateTime Time { get; set; }

        public long DurationInMS { get; set; }

        public long ResponseSize { get; set; }

        public int Retrieved { get; set; }

        public bool Success { get; set; }

        public int? Total { get; set; }

        public string Uri { get; set; }

        public string ErrorMessage { get; set; }

        public int HttpStatusCode { get; set; }

        public bool IsThrottlingError { get; set; }

        /// <summary>
        /// Takes the entity name from the last segment of the Uri's path, as in
        /// ".../monitorodata/Machines?$top=10" giving "Machines".
        /// </summary>
        public void ReadEntityFromUrl()
        {
            if (string.IsNullOrEmpty(Uri))
                return;

            string path = Uri.Split('?')[0].TrimEnd('/');
            Entity = path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
