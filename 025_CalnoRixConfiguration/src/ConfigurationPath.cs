using System.Collections.Generic;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Element paths are names joined by backslashes, e.g. "Root\Items\Item1".
    /// </summary>
    public static class ConfigurationPath
    {
        /// <summary>
        /// "Root\Items\Item1" gives "Root\Items"; a path with no backslash gives the empty path.
        /// </summary>
        public static string GetParentPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            int index = path.LastIndexOf('\\');
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>
        /// The depth of a path: "Root" is 0, "Root\Items" is 1.
        /// </summary>
        public static int GetTreePathLevel(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }
            int level = 0;
            foreach (char c in path)
            {
                if (c == '\\')
                {
                    level++;
                }
            }
            return level;
        }

        /// <summary>
        /// Orders objects by the depth of their paths, then by path without regard to case, so a
        /// parent comes before its children.
        /// </summary>
        public static System.Comparison<T> CreateTreeSortComparer<T>(GetObjectPath<T> pathResolver)
        {
            return (x, y) =>
            {
                string px = pathResolver(x) ?? string.Empty;
                string py = pathResolver(y) ?? string.Empty;
                int byLevel = GetTreePathLevel(px).CompareTo(GetTreePathLevel(py));
                return byLevel != 0 ? byLevel : string.Compare(px, py, System.StringComparison.OrdinalIgnoreCase);
            };
        }
    }

    /// <summary>
    /// Gives the path of an object placed in a tree.
    /// </summary>
    public delegate string GetObjectPath<T>(T obj);
}
