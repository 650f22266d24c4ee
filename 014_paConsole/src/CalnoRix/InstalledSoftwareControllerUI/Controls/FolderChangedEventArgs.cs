/*
 * Event data carrying a single folder path, set at construction and writable afterwards.
 */
using System;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public class FolderChangedEventArgs : EventArgs
    {
        private string _path;

        public FolderChangedEventArgs(string path)
        {
            Path = path;
        }

        public string Path {
            get { return _path; }
            set { _path = value; }
        }
    }
}
