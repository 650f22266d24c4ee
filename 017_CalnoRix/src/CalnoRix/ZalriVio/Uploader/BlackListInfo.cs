using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// The blacklisted values of one field of an entity: exact names, and '*' patterns as regex
    /// items.
    /// </summary>
    public class BlackListInfo
    {
        public string FieldName { get; set; }

        public HashSet<BlackListItem> NamesBlackList { get; set; }

        public HashSet<BlackListItem> WildCardsBlackList { get; set; }
    }
}
