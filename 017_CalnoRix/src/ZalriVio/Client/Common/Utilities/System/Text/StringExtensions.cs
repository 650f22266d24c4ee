/*
 * Adds a ToUpper string extension that upper-cases with the invariant culture rather than the
 * current one.
 */
namespace ZalriVio.Client.Common.Utilities.System.Text;
using global::System.Diagnostics.CodeAnalysis;

internal static class StringExtensions
 {
     [SuppressMessage("Globalization", "CA1304:Specify CultureInfo", Justification = "Not required per requirements")]
     public static string ToUpper(this string str) => str.ToUpperInvariant();
 }
