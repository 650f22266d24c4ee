using System;
using System.IO;

namespace CalnoRix.Servers
{
    // Summary:
    //      A shortcut (.lnk file) that sxInstallerCommand creates at installation, at a full
    //      path such as "\\srv\C$\Users\Public\Desktop\App.lnk", pointing at a target path as
    //      the remote server sees it (see sxInstallerCommand.GetRelativePath).
    public class sxInstallerShortcut
    {
        private string _sFullPath;                                              // Path of the .lnk file
        private string _sTargetPath;                                            // What the shortcut starts

        public sxInstallerShortcut(string FullPath, string TargetPath)
        {
            _sFullPath = FullPath;
            _sTargetPath = TargetPath;
        }

        // Summary:
        //      Returns the path of the shortcut file
        public string sFullPath
        {
            get { return _sFullPath; }
        }

        // Summary:
        //      Writes the shortcut file through the Windows Script Host shell object
        public void Create()
        {
            dynamic oShell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            dynamic oLink = oShell.CreateShortcut(_sFullPath);
            oLink.TargetPath = _sTargetPath;
            oLink.Save();
        }

        // Summary:
        //      Deletes a shortcut file created before
        public static void Delete(string sPath)
        {
            File.Delete(sPath);
        }
    }
}
