/*
 * Collects the settings for copying one file or folder to a set of selected instances and hands
 * them back as a response whose Tag carries the options. CreateAdvancedControl must run before
 * InitFilesDashbordUC, because only it creates advInstances1, which Init, Validate and the
 * response builder all use. Init fills the form from the request and, when a source is preset,
 * removes the source's own host from the targets. Validate checks the source path and caches the
 * chosen credential. GetFilesDashbordUCResponse then copies the form, the instance selection and
 * that credential into the payload.
 */
using Dashboards.Shared;
using log4net;
using CalnoRix.Controls.Credentials;
using CalnoRix.FileMasterEngine;
using CalnoRix.FileMasterShared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CalnoRix.FileMasterUI.Dialogs.UserControls
{
    /// <summary>
    /// Represent the UI for the distribute files.
    /// </summary>
    public partial class ucDistribute : UserControl, IFilesDashboardUC
    {
        private string _source;
        private ProviderType _type;
        /// <summary>
        /// Comes from request.Tag in Init, or is created empty when the Tag is not this type; the
        /// response updates this same object and returns it.
        /// </summary>
        private DistributeGatherAttributes CurrentDistributePayload;
        /// <summary>
        /// Set only by Validate, and only while the credential selector is enabled, so Validate has
        /// to run before the response for the payload to carry a domain, user and password.
        /// </summary>
        private sxCredentialsUser CurrentCredential;
        protected int _originalHeight;
        /// <summary>
        /// Keyed by folder path; Init looks up FullPath here, so a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, EngineFolderInfo> _folders;
        private ucAdvInstances advInstances1;

        public ucDistribute()
        {
            InitializeComponent();
            this._originalHeight = this.Size.Height;
        }

        #region Properties

        /// <summary>
        /// Gets the target directory fullpath
        /// </summary>
        public string FullPath { get; protected set; }

        /// <summary>
        /// Gets the Instances which selected in procedure step.
        /// </summary>
        public ProviderDescriptor[] SelectedInstances { get; protected set; }

        /// <summary>
        /// Gets or sets the source of distribution.
        /// </summary>
        public string Source { get { return _source; } set { _source = value; } }

        /// <summary>
        /// indicate if the user choose to distribute a file
        /// </summary>
        public bool IsFile { get { return radioButtonFile.Checked; } }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ucDistribute"/> is overwrite.
        /// </summary>
        /// <value>
        ///   <c>true</c> if overwrite; otherwise, <c>false</c>.
        /// </value>
        public bool Overwrite { get { return cbxOverwrite.Checked; } }
        #endregion

        #region IFilesDashboardUC Members
        /// <summary>
        /// Returns the fixed title "Distribute".
        /// </summary>
        public string InitFilesDashbordUC(InitFilesDashbordUCRequest request)
        {
            FullPath = request.Path;
            this._folders = request.Folders;
            targetFolder.Text = FullPath;
            txtSource.ReadOnly = false;
            txtSource.Text = Source;
            numericUpDownBandwidth.Enabled = false;
            string finalDescription = "Distribute";

            CurrentDistributePayload = request.Tag as DistributeGatherAttributes;
            if (CurrentDistributePayload == null)
                CurrentDistributePayload = new DistributeGatherAttributes();

            // The designer starts with the file option checked. When the payload says folder,
            // switching the radios fires OnRadioButtonFileCheckedChanged, which empties the source
            // text set just above.
            radioButtonFile.Checked = CurrentDistributePayload.IsFile;
            radioButtonGatherFolder.Checked = !CurrentDistributePayload.IsFile;

            // Only the first instance's type is read, so this expects at least one instance; an
            // empty set throws IndexOutOfRangeException.
            var AllProviderDescriptor = _folders[FullPath].Instances.Keys.ToArray(); // Get current tab
            _type = AllProviderDescriptor[0].Type;
            // With the selector disabled, Validate skips the credential checks and
            // CurrentCredential stays null.
            if (_type == ProviderType.Share)
                ucSelectCreds1.Enabled = false;

            // If user entered FileMaster.exe /P \\192.168.1.1\D$ dont pull 192.168.1.1
            if (!string.IsNullOrEmpty(CurrentDistributePayload.Source))
            {
                // A preset source widens the candidates to every instance and locks both the
                // source text and the file/folder choice.
                AllProviderDescriptor = request.AllInstances;
                txtSource.Enabled = radioButtonFile.Enabled = radioButtonGatherFolder.Enabled = false;

                txtSource.Text = Source = CurrentDistributePayload.Source;
                string computerName = CurrentDistributePayload.Source;

                // Extracts the host, for example "\\host\D$\dir" becomes "host\D$\dir" and then
                // "host". If no backslash follows the host, IndexOf gives -1 and Remove throws.
                if (computerName.StartsWith(@"\"))
                    computerName = computerName.TrimStart('\\');
                computerName = computerName.Remove(computerName.IndexOf('\\'));

                // Matching is by substring and the last match wins, so "host" also matches
                // "host2". Only one descriptor is removed.
                int index = -1;
                for (int i = 0; i < AllProviderDescriptor.Length; i++)
                {
                    if (AllProviderDescriptor[i].UniqueName.Contains(computerName))
                        index = i;
                }
                if (index >= 0)
                {
                    var AllProvider = AllProviderDescriptor.ToList();
                    AllProvider.Remove(AllProviderDescriptor[index]);
                    AllProviderDescriptor = AllProvider.ToArray();
                }
            }

            ucSelectCreds1.Init(true);
            advInstances1.Init(this._folders, null, AllProviderDescriptor, request.CheckedInstances);
            // The default limit is 32767 KBps, which takes effect only once the limit box is
            // checked.
            numericUpDownBandwidth.Value = 32767;

            return finalDescription;
        }

        public Control CreateAdvancedControl()
        {
            advInstances1 = new ucAdvInstances();
            return advInstances1;
        }

        /// <summary>
        /// Checks run in order: the instance selection, then a non-empty source, then that the file
        /// or folder exists for the current mode, then credentials. An exception is shown on the
        /// source box instead of being thrown.
        /// </summary>
        public bool Validate(ValidateFilesDashboardUCRequest request)
        {
            try
            {
                if (!advInstances1.ValidateChildControl()) return false;
                if (string.IsNullOrEmpty(txtSource.Text))
                {
                    errorProvider.SetIconAlignment(txtSource, ErrorIconAlignment.MiddleLeft);
                    errorProvider.SetError(txtSource, "Please insert source path.");
                    return false;
                }

                if (IsFile && !File.Exists(txtSource.Text))
                {
                    errorProvider.SetIconAlignment(txtSource, ErrorIconAlignment.MiddleLeft);
                    errorProvider.SetError(txtSource, "Source file does not exist.");
                    return false;
                }

                if (!IsFile && !Directory.Exists(txtSource.Text))
                {
                    errorProvider.SetIconAlignment(txtSource, ErrorIconAlignment.MiddleLeft);
                    errorProvider.SetError(txtSource, "Source folder does not exist.");
                    return false;
                }

                if (ucSelectCreds1.Enabled)
                {
                    // This is cached here for GetFilesDashbordUCResponse.
                    CurrentCredential = ucSelectCreds1.GetCredsUser();
                    if (CurrentCredential == null)
                    {
                        return false;
                    }

                    if (!ucSelectCreds1.ValidateCredetials())
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorProvider.SetIconAlignment(txtSource, ErrorIconAlignment.MiddleLeft);
                errorProvider.SetError(txtSource, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the current text back into Source and the selection into SelectedInstances before
        /// building the payload.
        /// </summary>
        public UcFilesDashboardResponse GetFilesDashbordUCResponse()
        {
            var response = new UcFilesDashboardResponse();
            response.SelectedInstances = SelectedInstances = advInstances1.SelectedInstances;
            response.Source = Source = txtSource.Text;

            response.Target = FullPath;
            if (CurrentDistributePayload == null)
                CurrentDistributePayload = new DistributeGatherAttributes();

            CurrentDistributePayload.IsFile = IsFile;
            CurrentDistributePayload.Overwrite = Overwrite;
            CurrentDistributePayload.IsIgnoreFailure = cbxIgnoreFailure.Checked;
            CurrentDistributePayload.OnlyNewer = cbxCopyOnlyNewer.Checked;
            CurrentDistributePayload.IsLimited = limitBandwidthCheckBox.Checked;
            // The control's maximum is Int32.MaxValue, so the conversion fits.
            CurrentDistributePayload.BandwidthLimit = Convert.ToInt32(numericUpDownBandwidth.Value);
            CurrentDistributePayload.IsInstancesEmpty = response.SelectedInstances.Length == 0;
            if (CurrentCredential != null)
            {
                CurrentDistributePayload.Domain = CurrentCredential.sDomain;
                CurrentDistributePayload.UserName = CurrentCredential.sUserName;
                CurrentDistributePayload.Password = CurrentCredential.sPassword;
            }
            response.Tag = CurrentDistributePayload;

            // A bare drive such as "C:" becomes "C:\" so it names the root and not the drive's
            // current directory.
            if (response.Source.EndsWith(":"))
                response.Source = response.Source + "\\";
            if (response.Target.EndsWith(":"))
                response.Target = response.Target + "\\";

            return response;
        }

        public string GetDescription()
        {
            const string description = "This action distributes files or folders to the selected computers. " +
"The files / folders will be placed in the same location as the source machine. " +
"You can expand the “Targets” panel in order to choose the operation target/s.";
            return description;
        }

        #endregion

        /// <summary>
        /// Clears any validation error as soon as the source is edited.
        /// </summary>
        private void OnSrcTextChanged(object sender, EventArgs e)
        {
            errorProvider.SetError(txtSource, string.Empty);
        }

        private void OnBrowseClick(object sender, EventArgs e)
        {
            // Key preview is turned off while a dialog is open; OnBtnBrowseLeave turns it back on.
            if (this.ParentForm != null) this.ParentForm.KeyPreview = false;
            if (IsFile)
            {
                // Override the default.
                openFileDialog.FileName = string.Empty;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string _path = openFileDialog.FileName;
                    AddFilePropsToSource(_path);
                }
            }
            else
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    string _path = folderBrowserDialog.SelectedPath;
                    AddFilePropsToSource(_path);
                }
            }
        }

        private void OnBtnBrowseLeave(object sender, EventArgs e)
        {
            if (this.ParentForm != null) this.ParentForm.KeyPreview = true;
        }

        /// <summary>
        /// A UNC path is kept as is. A local path becomes an administrative share, for example
        /// "C:\data\a.txt" on MACHINE becomes "\\MACHINE\C$\data\a.txt". Every colon in the result
        /// is replaced.
        /// </summary>
        private void AddFilePropsToSource(string path)
        {
            if (path.StartsWith(@"\\")) // Mapped Shared
                Source = txtSource.Text = path;
            else
                Source = txtSource.Text = string.Format(@"\\{0}\{1}", Environment.MachineName, path).Replace(":", "$");
        }

        /// <summary>
        /// Runs again whenever focus leaves the box. A path already in UNC form stays the same, so
        /// repeated leaves change nothing.
        /// </summary>
        private void OnSrcLeave(object sender, EventArgs e)
        {
            string path = txtSource.Text;
            if (string.IsNullOrEmpty(path))
                return;

            AddFilePropsToSource(path);
        }

        private void OnRadioButtonFileCheckedChanged(object sender, EventArgs e)
        {
            // This fires both when the file option is checked and when it is unchecked, so any
            // change of mode clears the source.
            txtSource.Text = string.Empty;
        }

        private void OnLimitBandwidthCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            numericUpDownBandwidth.Enabled = limitBandwidthCheckBox.Checked;
        }

        private void OnCbxCopyOnlyNewerCheckedChanged(object sender, EventArgs e)
        {
            // Copying only newer files implies overwriting, so Overwrite is forced on and locked.
            // Unchecking unlocks it but leaves it checked.
            if (cbxCopyOnlyNewer.Checked)
            {
                cbxOverwrite.Checked = true;
                cbxOverwrite.Enabled = false;
            }
            else
                cbxOverwrite.Enabled = true;
        }
    }
}
