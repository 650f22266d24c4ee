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
        /// The distinguished name without its first relative name: "CN=a,CN=b,O=c" gives
        /// "CN=b,O=c", and a name with one part gives the empty string. Escaped commas stay in
        /// their part.
        /// </summary>
        public static string GetParentDN(string dn)
        {
            int comma = FirstSeparator(dn);
            return comma < 0 ? string.Empty : dn.Substring(comma + 1);
        }

        /// <summary>
        /// The value of the first relative name, as written: "CN=a,CN=b" gives "a".
        /// </summary>
        public static string GetLastChunk(string dn)
        {
            if (string.IsNullOrEmpty(dn))
            {
                return string.Empty;
            }
            int comma = FirstSeparator(dn);
            string first = comma < 0 ? dn : dn.Substring(0, comma);
            int equals = first.IndexOf('=');
            return equals < 0 ? first : first.Substring(equals + 1);
        }

        private static int FirstSeparator(string dn)
        {
            for (int i = 0; i < (dn ?? string.Empty).Length; i++)
            {
                if (dn[i] == '\\')
                {
                    i++;
                }
                else if (dn[i] == ',')
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The name right below the root path: for the root "Store\Product" the path
        /// "Store\Product\1234\Root\Items" gives "1234". A path outside the root gives the empty
        /// string.
        /// </summary>
        public static string GetInstanceId(string rootPath, string path)
        {
            string prefix = rootPath + "\\";
            if (path == null || !path.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            string rest = path.Substring(prefix.Length);
            int index = rest.IndexOf('\\');
            return index < 0 ? rest : rest.Substring(0, index);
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
