/*
 * Holds one group of SBA execution items along with a tab, output and error text, and integer keys
 * and an index. GetItemGroupKey hashes an item's complete output and error, so items whose text
 * differs only in letter case get the same key.
 */
using DevComponents.DotNetBar;
using System.ComponentModel;

namespace paConsole.UI.ActionsUIComponents.SBA
{
    public class ResultGroup
    {
        private BindingList<SBAExecutionItem> items;
        private SuperTabItem groupTab;
        private string output;
        private string error;
        private int hashKey;
        private int key;
        private int index;
        public ResultGroup()
        {
            // Items starts as an empty list and its setter is private, so callers add to this list
            // rather than replace it.
            Items = new BindingList<SBAExecutionItem>();
        }
        public BindingList<SBAExecutionItem> Items
        {
            get { return items; }
            private set { items = value; }
        }

        public SuperTabItem Tab
        {
            get { return groupTab; }
            set { this.groupTab = value; }
        }

        public string Output
        {
            get { return output; }
            set { this.output = value; }
        }

        public string Error
        {
            get { return error; }
            set { this.error = value; }
        }

        public int HashKey
        {
            get { return hashKey; }
            set { hashKey = value; }
        }

        /// <summary>
        /// Derived on each read from Index, for example Index 3 gives "Group 3".
        /// </summary>
        public string Name
        {
            get { return "Group " + this.Index; }
        }

        public int Key
        {
            get { return key; }
            set { key = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public static int GetItemGroupKey(SBAExecutionItem item)
        {
            // For output "OK" and error "Warn" the hashed text is "o:oke:warn". Lowercasing before
            // hashing makes the key ignore case.
            return string.Format("o:{0}e:{1}", item.GetCompleteOutput(), item.GetCompleteError()).ToLower().GetHashCode();
        }
    }
}
