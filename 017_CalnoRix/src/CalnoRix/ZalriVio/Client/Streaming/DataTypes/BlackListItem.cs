/*
 * Wraps a string as a blacklist entry whose equality and hashing ignore case, so a HashSet keeps
 * one entry regardless of spelling. The static helpers turn a wildcard pattern into an anchored
 * regular expression before wrapping it.
 */
using System;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class BlackListItem : IEquatable<BlackListItem>
    {
        private readonly string _item;

        public BlackListItem(string itm)
        {
            _item = itm;
        }

        public string Value => _item;

        public bool Equals(BlackListItem other)
        {
            return other != null && Value.Equals(other.Value, StringComparison.InvariantCultureIgnoreCase);
        }

        public static BlackListItem CreateRegexItem(string itm)
        {
            itm = CreateRegexString(itm);
            return new BlackListItem(itm);
        }

        /// <summary>
        /// Escapes every regex metacharacter, restores each escaped asterisk, then lets it match
        /// any run of characters: "app*.log" becomes "^app.*\.log$".
        /// </summary>
        public static string CreateRegexString(string itm)
        {
            itm = Regex.Escape(itm);
            itm = itm.Replace("\\*", "*");
            itm = "^" + itm.Replace("*", ".*") + "$";
            return itm;
        }

        /// <summary>
        /// Lower-cases before hashing so values that are equal under Equals land in the same
        /// bucket; a null value throws here and in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.ToLower().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BlackListItem);
        }
    }
}
