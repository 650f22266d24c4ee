/*
 * Holds, as a constant, the response header name reporting remaining subscription reads.
 */
namespace App
{
    internal static class RateLimitHeaders
    {
        public const string RemainingSubscriptionReadsHeader = "x-ms-ratelimit-remaining-subscription-reads";
    }
}
