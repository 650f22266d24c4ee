/*
 * Constant keys for structured log properties; Events holds the values written under the Event
 * key.
 */
namespace AzureCloud.API
{
    public static class LogProperties
    {
        public const string Method = "method";
        public const string Event = "event";

        public const string Elapsed = "elapsed";

        public static class Events
        {
            public const string Start = "Start";
            public const string Finish = "Finish";
        }
    }
}
