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
        /// "Root\Items" and "Item1" give "Root\Items\Item1"; under the empty path the child's
        /// name is its path.
        /// </summary>
        public static string GetChildPath(string path, string name)
        {
            return string.IsNullOrEmpty(path) ? name : path + "\\" + name;
        }

        /// <summary>
        /// "CN=Item1,CN=Items,CN=Root" gives "Root\Items\Item1": the names of the relative
        /// distinguished names, outermost first, with their escapes removed.
        /// </summary>
        public static string DistinguishedNameToPath(string dn)
        {
            List<string> names = new List<string>();
            System.Text.StringBuilder name = new System.Text.StringBuilder();
            bool inValue = false;
            for (int i = 0; i < (dn ?? string.Empty).Length; i++)
            {
                char c = dn[i];
                if (c == '\\' && i + 1 < dn.Length)
                {
                    name.Append(dn[++i]);
                }
                else if (c == ',')
                {
                    names.Insert(0, name.ToString());
                    name.Length = 0;
                    inValue = false;
                }
                else if (inValue)
                {
                    name.Append(c);
                }
                else if (c == '=')
                {
                    inValue = true;
                }
            }
            if (inValue)
            {
                names.Insert(0, name.ToString());
            }
            return string.Join("\\", names.ToArray());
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
