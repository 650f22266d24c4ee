using System.Linq;

namespace App
{
    /// <summary>
    /// Provides a few useful helpers that manipulate routes and their segments.
    /// </summary>
    internal static class PathHelpers
    {
        /// <summary>
        /// A shorthand way of concatenating a number of path segments and prepending a slash.
        /// </summary>
        /// <param name="paths">An array of route segments.</param>
        /// <returns>The concatenated route.</returns>
        public static string JoinPaths(params string[]? paths)
        {
            // Null, empty and whitespace-only segments are dropped; with none left, the root "/"
            // is returned.
            var notEmptyPaths = paths?.Where(p => !string.IsNullOrWhiteSpace(p))?.ToArray();

            if (notEmptyPaths == null || notEmptyPaths.Length == 0)
            {
                return "/";
            }

            var slash = "/";
            var forwardSlash = "/";

            // Only outer slashes are trimmed, so inner ones stay: ("a/", " ", "/b/c/") gives
            // "/a/b/c".
            return slash + string.Join(forwardSlash, notEmptyPaths.Select(p => p.Trim('/')));
        }

        /// <summary>
        /// Joins the segments into one route, as JoinPaths does.
        /// </summary>
        public static string Combine(string[] paths)
        {
            return JoinPaths(paths);
        }

        /// <summary>
        /// Joins the segments into one route, or gives null when any segment is missing, so that
        /// no route with a hole in it is made.
        /// </summary>
        public static string SafeGetAzurePath(string[] paths)
        {
            return paths == null || paths.Any(string.IsNullOrWhiteSpace) ? null : JoinPaths(paths);
        }
    }

}
