namespace AzureCloud.API.Models
{
    /// <summary>
    /// A model that keeps the raw text of the response it was read from, for the event log.
    /// </summary>
    public class BaseModel
    {
        public string EventLogData { get; set; }
    }
}
