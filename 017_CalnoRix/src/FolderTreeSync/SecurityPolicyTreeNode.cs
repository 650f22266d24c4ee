/*
 * Wraps a scheme item as a tree node. The item is stored privately, and Id, Title and four
 * placement flags are separate settable properties that the constructor does not fill.
 */
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace FolderTreeSync
{
    class SecurityPolicyTreeNode
    {
        SecurityPolicySchemeItem schemeItem;

        string id, title;
        /// <summary>
        /// Until they are set through the properties, the four flags stay false and id and title
        /// stay null.
        /// </summary>
        bool onlyFolder, onlyComputer, onlyRoot, notOnRoot;

        public SecurityPolicyTreeNode(SecurityPolicySchemeItem item)
        {
            this.schemeItem = item;
        }

        public string Id { get => id; set => id = value; }
        public string Title { get => title; set => title = value; }
        public bool OnlyFolder { get => onlyFolder; set => onlyFolder = value; }
        public bool OnlyComputer { get => onlyComputer; set => onlyComputer = value; }
        public bool OnlyRoot { get => onlyRoot; set => onlyRoot = value; }
        public bool NotOnRoot { get => notOnRoot; set => notOnRoot = value; }
    }
}
