/*
 * Collects the settings for copying a file or folder from chosen machines into a target folder on
 * this machine. The dashboard first calls CreateAdvancedControl, because InitFilesDashbordUC
 * passes the folder and file maps to the instance selector it creates. InitFilesDashbordUC fills
 * the source path and chooses whether credentials are needed. Validate checks the selector, both
 * paths and the credentials, and caches the chosen user. GetFilesDashbordUCResponse then packs the
 * paths, the selected instances and a DistributeGatherAttributes object into the response.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LibUserManagement;
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterShared;
using CalnoRix.Controls.Credentials;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{   
    public partial class ucGather : UserControl, IFilesDashboardUC
    {
        private String _fullPath;
        private Dashboards.Shared.ProviderType _type;
        private Dashboards.Shared.ProviderDescriptor[] _selectedInstances;
        private DistributeGatherAttributes _distributeGatherAttributes;

        private sxCredentialsUser userDetails;
        private ucAdvInstances instancesSelector;
        /// <summary>
        /// Taken in the constructor after InitializeComponent, so it holds the designer height of
        /// 346; protected so derived controls can read it.
        /// </summary>
        protected int _originalHeight;

        /// <summary>
        /// Keyed by folder path. _files below is keyed by file name, as the lookups in
        /// InitFilesDashbordUC show.
        /// </summary>
        protected Dictionary<String, EngineFolderInfo> _folders;
        private String _fileName;
        private Dictionary<String, EngineFileInfo> _files;
        private String _targetPath;
        private bool _isFile;

        public ucGather()
        {
            InitializeComponent();

            _originalHeight = Size.Height;
        }

        public string FullPath
        {
            get { return _fullPath; }
            protected set { _fullPath = value; }
        }


        public Dashboards.Shared.ProviderDescriptor[] SelectedInstances
        {
            get { return _selectedInstances; }
            protected set { _selectedInstances = value; }
        }

        public String FileName
        {
            get { return _fileName; }
            protected set { _fileName = value; }
        }

        public String TargetPath
        {
            get { return _targetPath; }
            set { _targetPath = value; }
        }

        public bool Overwrite
        {
            get { return checkBoxX2.Checked; }
        }

        public bool IsFile
        {
            get { return _isFile; }
        }

        #region IFilesDashboardUC

        /// <summary>
        /// request.Tag must box a bool, or the cast throws. The provider type is read from the
        /// first instance only, so the map entry must list at least one. A Share type disables the
        /// credentials picker, and that in turn makes Validate skip the credential checks.
        /// </summary>
        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {

            var isFile = (bool)request.Tag;

            _folders = request.Folders;

            _files = request.Files;

            if (!String.IsNullOrEmpty(request.Path))
            {
                if (isFile)
                {
                    // Restores a missing backslash after a drive colon, e.g. "C:temp\a.txt"
                    // becomes "C:\temp\a.txt". Replace acts on every colon in the string.
                    if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
                    {
                        request.Path = request.Path.Replace(":", ":\\");
                    }

                    // The bare file name is the key into _files. A name that isn't there makes the
                    // indexer throw KeyNotFoundException.
                    FileName = Path.GetFileName(request.Path);

                    var instances = _files[FileName].Instances.Keys.ToArray();

                    _type = instances[0].Type;

                    if (_type == Dashboards.Shared.ProviderType.Share)
                    {
                        ucSelectCreds.Enabled = false;
                    }

                    // instancesSelector is only assigned in CreateAdvancedControl, so that call
                    // must come first.
                    instancesSelector.Init(_folders, _files, instances, request.CheckedInstances);
                }
                else
                {
                    var instances = _folders[request.Path].Instances.Keys.ToArray();

                    _type = instances[0].Type;

                    if (_type == Dashboards.Shared.ProviderType.Share)
                    {
                        ucSelectCreds.Enabled = false;
                    }

                    instancesSelector.Init(_folders, _files, instances, request.CheckedInstances);
                }
            }

            // Applies the same drive fix to folder paths. For file paths it changes nothing, since
            // they were already fixed above.
            if (!request.Path.Contains(":\\") && request.Path.Contains(":"))
            {
                request.Path = request.Path.Replace(":", ":\\");
            }

            FullPath = request.Path;
            SourcePath.Text = FullPath;

            _isFile = isFile;

            ucSelectCreds.Init(true);


            // Limiting can't be switched on because the checkbox is disabled. 32767 is still sent
            // as BandwidthLimit in the response.
            limitBandwidthCheckBox.Enabled = false;
            numericUpDownBandwidth.Value = (Int16.MaxValue);


            return "Gather";
        }

        public Control CreateAdvancedControl()
        {
            instancesSelector = new ucAdvInstances();
            return instancesSelector;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. The red error icons are cleared by
        /// the TextChanged handlers once the user edits the box.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            if (!instancesSelector.ValidateChildControl())
            {
                return false;
            }

            if (String.IsNullOrEmpty(SourcePath.Text))
            {
                errorProvider1.SetIconAlignment(SourcePath, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(SourcePath, "Please insert source path.");
                return false;
            }


            if (String.IsNullOrEmpty(targetFolder.Text))
            {
                errorProvider1.SetIconAlignment(targetFolder, ErrorIconAlignment.MiddleLeft);
                errorProvider1.SetError(targetFolder, "Please insert target path.");
                return false;
            }

            // Runs only when the picker is enabled. The user stored here is the one
            // GetFilesDashbordUCResponse copies into the attributes, so Validate must come before
            // it.
            if (ucSelectCreds.Enabled)
            {
                try
                {
                    userDetails = ucSelectCreds.GetCredsUser();

                    if (userDetails == null)
                    {
                        return false;
                    }

                    if (!ucSelectCreds.ValidateCredetials())
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reading or checking the credentials are shown on the source box,
                    // since the credentials picker has no error icon of its own.
                    errorProvider1.SetIconAlignment(SourcePath, ErrorIconAlignment.MiddleLeft);
                    errorProvider1.SetError(SourcePath, ex.Message);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Also writes _targetPath and _selectedInstances as a side effect. The attributes object
        /// is created once and then reused, so if no user was validated, Domain, UserName and
        /// Password keep whatever an earlier call set.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            var result = new UcFilesDashboardResponse();

            result.Target = _targetPath = targetFolder.Text;
            result.SelectedInstances = _selectedInstances = instancesSelector.SelectedInstances;
            result.Source = SourcePath.Text;

            if (_distributeGatherAttributes == null)
            {
                _distributeGatherAttributes = new DistributeGatherAttributes();
            }

            _distributeGatherAttributes.IsFile = IsFile;
            _distributeGatherAttributes.Overwrite = Overwrite;
            _distributeGatherAttributes.IsIgnoreFailure = checkBoxX1.Checked;
            _distributeGatherAttributes.OnlyNewer = checkBoxX3.Checked;
            _distributeGatherAttributes.IsLimited = limitBandwidthCheckBox.Checked;
            _distributeGatherAttributes.BandwidthLimit = Convert.ToInt32(numericUpDownBandwidth.Value);

            if (userDetails != null)
            {
                _distributeGatherAttributes.Domain = userDetails.sDomain;
                _distributeGatherAttributes.UserName = userDetails.sUserName;
                _distributeGatherAttributes.Password = userDetails.sPassword;
            }

            // A bare drive gets its root slash, e.g. "D:" becomes "D:\".
            if (result.Source.EndsWith(":"))
            {
                result.Source = result.Source + "\\";
            }

            if (result.Target.EndsWith(":"))
            {
                result.Target = result.Target + "\\";
            }

            result.Tag = _distributeGatherAttributes;

            return result;
        }

        public String GetDescription()
        {
            return "This action copies files or folders from the selected machines to your management machine. " +
                   "The files / folders will be placed in a destination path on this machine, with their names prepended by their source machine name. " +
                   "You can expand the “Targets” panel in order to choose the operation target/s.";
        }

        #endregion

        #region UI Events
        /// <summary>
        /// KeyPreview stays off until the browse button loses focus (btnBrowse_Leave).
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.KeyPreview = false;
            }

            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                var selectedPath = folderBrowserDialog1.SelectedPath;

                SetTargetWithShare(selectedPath);
            }
        }
        #endregion

        private void btnBrowse_Leave(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.KeyPreview = true;
            }
        }

        /// <summary>
        /// Turns a local path into a UNC path under this machine's name. For example, "D:\Data" on
        /// machine PC1 becomes "\\PC1\D:\Data" and then "\\PC1\D$\Data". Paths that already start
        /// with \\ are kept as they are, so calling this twice gives the same result.
        /// </summary>
        private void SetTargetWithShare(String path)
        {
            if (path.StartsWith(@"\\"))
            {
                TargetPath = targetFolder.Text = path;
            }
            else
            {
                TargetPath = targetFolder.Text = string.Format(@"\\{0}\{1}", Environment.MachineName, path).Replace(":", "$");
            }
        }

        private void sourcePath_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(SourcePath, null);
        }

        private void targetFolder_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(targetFolder, null);
        }

        private void limitBandwidthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownBandwidth.Enabled = limitBandwidthCheckBox.Checked;
        }

        /// <summary>
        /// Copy-only-newer forces Overwrite on and locks it. Unchecking unlocks Overwrite but
        /// leaves it checked.
        /// </summary>
        private void checkBoxX3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxX3.Checked)
            {
                checkBoxX2.Checked = true;

                checkBoxX2.Enabled = false;
            }
            else
            {
                checkBoxX2.Enabled = true;
            }
        }

        /// <summary>
        /// Runs the same conversion on a typed path, so a local path the user types is sent as the
        /// share form as well.
        /// </summary>
        private void targetFolder_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(targetFolder.Text))
            {
                SetTargetWithShare(targetFolder.Text);
            }
        }
    }
}
