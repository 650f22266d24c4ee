/*
 * A LinkLabel with a download count that sorts in ascending order of DownloadCount and, when
 * counts are equal, by text in reverse order. Null sorts before any label, and comparing with any
 * other type throws ArgumentException.
 */
using System;
using System.Windows.Forms;

namespace paConsole.UI.Instructions
{
    public class SortedLinkLabel : LinkLabel, IComparable, IComparable<SortedLinkLabel>
    {
        private int _DownloadCount;

        public SortedLinkLabel()
        {
        }

        public int DownloadCount
        {
            get { return _DownloadCount; }
            set { _DownloadCount = value; }
        }

        public int CompareTo(SortedLinkLabel other)
        {
            return CompareTo((object)other);
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            SortedLinkLabel other = obj as SortedLinkLabel;
            if (other == null)
                throw new ArgumentException("Argument must be SortedLinkedLabel.");

            int result = DownloadCount.CompareTo(other.DownloadCount);
            if (result != 0)
                return result;

            string otherText = other.Text;
            if (otherText == null)
                otherText = string.Empty;

            // The operands are swapped, so equal counts order text descending: with texts "A" and
            // "B", "B" sorts first.
            return otherText.CompareTo((object)this.Text);
        }
    }
}
