using System.Collections.Generic;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A request for the size of one folder: its path and the sub folders to leave out of the count
    /// (they are counted by another request). It travels to the machine XML-serialized in the
    /// action's property bag.
    /// </summary>
    public class FolderSizeRequest
    {
        public FolderSizeRequest()
        {
            ExcludeList = new List<string>();
        }

        public FolderSizeRequest(string path, List<string> excludeList)
        {
            Path = path;
            ExcludeList = excludeList;
        }

        public string Path { get; set; }

        public List<string> ExcludeList { get; set; }
    }
}
