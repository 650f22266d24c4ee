using System;

namespace AzureCloud.API.Utils
{
    /// <summary>
    /// Azure resource ids compare without regard to case: they are kept in one form so that ids
    /// from different calls match.
    /// </summary>
    public static class AzureStringUtils
    {
        public static string NormalizeAzureString(this string value)
        {
            return value?.Trim().TrimEnd('/').ToLowerInvariant();
        }

        /// <summary>
        /// The segment after "resourceGroups" in an id such as
        /// /subscriptions/abc/resourceGroups/rg1/providers/...; null when the id has none.
        /// </summary>
        /// <summary>
        /// Each entry normalized like <see cref="NormalizeAzureString"/>; null stays null.
        /// </summary>
        public static string[] NormalizeAzureStringCollection(string[] values)
        {
            return values == null ? null : Array.ConvertAll(values, NormalizeAzureString);
        }

        /// <summary>
        /// The segment after "subscriptions" in a resource id such as
        /// "/subscriptions/{id}/resourceGroups/..."; null when the id names no subscription.
        /// </summary>
        public static string ExtractSubscriptionIdFromAzureId(this string azureId)
        {
            var segments = (azureId ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var index = Array.FindIndex(segments, s => s.Equals("subscriptions", StringComparison.OrdinalIgnoreCase));
            return index >= 0 && index + 1 < segments.Length ? segments[index + 1] : null;
        }

        public static string ExtractResourceGroupNameFromAzureId(string azureId)
        {
            var segments = (azureId ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var index = Array.FindIndex(segments, s => s.Equals("resourceGroups", StringComparison.OrdinalIgnoreCase));
            return index >= 0 && index + 1 < segments.Length ? segments[index + 1] : null;
        }
    }
}
