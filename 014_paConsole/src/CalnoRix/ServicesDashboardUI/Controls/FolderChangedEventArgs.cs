/*
 * Event data holding one path string, set by the constructor and still writable through Path.
 */
using System;

namespace CalnoRix.ServicesDashboardUI.Controls
{
    public class FolderChangedEventArgs : EventArgs
    {
        private string path;


        public FolderChangedEventArgs(string path)
        {
            Path = path;
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }
    }
}
