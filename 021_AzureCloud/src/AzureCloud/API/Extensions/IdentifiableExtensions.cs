using System;
using AzureCloud.API.Models;

namespace AzureCloud.API.Extensions
{
    /// <summary>
    /// Adds extensions to instances of <see cref="IIdentifiable"/>.
    /// </summary>
    public static class IdentifiableExtensions
    {
        /// <summary>
        /// Determines if two hierarchical items are related.
        /// </summary>
        /// <example>
        /// I.E.: Imagine two providers, one with the name "Provider" and another with "ProviderWithAnotherName"
        /// Name is the ID in ResourceManagement.
        /// A function calling <c>isChildOf</c> with the string <c>Provider</c> over an instance of <see cref="IIdentifiable"/>
        /// representing "Provider/ResourceType" will yield <c>true</c>. Another function calling <c>isChildOf</c> with <c>Provider</c>
        /// over an instance representing "ProviderWithAnotherName/ResourceType" but yield false, since the names must match
        /// exactly the same thing.
        /// </example>
        /// <param name="identifiable">The instance of the child <see cref="IIdentifiable"/>.</param>
        /// <param name="parentId">The ID of the parent hierarchy.</param>
        public static bool IsChildOf(this IIdentifiable identifiable, string parentId)
        {
            // Both sides get a trailing slash, so "Provider" matches "Provider/ResourceType" but
            // not "ProviderWithAnotherName/ResourceType". Case is ignored under the current
            // culture, and an Id equal to parentId also counts as a child. Neither may be null.
            return identifiable.Id.WithTrailingSlash().StartsWith(parentId.WithTrailingSlash(), true, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Appends a trailing to a string if not present.
        /// </summary>
        /// <param name="text">The string to test and possibly transform.</param>
        /// <returns>The string having a trailing slash.</returns>
        static string WithTrailingSlash(this string text)
        {
            // An empty string becomes "/".
            if (!text.EndsWith("/"))
                return text + "/";

            return text;
        }
    }
}
