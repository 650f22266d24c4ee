using System;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// Containter class for a single Blacklist Item
    /// does also provide methods that implement IEquatable for string comparison
    /// </summary>
    public class BlackListItem : IEquatable<BlackListItem>
    {
        private readonly string Item;

        public BlackListItem(string itm)
        {
            Item = itm;
        }

        /// <summary>
        /// Creates a BlackListItem Containter object based on the *-card based string, for example (*temp*)
        /// Characters like Regex.Escape(str) would escape are entered literally.
        /// </summary>
        /// <param name="itm">the *-card based string, for example (*temp*)</param>
        public static BlackListItem CreateRegexItem(string itm)
        {
            itm = Regex.Escape(itm);
            // Regex.Escape turns every star into "\*", so this restores plain stars and leaves
            // them as the only wildcards. For example, "*temp.*" escapes to "\*temp\.\*", becomes
            // "*temp\.*" here, and then "^.*temp\..*$".
            itm = itm.Replace("\\*", "*");
            // The anchors make the pattern match the whole string rather than any part of it.
            itm = "^" + itm.Replace("*", ".*") + "$";

            return new BlackListItem(itm);
        }


        /// <summary>
        /// value of pattern to black-list
        /// </summary>
        public string Value
        {
            get
            {
                return this.Item;
            }
        }

        /// <summary>
        /// returns the HashCode of Value (lower case)
        /// </summary>
        public override int GetHashCode()
        {
            // The value is lowercased so entries that differ only in case hash alike, matching
            // Equals.
            return this.Value.ToLower().GetHashCode();
        }

        /// <summary>
        /// compares the Item value and returns the comparison result of object
        /// </summary>
        /// <param name="obj">compare with</param>
        /// <returns>true if equal else false</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as BlackListItem);
        }

        /// <summary>
        /// compares the Item value and returns the comparison result of BlackListItem obj
        /// </summary>
        /// <param name="other">compare with</param>
        /// <returns>true if equal else false</returns>
        public bool Equals(BlackListItem other)
        {
            // A null value compares unequal.
            return other == null ? false : this.Value.Equals(other.Value, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
