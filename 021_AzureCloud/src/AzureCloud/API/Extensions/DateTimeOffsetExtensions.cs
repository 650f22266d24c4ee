using System;

namespace AzureCloud.API.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        ///     Returns datetime in string format for an Azure Reports call.
        ///     If date is null, returns the MinValue for the DateTimeOffset as a string.
        /// </summary>
        public static string ToReportDateParam(this DateTimeOffset? date)
        {
            // A null date maps to DateTimeOffset.MinValue, so callers always get a formatted date
            // string, never null.
            return date?.UtcDateTime.ToString(AzureConstants.Iso8601DateTime) ?? DateTimeOffset.MinValue.ToString(AzureConstants.Iso8601DateTime);
        }

        /// <summary>
        ///     Returns datetime in string format for an Azure Reports call.
        ///     Date is converted to UTC if local date
        /// </summary>
        public static string ToReportDateParam(this DateTimeOffset date)
        {
            // The offset is applied first, e.g. 10:00+02:00 is formatted as 08:00 UTC.
            return date.UtcDateTime.ToString(AzureConstants.Iso8601DateTime);
        }
    }
}
