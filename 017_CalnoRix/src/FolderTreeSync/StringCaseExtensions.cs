/*
 * Adds an extension method that upper-cases a string using culture-invariant casing rules.
 */
namespace FolderTreeSync
{
    internal static class StringCaseExtensions
    {
        public static string ToUpperCaseInvariant(this string source)
        {
            return source.ToUpperInvariant();
        }
    }
}
