using System.Collections.Generic;
using System.DirectoryServices;

using CalnoRix.DS;

namespace CalnoRix.Controls
{
    /// <summary>
    /// One directory object of a flat (non-tree) browser list: the values of the LDAP attributes
    /// asked for, and, when the DN is parsed, the path of its parent.
    /// </summary>
    public class sxFlatBrowserItem
    {
        private readonly Dictionary<string, string> dicValues = new Dictionary<string, string>();

        public sxFlatBrowserItem(string[] arrProperties, SearchResult oSearchRes, bool bParseDN)
        {
            this.Path = oSearchRes.Path;
            foreach (string sProp in arrProperties)
            {
                ResultPropertyValueCollection oValues = oSearchRes.Properties[sProp];
                this.dicValues[sProp] = oValues.Count > 0 ? oValues[0].ToString() : string.Empty;
            }

            string sDN = this["distinguishedName"];
            this.Parent = bParseDN && sDN.Length > 0 ? dsHelper.ParseDN(sDN) : string.Empty;
        }

        /// <summary>
        /// The ADsPath of the object.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The parent (OU) path, empty when the DN is not parsed.
        /// </summary>
        public string Parent { get; private set; }

        /// <summary>
        /// The value of an attribute asked for, empty for one not asked for or not set.
        /// </summary>
        public string this[string sProperty]
        {
            get
            {
                string sValue;
                return this.dicValues.TryGetValue(sProperty, out sValue) ? sValue : string.Empty;
            }
        }
    }
}
