/*
 * Installs and removes a product on a remote Windows machine by copying files to the machine's
 * administrative shares, writing registry values through the remote registry, and creating
 * shortcuts. Install copies the source tree, queues Add/Remove Programs values, writes every
 * queued registry value, and then creates the shortcuts. Each value and shortcut written is also
 * recorded under Software\CalnoRix\<product>\Uninstall\<All or SID> in HKLM. Uninstall reads those
 * records back to delete the same values and shortcuts, then deletes the application folder and
 * the whole product key. Local drive paths are turned into UNC paths such as \\SRV\C$\... by
 * replacing ':' with '$'.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.Win32;
using CalnoRix.Core.Properties;

namespace CalnoRix.Servers
{
    // Summary:
    //      Used to control installation modes and processes
    public class sxInstallerCommand : sxCommandsBase
    {
        private bool _bAllUsers = true;                                         // Install application for given user or for all users
        private sxSession _oSession;                                            // Used for specific user options install
        private string _sApplicationFolder;                                     // Folder on the remote server for installing of the product
        private string _sLocalFolderForSourceFiles;                             // Local computer folder containing files and folders for installer on remote server
        private string _sProductName;                                           // Used to create a folder for products settings keys on the remote machine
        private List<sxInstallerShortcut> _colShortcuts = new List<sxInstallerShortcut>();          // List of shortcuts which will be created at installation
        private List<sxInstallerRegistryEntry> _colRegistryEntries = new List<sxInstallerRegistryEntry>();         // List of the registry values which will be set at installation
        /// <summary>
        /// Stays null until first read through colAdditionalFiles, which creates the list on
        /// demand.
        /// </summary>
        private List<string> _colAddiionalFiles;                                // List of addiitional files which will be copied on the remote machine
        private string _sAppWizDisplayName;                                     // Used for software uninstall user interface
        /// <summary>
        /// Written as the UninstallString value of the Add/Remove Programs entry built in
        /// AddToAppWiz.
        /// </summary>
        private string _sAppWizUninstallString;                                 
        private string _sAppWizIconPath;

        // Summary:
        //      Return protocol transport object
        private sxRPCProtocol _oProtocol
        {
            // Casts the base class transport on every read; the remote registry calls in this
            // class take the server name from it.
            get{ return (sxRPCProtocol)_oProtocolBase;}
        }        

        public event System.ComponentModel.CancelEventHandler evntBeforeInstall;        // Is called before installing process to allow to cancel the rest operations.
                                                                                        // If the handler sets Cancel property to True, the rest operations will be cancelled
        public event System.ComponentModel.CancelEventHandler evntBeforeUninstall;      // Is called before uninstalling process to allow to cancel the rest operations.
                                                                                        // If the handler sets Cancel property to True, the rest operations will be cancelled

        // Summary:
        //      Fires before installing process begins
        protected virtual bool FireBeforeInstall()
        {
            // With no subscribers the operation always proceeds.
            if (evntBeforeInstall == null)
                return true;
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            // All handlers share one args object, so Cancel holds whatever the last handler to
            // touch it left there.
            evntBeforeInstall(this, e);

            if (e.Cancel == true)
                return false;

            return true;
        }

        // Summary:
        //      Fires before uninstalling process begins
        protected virtual bool FireBeforeUninstall()
        {
            if (evntBeforeUninstall == null)
                return true;
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            evntBeforeUninstall(this, e);

            if (e.Cancel == true)
                return false;

            return true;
        }

        private string _sRegUninstallInReg //key in registry for storing all entries related to remote installation
        {
            // Root of the per-product records that Uninstall reads back; Uninstall deletes the
            // whole product key at the end.
            get { return @"Software\CalnoRix\" + _sProductName + @"\Uninstall"; }
        }

        private string _sSystemDrive
        {
            get
            {
                // Takes the drive share from the all-users desktop UNC path, e.g.
                // \\SRV\C$\Documents and Settings\All Users\Desktop gives prefix \\SRV\ (length
                // 6), the next backslash sits at index 8, so the result is C$.
                string strAllUsersDesktop = getAllUsersFolder("Common Desktop");
                string prefix = @"\\" + _oProtocol.sServerName + @"\";

                int postStart = prefix.Length;
                // Throws if the desktop path has no backslash after the share, because IndexOf
                // then returns -1 and Substring gets a negative length.
                int postEnd = strAllUsersDesktop.IndexOf(@"\", (int)postStart);
                return strAllUsersDesktop.Substring(postStart, postEnd - postStart);
            }
        }

        private string _sUserProfile
        {
            get
            {
                if (_oProtocol == null) throw new Exception(Resources.ErrorRPCConnection);

                // Reads the profile path from HKLM ProfileList, so it needs a session; its SID
                // names the ProfileList subkey.
                RegistryKey oRemoteRegistryConnection = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
                if (oRemoteRegistryConnection == null) throw new Exception(Resources.ErrorRemoteRegistryAccess);

                string sUserRegistryRowName = this._oSession.oSID.ToString();
                RegistryKey oRemoteRegistryKey = oRemoteRegistryConnection.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList\" + sUserRegistryRowName);

                // Read unexpanded so that %SystemDrive% can be swapped for the remote share name
                // rather than expanded against the local machine.
                string sPath = Convert.ToString(oRemoteRegistryKey.GetValue("ProfileImagePath", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
                if (sPath == null)
                    throw new Exception(string.Format(Resources.ErrorResolve, "%UserProfile%", _oProtocol.sServerName));

                // For example %SystemDrive%\Documents and Settings\name becomes C$\Documents and
                // Settings\name; getUserFolder later adds the \\server\ prefix.
                sPath = sPath.Replace("%SystemDrive%", _sSystemDrive);
                return sPath;
            }
        }

        #region Public properties

        // Summary:
        //      Returns product name
        public string sProductName
        {
            get { return _sProductName; }
        }

        // Summary:
        //      Defines whether to install application for all users or for the current only
        public bool bAllUsers
        {
            get { return _bAllUsers; }
            set { _bAllUsers = value; }
        }

        // Summary:
        //      Set or return destination application folder
        public string sApplicationFolder
        {
            get
            {
                if (_sApplicationFolder == null)
                {
                    // Computed once on first read, so this is the first point that needs the
                    // remote registry; later reads return the cached UNC path until a caller
                    // assigns a new one.
                    _sApplicationFolder = ProgramFiles + @"\CalnoRix\" + _sProductName;
                }
                return _sApplicationFolder;
            }
            set
            {
                _sApplicationFolder = value;
            }
        }

        // Summary:
        //      Set or return the folder for all setup files for remote installation
        public string sLocalFolderForSourceFiles
        {
            get { return _sLocalFolderForSourceFiles; }
            set { _sLocalFolderForSourceFiles = value; }
        }

        // Summary:
        //      Returns shortcuts collection object
        public List<sxInstallerShortcut> Shortcuts
        {
            get { return _colShortcuts; }
        }

        // Summary:
        //      Returns RegistryEntries collection object
        public List<sxInstallerRegistryEntry> RegistryEntries
        {
            get { return _colRegistryEntries; }
        }

        // Summary:
        //      Set or return the object of a session
        public sxSession oSession
        {
            set { _oSession = value; }
            get { return _oSession; }
        }

        // Summary:
        //      Checks whether the .Net frameworks 2.0 and above is installed on the remote computer or not
        public bool bHasFrameWork
        {
            get
            {
                // The version string is the last subkey name under the NDP key, such as
                // v2.0.50727.
                string sFrameWork = GetNetFrameworkVersion();
                if (sFrameWork == null)
                    return false;

                try
                {
                    // Character 1 is the major digit after the leading 'v', e.g. v4.0 gives 4. Any
                    // conversion failure counts as no framework.
                    int iVer = Convert.ToInt16(sFrameWork[1].ToString());
                    if (iVer >= 2) //framework is ok
                        return true;
                    else
                        return false;
                }
                catch { return false; }
            }
        }

        // Summary:
        //      Used for storing the information which will be accessible
        //      via Software Uninstall windows applet without running the remote gp removers.
        //      Allows to set or return the display name of the application
        public string sAppWizDisplayName
        {
            set { _sAppWizDisplayName = value; }
            get { return _sAppWizDisplayName; }
        }
        public string sAppWizUnInstallString
        {
            set { _sAppWizUninstallString = value; }
            get { return _sAppWizUninstallString; }
        }
        public string sAppWizIconPath
        {
            set { _sAppWizIconPath = value; }
            get { return _sAppWizIconPath; }
        }
        #endregion

        #region Static properties

        public string DesktopFolder //destination folder for the desktop shortcut
        {
            get
            {
                // All-users mode uses the machine-wide Shell Folders values; per-user mode needs
                // oSession because it reads that user's hive.
                if (_bAllUsers)
                    return getAllUsersFolder("Common Desktop");
                else
                    return getUserFolder("Desktop");
            }
        }

        public string QuickLunchFolder //destination folder for the quik lunch toolbar user panel
        {
            get
            {
                // The Quick Launch path is built by appending the fixed subfolder to the resolved
                // AppData folder.
                if (_bAllUsers)
                    return getAllUsersFolder("Common AppData") + @"\Microsoft\Internet Explorer\Quick Launch";
                else
                    return getUserFolder("AppData") + @"\Microsoft\Internet Explorer\Quick Launch";
            }
        }

        public string StartMenuFolder //destination folder for current user start menu
        {
            get
            {
                if (_bAllUsers)
                    return getAllUsersFolder("Common Start Menu") + @"\Programs";
                else
                    return getUserFolder("Start Menu") + @"\Programs";
            }
        }

        // Summary:
        //      Returns program files folder name
        public string ProgramFiles
        {
            get
            {
                // The value comes from the remote machine's registry, so it reflects that
                // machine's Program Files location and not the local one.
                if (_oProtocol == null) throw new Exception(Resources.ErrorRPCConnection);

                RegistryKey oRemoteRegistryConnection = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
                if (oRemoteRegistryConnection == null) throw new Exception(Resources.ErrorRemoteRegistryAccess);

                RegistryKey oRemoteRegistryKey = oRemoteRegistryConnection.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion");

                string sProgFolder = Convert.ToString(oRemoteRegistryKey.GetValue("ProgramFilesDir", null));
                
                if (sProgFolder == null)
                    throw new Exception(string.Format(Resources.ErrorProgramFilesResolve,_oProtocol.sServerName));


                // For example C:\Program Files on server SRV becomes \\SRV\C$\Program Files, which
                // is reached through the administrative share.
                return @"\\" + _oProtocol.sServerName + @"\" + sProgFolder.Replace(':', '$');
            }
        }

        // Summary:
        //      Set or return additianl files to copy to the remote computer
        public List<string> colAdditionalFiles
        {
            get
            {
                // Created lazily so callers can add files straight into the returned list.
                if (_colAddiionalFiles == null)
                    _colAddiionalFiles = new List<string>();
                return _colAddiionalFiles;
            }
        }

        // Summary:
        //      Check whether the classic version of remote installers is installed on the remote computer
        public bool bClassicInstalled
        {
            get
            {
                // Looks for the file through the UNC application folder, so this also needs the
                // remote registry on first use of sApplicationFolder.
                string sClsGPRPath = sApplicationFolder + @"\GPRemoverBasic.exe";
                return File.Exists(sClsGPRPath);
            }
        }
        #endregion


        #region Constructors

        public sxInstallerCommand(sxRPCProtocol oProtocol, string ProductName)
            : base(oProtocol)
        {
            // The product name is fixed here; it names the default application folder, the
            // Add/Remove key and the bookkeeping key.
            _sProductName = ProductName;
        }

        #endregion

        #region Install methods

        // Summary:
        //      Installs a product on a remote server using files located in local folder
        //      as specified in sLocalFolderForSourceFiles
        public bool Install()
        {
            try
            {
                // Cleared first so a message left by an earlier run is not reported for this one.
                _sLastError = null;
                if (FireBeforeInstall() == false)
                    return false;

                // Files go first; if copying throws, no registry values or shortcuts are written.
                this.CopyFiles();
                // This must come before SetRegistryKeys because it only appends to
                // RegistryEntries, and SetRegistryKeys is what writes them and records them for
                // uninstall.
                this.AddToAppWiz();
                this.SetRegistryKeys();
                this.CreateShortcuts();
                // Any exception in the steps above ends the run with false and the message in
                // _sLastError; steps already completed are not undone.
                return true;
            }
            catch (Exception e)
            {
                // Only the message is kept; the exception itself is not rethrown.
                _sLastError = e.Message;
                return false;
            }
        }

        // Summary:
        //      Get the relative path
        public string GetRelativePath(string sPath)
        {
            // A path with no double backslash is taken to be local already and returned unchanged.
            if (sPath.LastIndexOf(@"\\") < 0)
                return sPath;

            // Skips past the server name: \\SRV\C$\Program Files\X has its first backslash from
            // index 2 at index 5, so the rest is C$\Program Files\X, which becomes C:\Program
            // Files\X.
            return sPath.Substring(sPath.IndexOfAny(new char[] { '\\' }, 2) + 1).Replace('$',':');
        }
        #endregion

        #region Add or Remove from Install/Uninstall applet

        // Summary:
        //      Add CalnoRix entry into "Software uninstall" windows applet.
        //      These values will be used if run Software Uninstall applet (requires writing access)
        private void AddToAppWiz()
        {
            //add information to the registry
            this.RegistryEntries.Add(
                new sxInstallerRegistryEntry(RegistryHive.LocalMachine,
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Remote" + _sProductName,
                    "DisplayName",
                    _sAppWizDisplayName));

            // All three values go under HKLM Uninstall\Remote<product>; because they pass through
            // SetRegistryKeys they are recorded like any other value and removed at uninstall.
            this.RegistryEntries.Add(
                new sxInstallerRegistryEntry(RegistryHive.LocalMachine,
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Remote" + _sProductName,
                    "UninstallString",
                    _sAppWizUninstallString));

            // DisplayIcon is written only when an icon path was supplied; DisplayName and
            // UninstallString are queued even when null.
            if (!String.IsNullOrEmpty(_sAppWizIconPath))
            {
                this.RegistryEntries.Add(
                    new sxInstallerRegistryEntry(RegistryHive.LocalMachine,
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Remote" + _sProductName,
                        "DisplayIcon",
                        _sAppWizIconPath));
            }
        }

        #endregion

        #region Uninstall methods

        // Summary:
        //      Uninstalls a product from the remote server
        public bool Uninstall()
        {
            try
            {
                // Cleared because DeleteFiles reports failure only through this field, and the
                // return value below depends on it.
                _sLastError = null;

                if (this.FireBeforeUninstall()==false)
                    return false;


                // Registry values and shortcuts are removed before the product key, because their
                // paths are read from the records stored under that key.
                this.DeleteRegistryKeys();
                this.DeleteShortcuts();
                this.DeleteFiles();

                // CreateSubKey opens Software\CalnoRix, creating it if absent, so DeleteSubKeyTree
                // has a parent to work from.
                RegistryKey oKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
                oKey = oKey.CreateSubKey(@"Software\CalnoRix");
                oKey.DeleteSubKeyTree(_sProductName);

                // A failed folder delete does not throw, so success is judged by whether any step
                // left a message.
                return String.IsNullOrEmpty(_sLastError);
            }
            catch (Exception e)
            {
                _sLastError = e.Message;
                return false;
            }
        }

        #endregion

        #region Private support methods

        private void CopyFiles()
        {
            // Copies the source tree first, then the extra files into the top of the same
            // application folder.
            this.CopyFiles(_sLocalFolderForSourceFiles, sApplicationFolder);
            this.CopyAdditionalFiles(sApplicationFolder);
        }

        private void DeleteFiles()
        {
            try
            {
                // Deletes recursively; a failure is recorded in _sLastError without throwing, so
                // uninstall still clears the product key.
                Directory.Delete(sApplicationFolder, true);
            }
            catch (Exception e)
            {
                _sLastError = e.Message;
            }
        }


        private void SetRegistryKeys()
        {
            // Indexes start at 1 and follow list order; each becomes the name of a bookkeeping
            // subkey under Registry.
            int iIndex = 1;
            foreach (sxInstallerRegistryEntry oEntry in _colRegistryEntries)
            {
                // Entries are written one by one, so an exception leaves the earlier ones written
                // and recorded.
                this.SetRegistryEntry(oEntry, iIndex);
                iIndex++;
            }
        }

        private void DeleteRegistryKeys()
        {
            // Opens the bookkeeping root writable; its subkeys are All or user SIDs, one per
            // install scope used.
            RegistryKey rkey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
            rkey = rkey.OpenSubKey(_sRegUninstallInReg, true);

            string[] sSubKeys = rkey.GetSubKeyNames();
            if (sSubKeys == null || sSubKeys.Length == 0)
                return;

            // Each scope key is handed to DeleteRegistryEntry, which looks for its Registry child.
            foreach (string sSubKey in sSubKeys)
                this.DeleteRegistryEntry(rkey.OpenSubKey(sSubKey, true));
        }

        private void CreateShortcuts()
        {
            int iIndex = 1;
            foreach (sxInstallerShortcut oItem in this._colShortcuts)
            {
                // The shortcut is created before its path is recorded, so only shortcuts whose
                // creation did not throw get a record.
                oItem.Create();

                RegistryKey rkey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);

                // All-users installs record under All; per-user installs record under the session
                // SID and so need oSession.
                string sSID = "All"; if (!this.bAllUsers) sSID = this._oSession.oSID.ToString();
                // Numbered from 1 per Install call, so a second install with fewer shortcuts
                // overwrites lower numbers and leaves higher ones.
                rkey = rkey.CreateSubKey(_sRegUninstallInReg + @"\" + sSID + @"\Shortcuts\" + iIndex.ToString());
                rkey.SetValue("Path", oItem.sFullPath);

                iIndex++;
            }
        }

        private void DeleteShortcuts()
        {
            // Walks the same scope keys as DeleteRegistryKeys, this time reading their Shortcuts
            // child.
            RegistryKey rkey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
            rkey = rkey.OpenSubKey(_sRegUninstallInReg, true);

            string[] sSubKeys = rkey.GetSubKeyNames();
            if (sSubKeys == null || sSubKeys.Length == 0)
                return;

            foreach (string sSubKey in sSubKeys)
                this.DeleteShortcut(rkey.OpenSubKey(sSubKey, true));
        }

        private string getAllUsersFolder(string sFolder)
        {
            // Checked first so a missing transport gives the connection error message.
            if (_oProtocol == null) throw new Exception(Resources.ErrorRPCConnection);

            RegistryKey oRemoteRegistryConnection = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
            if (oRemoteRegistryConnection == null) throw new Exception(Resources.ErrorRemoteRegistryAccess);

            // Shell Folders holds already-expanded paths such as C:\..., so only the drive colon
            // needs converting below.
            RegistryKey oRemoteRegistryKey = oRemoteRegistryConnection.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders");

            string sPath = Convert.ToString(oRemoteRegistryKey.GetValue(sFolder, null));
            if (sPath == null)
                throw new Exception(string.Format(Resources.ErrorResolve,sFolder,_oProtocol.sServerName));

            // For example C:\Documents and Settings\All Users\Desktop on SRV becomes
            // \\SRV\C$\Documents and Settings\All Users\Desktop.
            return @"\\" + _oProtocol.sServerName + @"\" + sPath.Replace(':', '$');
        }

        private string getUserFolder(string sFolder)
        {
            if (_oProtocol == null) throw new Exception(Resources.ErrorRPCConnection);
            // Per-user folders live in the session user's hive under HKEY_USERS, keyed by SID.
            if (_oSession == null) throw new Exception(Resources.ErrorSessionBinding);

            string sUserRegistryRowName = this._oSession.oSID.ToString();
            RegistryKey oRemoteRegistryConnection = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, _oProtocol.sServerName);
            if (oRemoteRegistryConnection == null) throw new Exception(Resources.ErrorRemoteRegistryAccess);

            // User Shell Folders is read instead of Shell Folders because its values keep
            // %USERPROFILE% unexpanded.
            RegistryKey oRemoteRegistryKey = oRemoteRegistryConnection.OpenSubKey(sUserRegistryRowName + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders");

            // Unexpanded on purpose; expanding would use the local machine's environment instead
            // of the remote user's profile.
            string sPath = Convert.ToString(oRemoteRegistryKey.GetValue(sFolder, null, RegistryValueOptions.DoNotExpandEnvironmentNames));
            if (sPath == null)
                throw new Exception(string.Format(Resources.ErrorResolve, sFolder, _oProtocol.sServerName));


            // Substitutes the profile path from _sUserProfile, which already carries the remote
            // drive share, e.g. C$\...\name\Desktop.
            sPath = sPath.Replace("%USERPROFILE%", _sUserProfile);

            // Any remaining drive colon is converted as well, then the server prefix is added to
            // form the UNC path.
            return @"\\" + _oProtocol.sServerName + @"\" + sPath.Replace(':', '$');
        }

        private void CopyFiles(string sSourceDir, string sTargetDir)
        {
         
            // Creates the target level before copying, including each nested level reached by
            // recursion.
            if (!Directory.Exists(sTargetDir))
                Directory.CreateDirectory(sTargetDir);

            string[] arrFiles = Directory.GetFiles(sSourceDir, "*.*", SearchOption.TopDirectoryOnly);
            if (arrFiles != null && arrFiles.Length > 0)
            {
                for (int i = 0; i < arrFiles.Length; i++)
                {
                    // Keeps the leading backslash, e.g. ...\src\app.exe gives \app.exe, so it can
                    // be appended straight to the target folder.
                    string sFile = arrFiles[i].Substring(arrFiles[i].LastIndexOf(@"\"));
                    // An existing file is overwritten only when its FileVersion differs from the
                    // source or cannot be read.
                    if (!File.Exists(sTargetDir + sFile) || !CompareFileVersion(arrFiles[i], sTargetDir + sFile))
                        File.Copy(arrFiles[i], sTargetDir + sFile, true);
                }
            }

            // Subfolders are handled after the files of this level, one recursive call each.
            string[] arrFolders = Directory.GetDirectories(sSourceDir, "*", SearchOption.TopDirectoryOnly);
            if (arrFolders != null && arrFolders.Length > 0)
            {
                for (int i = 0; i < arrFolders.Length; i++)
                {
                    string sFolder = arrFolders[i].Substring(arrFolders[i].LastIndexOf(@"\"));
                    // The folder name keeps its leading backslash, like the file names above.
                    CopyFiles(arrFolders[i], sTargetDir + @"\" +sFolder);
                }
            }

        }

        private void CopyAdditionalFiles(string sTargetDir)
        {
            try
            {
                foreach (string sFile in colAdditionalFiles)
                {
                    // Only the file name is kept, so every extra file lands at the top of the
                    // target folder whatever its source folder.
                    string sFileName = @"\" + Path.GetFileName(sFile);
                    // Existing files are never replaced here, unlike CopyFiles; any copy error is
                    // swallowed by the empty catch below.
                    if (!File.Exists(sTargetDir + sFileName))
                        File.Copy(sFile, sTargetDir + sFileName, true);
                }
            }
            catch { }

        }

        private void SetRegistryEntry(sxInstallerRegistryEntry oEntry,int Index) //Index is used for storing remote settings for later cleaning-up (uninstall)
        {
            // The remote registry has no current user, so CurrentUser requests are redirected to
            // the session user's branch of HKEY_USERS.
            if (oEntry.RegHive == RegistryHive.CurrentUser)
            {
                if (this._oSession == null)
                    throw new Exception("Incorrect use of remote registry at remote installation.\r\nRequest for CurrentUser without providing the session object.");

                // The entry object itself is changed, so the recorded hive is Users and uninstall
                // deletes from the same place.
                oEntry.RegHive = RegistryHive.Users;
                oEntry.sSubKey = this._oSession.oSID.ToString() + @"\" + oEntry.sSubKey;
            }

            RegistryKey rkey = RegistryKey.OpenRemoteBaseKey(oEntry.RegHive, _oProtocol.sServerName);
            if (rkey == null) throw new Exception(Resources.ErrorRemoteRegistryAccess);
            // CreateSubKey opens the key, creating any missing levels, so the value can be set
            // even on a fresh machine.
            RegistryKey oKey = rkey.CreateSubKey(oEntry.sSubKey);


            RegistryKey rkeyLocalMachine = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);

            // The record's scope follows bAllUsers, not the hive of the entry.
            string sSID = "All"; if (!this.bAllUsers) sSID = this._oSession.oSID.ToString();
            oKey.SetValue(oEntry.sKeyName, oEntry.Value, oEntry.oValKind);
            // Records hive, key path and value name under Registry\<Index>, e.g. the first entry
            // goes to ...\Uninstall\All\Registry\1.
            rkeyLocalMachine = rkeyLocalMachine.CreateSubKey(_sRegUninstallInReg + @"\" + sSID + @"\Registry"+ @"\" + Index .ToString());
            // The hive enum is stored as a DWORD so DeleteRegistryEntry can cast it back.
            rkeyLocalMachine.SetValue("RegHive", Convert.ToInt32(oEntry.RegHive), RegistryValueKind.DWord);
            rkeyLocalMachine.SetValue("SubName", oEntry.sSubKey);
            rkeyLocalMachine.SetValue("ValName", oEntry.sKeyName);
        }

        private void DeleteRegistryEntry(RegistryKey oKey)
        {
            if (oKey == null)
                return;

            // A scope key without a Registry child, such as one holding only shortcut records, is
            // skipped.
            oKey = oKey.OpenSubKey("Registry", true);
            if (oKey == null)
                return;

            string[] sKeyNames = oKey.GetSubKeyNames();
            if (sKeyNames == null || sKeyNames.Length == 0)
                return;

            foreach (string sKeyName in sKeyNames)
            {
                try
                {
                   
                    // Each numbered record is read on its own; any failure is swallowed so the
                    // other records are still processed.
                    RegistryKey oSubKey = oKey.OpenSubKey(sKeyName);
                    if (oSubKey == null)
                        continue;

                    // Rebuilds the hive, key and value name stored by SetRegistryEntry.
                    RegistryHive hive = (RegistryHive)Convert.ToInt32(oSubKey.GetValue("RegHive"));
                    string sSubKey = Convert.ToString(oSubKey.GetValue("SubName"));
                    string sValKey = Convert.ToString(oSubKey.GetValue("ValName"));

                    RegistryKey rkey = RegistryKey.OpenRemoteBaseKey(hive, _oProtocol.sServerName);
                    rkey = rkey.OpenSubKey(sSubKey, true);
                    // Only the recorded value is deleted, not the key that held it; a missing
                    // value is ignored.
                    rkey.DeleteValue(sValKey, false);
                }
                catch { }
            }
        }

        private void DeleteShortcut(RegistryKey oKey)
        {
            if (oKey == null)
                return;

            // Same layout as DeleteRegistryEntry but reads the Shortcuts child of each scope key.
            oKey = oKey.OpenSubKey("Shortcuts", true);
            if (oKey == null)
                return;

            string[] sKeyNames = oKey.GetSubKeyNames();
            if (sKeyNames == null || sKeyNames.Length == 0)
                return;

            foreach (string sKeyName in sKeyNames)
            {
                try
                {
                    RegistryKey oSubKey = oKey.OpenSubKey(sKeyName);
                    if (oSubKey == null)
                        continue;

                    // The full shortcut path recorded by CreateShortcuts; its removal is handled
                    // by sxInstallerShortcut.Delete.
                    string sPath = Convert.ToString(oSubKey.GetValue("Path"));

                    sxInstallerShortcut.Delete(sPath);
                }
                catch { }
            }
        }

        // Summary:
        //      Returns the highest .Net framework version registered on the remote computer
        private string GetNetFrameworkVersion()
        {
            try
            {
                // Any failure, including an unreachable remote registry, makes the method return
                // null.
                RegistryKey rkey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _oProtocol.sServerName);
                rkey = rkey.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
                if (rkey == null)
                    return null;

                string[] sNames = rkey.GetSubKeyNames();
                if (sNames == null || sNames.Length == 0)
                    return null;

                // Takes the last name GetSubKeyNames returns, so the result depends on that order.
                return sNames[sNames.Length - 1]; //returns the highest version of NetFramework in the target machine
            }
            catch
            {
                return null;
            }

        }

        private bool CompareFileVersion(string sFullFilePath1, string sFullFilePath2)
        {
            try
            {
                // Both files are read through their paths; the target is usually a UNC path on the
                // remote machine.
                FileVersionInfo objF1 = FileVersionInfo.GetVersionInfo(sFullFilePath1);
                FileVersionInfo objF2 = FileVersionInfo.GetVersionInfo(sFullFilePath2);

                // Compares the FileVersion strings exactly; any error counts as a difference,
                // which makes CopyFiles copy the file.
                return objF1.FileVersion == objF2.FileVersion;
            }
            catch (Exception) { return false; }
        }

        #endregion

    }
}
