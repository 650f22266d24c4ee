/*
 * Event data for a folder rename response. The constructor assigns neither property and their
 * setters are private, so a new instance has a null Folder and the default TreeUpdateSource.
 */
using System;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class FoldersRenameResponseEventArgs : System.EventArgs
    {
        private paFolderRecord _Folder;

        public FoldersRenameResponseEventArgs()
        {
        }

        public TreeUpdateSource RequestSource { get; private set; }

        public paFolderRecord Folder
        {
            get { return this._Folder; }
            private set { this._Folder = value; }
        }
    }
}
