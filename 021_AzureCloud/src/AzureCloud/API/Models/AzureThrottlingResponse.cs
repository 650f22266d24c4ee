/*
 * Carries a throttling entry: a key, a period in seconds, and a value counted over that period.
 */
using Newtonsoft.Json;

namespace AzureCloud.API.Models
{
    public class AzureThrottlingResponse
    {
        public AzureThrottlingResponse()
        {
        }

        public string Key { get; set; }

        public int TimePeriodSec { get; set; }

        public int Value { get; set; }
    }
}
