/*
 * Hosts the script-action management screen with three tabs: community store, shared
 * organizational scripts and personal drafts. The screen is usable only after Init, which supplies
 * the engine, checks the view permission, binds each table to its repository and subscribes to
 * store and policy events. Both tables raise one action event, and one dispatcher routes it to
 * import, export, edit, remove, finalize, share, update or contact-author code. Finalizing saves
 * the chosen role permissions in a pending map, which is applied once the security policy reports
 * the matching instruction. Shared-version events are batched through a one-shot timer before the
 * update-all button is recomputed.
 */
using libSecureStream;
using ZalriVio.Common.Enums;
using DevComponents.DotNetBar;
using libSecureProcessRunner;
using log4net;
using paConsole.UI.ErrorHandling;
using paConsole.UI.ToolBars;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using SBAStatus = CalnoRix.ZalriVio.Store.Domain.SBAStatus;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
	public class SBAManagementPane : UserControl
	{
		// Fields
		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.ScriptBasedActions.UI");
		/// <summary>
		/// Image shown in every red error toast on this pane.
		/// </summary>
		private static readonly Image ErrorNotificationImage = global::paConsole.UI.Properties.Resources.Delete;
		/// <summary>
		/// Engine given to Init; null until then, so members that reach the store or the SBA
		/// component need Init to have run first.
		/// </summary>
		private paConsoleEngine state;
		private bool isDisposed;//being non static member of control - we must remember if dispose was invoked
		/// <summary>
		/// Result of CheckSbaViewAllowed, read when the tables are bound, when deciding whether
		/// shared rows can show update-all, and whether sharing and the finalize dialog are
		/// offered.
		/// </summary>
		private bool IsSbaAllowed;
		private SBARepositotyView currentView;
		/// <summary>
		/// Role permissions chosen in the finalize dialog, keyed by RootSBAId and waiting for the
		/// policy to announce the matching instruction; the same instance is used as the lock
		/// object.
		/// </summary>
		private Dictionary<string, SelectedPermissions> pendingAccessrightRoleChangeset;
		private bool isDirty;			// when true, we are in dirty state
		/// <summary>
		/// Set only by selecting the store tab; once true, RemoveNotifications clears the cloud
		/// tracker. No shown code sets it back to false.
		/// </summary>
		private bool IsSharedMode;
		/// <summary>
		/// Set only by selecting the organization tab; once true, RemoveNotifications clears the
		/// shared repository tracker. No shown code sets it back to false.
		/// </summary>
		private bool IsDraftMode;
		private IContainer components;
		private SuperTabControl tabControl;
		private SuperTabControlPanel superTabControlPanel1;
		private SuperTabItem tabStore;
		private SuperTabControlPanel superTabControlPanel2;
		private SuperTabItem tabOrganization;
		private SuperTabControlPanel superTabControlPanel3;
		private SuperTabItem tabDraft;
		private Panel panel1;
		private SBARepositoryTable personalTable;
		private SBARepositoryTable organizationTable;
		private SBAStoreControl sbaStoreControl1;
		private NotificationLableComponent NotificationLableComponent;
		/// <summary>
		/// One-shot timer: Start arms it, and the tick handler turns it off before refreshing, so a
		/// burst of version events gives one refresh.
		/// </summary>
		private Timer updateSharedViewTimer;

		// Methods
		public SBAManagementPane()
		{
			// The designer-built controls must exist before the tables' parameterless Init runs,
			// and that Init is skipped at design time.
			this.InitializeComponent();
			if (!this.DesignMode)
			{
				this.organizationTable.Init();
				this.personalTable.Init();
			}
			this.pendingAccessrightRoleChangeset = new Dictionary<string, SelectedPermissions>();
		}
		/// <summary>
		/// Reads through state, so any use before Init fails because state is still null.
		/// </summary>
		private ISbaComponent SbaComponent => this.state.SbaComponent;

		/// <summary>
		/// Setting this also selects the matching tab and sets the notification flag for it.
		/// Unknown values change only the field.
		/// </summary>
		public SBARepositotyView CurrentView
		{
			get
			{
				return this.currentView;
			}
			set
			{
				this.currentView = value;
				switch (this.currentView)
				{
					default:
						return;
					case SBARepositotyView.Store:
						this.tabControl.SelectedTab = this.tabStore;
						this.IsSharedMode = true;
						return;
					case SBARepositotyView.Shared:
						this.tabControl.SelectedTab = this.tabOrganization;
						this.IsDraftMode = true;
						return;
					case SBARepositotyView.Draft:
						this.tabControl.SelectedTab = this.tabDraft;
						return;
				}
			}
		}

		/// <summary>
		/// Order matters: state must be set before the permission check reads the folder tree, and
		/// IsSbaAllowed must be known before the tables are bound. The store tab is selected last.
		/// </summary>
		public void Init(paConsoleEngine engine, string searchText, string sbaId)
		{
			this.state = engine;
			this.IsSbaAllowed = this.CheckSbaViewAllowed();
			this.InitializeTables(searchText, sbaId);
			this.CurrentView = SBARepositotyView.Store;
		}

		/// <summary>
		/// Asks the security policy for a fixed right on the root folder. Any exception during the
		/// check is treated as no permission.
		/// </summary>
		private bool CheckSbaViewAllowed()
		{
			try
			{
				var isAllowed = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(this.state.FolderTree.RootFolder, "016898D4-F21E-4AD4-BC7C-8EC196688903",
					null, null);
				return isAllowed;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// isDisposed is set before unsubscribing so that event handlers arriving late can tell the
		/// control is gone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				isDisposed = true;
				this.state.ZalriVioStore.SharedRepository.FinalizeCompletedSuccessfully -= new EventHandler<SBARepositoryEventsArgs>(this.OnSharedFinalizeCompletedSuccessfully);
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each table is bound to its own repository; the personal table is always enabled, while
		/// the shared table and store follow the permission check. The store tab is hidden when the
		/// store control reports no connection. The shared view is refreshed once here so the
		/// update-all button is correct before any version event arrives.
		/// </summary>
		private void InitializeTables(string searchText, string sbaId)
		{
			this.personalTable.Init(this.state.ZalriVioStore.PersonalRepository, true);
			this.organizationTable.Init(this.state.ZalriVioStore.SharedRepository, this.IsSbaAllowed);
			this.sbaStoreControl1.Init(this.state.ZalriVioStore.CloudRepository, this.IsSbaAllowed, searchText, sbaId);
			this.tabStore.Visible = this.sbaStoreControl1.IsStoreConnected;
			this.NotificationLableComponent.Register("NotificationLableCommunity", this.tabStore);
			this.NotificationLableComponent.Register("NotificationLableOrganization", this.tabOrganization);
			this.state.ZalriVioStore.SharedRepository.FinalizeCompletedSuccessfully += new EventHandler<SBARepositoryEventsArgs>(this.OnSharedFinalizeCompletedSuccessfully);
			this.state.ZalriVioStore.SharedVersionUpdate += new EventHandler<SharedVersionUpdateEvenArgs>(this.OnSharedVersionUpdateEvenArgs);
			this.UpdateSharedView();
			SecurityPolicyFactory.Instance.SBAInstructionAdded += this.SBAsPolicy_SBAInstructionChanged;
			SecurityPolicyFactory.Instance.SBAInstructionUpdated += this.SBAsPolicy_SBAInstructionChanged;
		}

		/// <summary>
		/// Applies the permissions saved by FinalizeSBAs when an instruction is added or updated.
		/// The lookup uses the instruction's ID, so it matches only if that equals the RootSBAId
		/// stored as the key. Each entry is removed after it is applied, so it is applied at most
		/// once.
		/// </summary>
		private void SBAsPolicy_SBAInstructionChanged(object sender, SBAInstructionEventArgs e)
		{
			// Cheap exit before taking the lock when nothing is pending.
			if (pendingAccessrightRoleChangeset.Count == 0 || e.Info == null)
				return;

			lock (pendingAccessrightRoleChangeset)
			{
				string id = e.Info.ID;
				SelectedPermissions requestedPermissions;
				if (pendingAccessrightRoleChangeset.TryGetValue(id, out requestedPermissions))
				{
					state.ZalriVioStore.SetSBARoles(id, requestedPermissions);
					pendingAccessrightRoleChangeset.Remove(id);
				}
			}
		}

		/// <summary>
		/// Only asks for a refresh, so several version events in a row produce one
		/// UpdateSharedView.
		/// </summary>
		private void OnSharedVersionUpdateEvenArgs(object sender, SharedVersionUpdateEvenArgs args)
		{
			this.RequestSharedViewUpdate();
		}

		/// <summary>
		/// Shows update-all in the shared table when at least one of its rows has a version with
		/// updates. Without the view permission it stays hidden.
		/// </summary>
		private void UpdateSharedView()
		{
			bool flag = false;
			if (this.IsSbaAllowed)
			{
				for (int i = 0; i < this.organizationTable.DataSource.Count; i++)
				{
					SBADescriptor item = this.organizationTable.DataSource[i];
					SBAVersion sbaVersion = this.state.ZalriVioStore.SBACollection.TryGetVersion(item.RootSBAId, item.SBAId);
					if ((sbaVersion != null) && sbaVersion.HasUpdates)
					{
						flag = true;
					}
				}
			}
			this.organizationTable.ShowUpdateAll = flag;
		}

		/// <summary>
		/// After scripts finish finalizing into the shared repository, removes the draft with the
		/// same root from the personal table and the personal repository. The draft's own SBAId is
		/// used for the repository removal.
		/// </summary>
		private void OnSharedFinalizeCompletedSuccessfully(object sender, SBARepositoryEventsArgs e)
		{
			// Returns at once if the control was disposed or if the helper handled the call
			// itself; it is passed this control and the original arguments.
			if (isDisposed || sxGeneralHelper.QueueSafeInvoke(this, new object[] { sender, e }))
			{
				return;
			}
			foreach (SBADescriptor item in e.Items)
			{
				int num; //not used here
				SBADescriptor descriptor = this.personalTable.RemoveSBA(item.RootSBAId, out num);
				if (descriptor != null)
				{
					this.state.ZalriVioStore.PersonalRepository.Remove(descriptor.SBAId);
				}
			}
		}

		/// <summary>
		/// Both tables raise this event, and e.IsDraftMode tells which one did. Only Remove and
		/// Share are awaited. Evaluation failures from any branch become a red toast.
		/// </summary>
		private async void sbaTable_ManagementActionClick(object sender, SBAManagementActionEventArgs e)
		{
			try
			{
				switch (e.ActionType)
				{
					case SBAManagementAction.Import:
						this.ImportSBAs(e);
						break;

					case SBAManagementAction.Export:
						this.ExportSBAs(e);
						break;

					case SBAManagementAction.Remove:
						await this.RemoveSBA(e);
						break;

					case SBAManagementAction.New:
						this.newSBA(e);
						break;

					case SBAManagementAction.Modify:
						this.ModifySBA(e);
						break;

					case SBAManagementAction.Share:
						await ShareSBA(e);
						break;

					case SBAManagementAction.ContactAuthor:
						{
							// Opens a mailto link for each selected script whose share descriptor
							// allows showing a non-empty contact address. A failure is logged and
							// the loop goes on to the next script.
							foreach (SBADescriptor descriptor in e.Selection)
							{
								SBASharingDescriptor shareDescriptor = descriptor.ShareDescriptor;
								if (((shareDescriptor != null) && shareDescriptor.AllowExposeEmail) && !string.IsNullOrEmpty(shareDescriptor.ContactEmail))
								{
									string cmdToRun = string.Empty;
									try
									{
										cmdToRun = string.Format("mailto:{0}?Subject={1}", shareDescriptor.ContactEmail, descriptor.Name);
										SecureProcessRunner.InvokeStaticStartProcess(cmdToRun);
									}
									catch (Exception cmdException)
									{
										log.Error(string.Format("Failed to open mailto using the following command: {0}", cmdToRun), cmdException);
									}
								}
							}
							break;
						}
					case SBAManagementAction.UpdateAll:
						{
							foreach (SBADescriptor descriptor2 in e.Selection)
							{
								this.UpdateScriptVersion(descriptor2);
							}
							break;
						}
					case SBAManagementAction.Update:
						{
							foreach (SBADescriptor descriptor3 in e.Selection)
							{
								this.UpdateScriptVersion(descriptor3);
								break;
							}
							break;
						}
				}
			}
			catch (EvaluationFailedException exception)
			{
				ToastNotification.Show(this, exception.Message, ErrorNotificationImage, 5000, eToastGlowColor.Red, eToastPosition.BottomCenter);
			}
		}

		/// <summary>
		/// Draft removal is local and saved to the personal cache; shared removal goes through a
		/// batch submitted to the SBA component.
		/// </summary>
		private async Task RemoveSBA(SBAManagementActionEventArgs e)
		{
			if (e.IsDraftMode)
			{
				this.RemovePersonalSbas();
			}
			else
			{
				await this.CommitSharedChanges();
			}
		}

		/// <summary>
		/// Does nothing unless the installed version has updates and is not already downloading. If
		/// the EULA version of the latest release differs from the installed one
		/// (case-insensitive), the user must accept it in a dialog first; cancelling stops the
		/// update. The download request is linked to the version and watched by the shared table.
		/// </summary>
		private void UpdateScriptVersion(SBADescriptor descriptor)
		{
			SBAVersion version = this.state.ZalriVioStore.SBACollection.TryGetVersion(descriptor.RootSBAId, descriptor.SBAId);
			if (((version != null) && version.HasUpdates) && !version.IsDownloading)
			{
				SBA sba = version.SBA;
				if (sba != null)
				{
					SBAVersion latestVersion = sba.LatestVersion;
					if (latestVersion != null)
					{
						string eulaVersion = version.SBADescriptor.EULAVersion;
						string str2 = latestVersion.SBADescriptor.EULAVersion;
						if (string.Compare(eulaVersion, str2, true) != 0)
						{
							using (AddSBAActionDialog dialog2 = new AddSBAActionDialog())
							{
								dialog2.Init(latestVersion.SBADescriptor, this.state.ZalriVioStore.CloudRepository, this.state.ZalriVioStore.SharedRepository.AutomatedByDefault, false);
								if (dialog2.ShowDialog() != DialogResult.OK)
								{
									return;
								}
							}
						}
						SBACloudRequest request = null;
						try
						{
							request = this.state.ZalriVioStore.CloudRepository.StartDownloadSBA(latestVersion.SBADescriptor, false);
						}
						catch (EvaluationFailedException ex)
						{
							ToastNotification.Show(this, ex.Message, ErrorNotificationImage, 5000, eToastGlowColor.Red, eToastPosition.BottomCenter);
						}
						latestVersion.SetDownloadRequest(request);
						this.organizationTable.Monitor(request);
					}
				}
			}
		}

		/// <summary>
		/// A single selection is saved under the script's name, and the validation string is
		/// computed first. Several selections go to one file. Cancelling either dialog writes
		/// nothing, and any error is shown in a message box.
		/// </summary>
		private void ExportSBAs(SBAManagementActionEventArgs e)
		{
			try
			{
				string sPath = string.Empty;
				if (e.Selection.Count == 1)
				{
					using (System.Windows.Forms.SaveFileDialog SaveFile = new System.Windows.Forms.SaveFileDialog { FileName = e.Selection[0].Name, Filter = "Xml Files (*.xml)|*.xml" })
					{
						if (SaveFile.ShowDialog() == DialogResult.OK)
						{
							sPath = SaveFile.FileName;
						}
						else
						{
							return;     //--> no path for serialize 
						}
					}

					SBADescriptor sbad = e.Selection[0];
					// Cleared before computing, the same way import clears it before checking, so
					// the stored value is not part of its own hash.
					sbad.ImportValidationString = string.Empty;
					sbad.ImportValidationString = sbad.GetImportValidationString();

					SerializeSbaList(e, sPath);

				}
				else if (e.Selection.Count > 1)
				{
					using (System.Windows.Forms.SaveFileDialog SaveFile = new System.Windows.Forms.SaveFileDialog { FileName = "SelectedSBAs", Filter = "Xml Files (*.xml)|*.xml" })
					{
						if (SaveFile.ShowDialog() == DialogResult.OK)
						{
							sPath = SaveFile.FileName;
						}
						else
						{
							return;     //--> no path for serialize 
						}
					}
					SerializeSbaList(e, sPath);
				}   //end of - multiple Selection  
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.Message);
			}
		}

		/// <summary>
		/// Writes the whole selection as a List of descriptors, so import reads both single and
		/// multiple exports with the same serializer.
		/// </summary>
		private static void SerializeSbaList(SBAManagementActionEventArgs e, string sPath)
		{
			XmlSerializer SerializerINST = new XmlSerializer(typeof(List<SBADescriptor>));
			using (XmlTextWriter Writer = new XmlTextWriter(SecureStream.GetStreamWriter(sPath)))
			{
				SerializerINST.Serialize(Writer, e.Selection);
			}
		}

		/// <summary>
		/// Each descriptor is accepted if its stored validation string matches a fresh one, or else
		/// if the user confirms the warning. Accepted scripts go into the personal repository. The
		/// cache is saved, and the draft tab is shown, only when at least one was accepted.
		/// </summary>
		private void ImportSBAs(SBAManagementActionEventArgs e)
		{
			try
			{
				List<SBADescriptor> deSerialized;
				if (!this.LoadSBAsFormXml(out deSerialized))
				{
					return;
				}
				if ((deSerialized != null) && (deSerialized.Count > 0))
				{
					int num = 0;
					string arg = (deSerialized.Count == 1) ? "script" : "scripts";
					foreach (SBADescriptor descriptor in deSerialized)
					{

						bool fixed_ImportValidationString = false;
						string currentHash = descriptor.ImportValidationString;
						descriptor.ImportValidationString = string.Empty;
						string calculatedHash = descriptor.GetImportValidationString();
						// Zero entity value used to find record-property arguments that were never
						// given an entity.
						int EXE_ENTITY = 0;
						// Checking works the same way as export: the stored value is blanked, a
						// fresh one is computed, and the two are compared without case.
						if (string.Compare(calculatedHash, currentHash, StringComparison.OrdinalIgnoreCase) == 0)
						{
							fixed_ImportValidationString = true;
							descriptor.ImportValidationString = calculatedHash;
						}
						else
						{
							//In the past the import didn't got Activityvalue even if it was assigned it will be zero 
							if (descriptor.ExecutionDescriptor != null
								&& descriptor.ExecutionDescriptor.Arguments != null)
							{
								// Before asking the user, record-property arguments with entity 0
								// get the execution descriptor's atomic entity. For example, with
								// AtomicEntityEx 7, an argument with EntityType 0 becomes 7, and
								// one with 3 is left as it is.
								foreach (SBAArgumentDescriptor item in descriptor.ExecutionDescriptor.Arguments.Values)
								{
									if (item.eArgumentType == ScriptArgumentType.RecordProperty
										&& item.EntityType == EXE_ENTITY)
									{
										item.EntityType = descriptor.ExecutionDescriptor.AtomicEntityEx;
									}
								}
							}
							// The original string is put back so the descriptor keeps the value it
							// was imported with.
							descriptor.ImportValidationString = currentHash;
							fixed_ImportValidationString = ShowWarningAboutScriptsWithoutValidationString(descriptor);
						}

						if (fixed_ImportValidationString)
						{
							num++;
							this.state.ZalriVioStore.PersonalRepository.Add(descriptor);
						}
					}
					if (num > 0)
					{
						this.state.ZalriVioStore.PersonalRepository.SaveCache();
						string text2 = (deSerialized.Count == 1) ? "was" : "were";
						MessageBox.Show("Your " + arg + " " + text2 + " imported successfully.", "Script Action Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						this.tabControl.SelectedTab = this.tabDraft;
						this.personalTable.Select(deSerialized);
					}
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Script Action Import Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private static bool ShowWarningAboutScriptsWithoutValidationString(SBADescriptor descriptor)
		{
			return MessageBox.Show("This script was created in previous version of ZalriVio.\r\nHash integrity could not be validated.\r\nAre you sure you still want to import this script?", "Script Action Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>
		/// Returns false only when the user cancels the file dialog. Any read or parse error
		/// becomes one generic exception, which ImportSBAs shows. The result can still be null if
		/// the root is not a descriptor list, and the caller checks for that.
		/// </summary>
		private bool LoadSBAsFormXml(out List<SBADescriptor> deSerialized)
		{
			deSerialized = null;
			string path = string.Empty;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Xml Files (*.xml)|*.xml";
				DialogResult result = dialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					path = dialog.FileName;
				}
				else
				{
					return false;   //  --> we need a path !!!
				}
			}
			XmlSerializer Serializer = new XmlSerializer(typeof(List<SBADescriptor>));

			try
			{
				using (XmlTextReader Reader = new XmlTextReader(SecureStream.GetStreamReader(path)))
				{
					// DTD processing is prohibited and no resolver is set, so the reader does not
					// expand DTDs or fetch external resources.
					Reader.DtdProcessing = DtdProcessing.Prohibit;
					Reader.XmlResolver = null;
					deSerialized = Serializer.Deserialize(Reader) as List<SBADescriptor>;
				}
			}
			catch
			{
				throw new Exception("The selected file doesn't seem to be an exported SBA. Please select a valid export.");
			}

			return true;
		}

		/// <summary>
		/// Stamps creation and edit data on the new descriptor and increases its build before
		/// adding it to the personal repository. The draft tab is selected even when the dialog is
		/// cancelled.
		/// </summary>
		private void newSBA(SBAManagementActionEventArgs e)
		{
			SBADescriptor descriptor = null;
			using (AddSBADialog dialog = new AddSBADialog())
			{
				dialog.Init();
				if (dialog.ShowDialog() != DialogResult.Cancel)
				{
					descriptor = dialog.Status.SBADescriptor;
					descriptor.DateCreated = DateTime.Now;
					descriptor.DateModified = DateTime.Now;
					descriptor.CreatorName = this.state.CurrentUserInfo.UserName;
					descriptor.LastEditorName = this.state.CurrentUserInfo.UserName;
					descriptor.IncreaseVersionBuild();
					this.state.ZalriVioStore.PersonalRepository.Add(descriptor);
					this.state.ZalriVioStore.PersonalRepository.SaveCache();
				}
			}
			this.CurrentView = SBARepositotyView.Draft;
		}

		/// <summary>
		/// Edits only the first selected script. A draft is updated in place. A shared script
		/// becomes a new draft with a fresh SBAId, and it replaces any draft that already has the
		/// same root once the user accepts the warning. Nothing is saved when the dialog returns no
		/// change.
		/// </summary>
		private void ModifySBA(SBAManagementActionEventArgs e)
		{
			if ((e.Selection == null) || (e.Selection.Count == 0))
			{
				return;
			}
			SBADescriptor data = e.Selection[0];
			// Stays empty when no draft exists, so the Remove below is then given an empty id.
			string sbaId = string.Empty;
			if (!e.IsDraftMode)
			{
				SBADescriptor versionDescriptor = this.personalTable.GetVersionDescriptor(data.RootSBAId);
				if (versionDescriptor != null)
				{
					sbaId = versionDescriptor.SBAId;
					DialogResult result = MessageBoxEx.Show($"You already have a draft version for script action '{versionDescriptor.Name}'.\r\nClicking OK will override your existing draft and you may lose some of your modifications.", "ZalriVio", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					if (result != DialogResult.OK)
					{
						return;
					}
				}
			}

			SBAEditorStatus editorStatus = new SBAEditorStatus(data);
			using (AddSBADialog dialog = new AddSBADialog())
			{
				dialog.Init(editorStatus);
				if (dialog.ShowDialog() != DialogResult.Cancel)
				{
					if (!this.IsChanged(data, dialog.Status.SBADescriptor))
					{
						return;
					}
					if (e.IsDraftMode)
					{
						data.UpdateMetaData(dialog.Status.SBADescriptor);
						data.ExecutionDescriptor = dialog.Status.SBADescriptor.ExecutionDescriptor;
						data.DateModified = DateTime.Now;
						data.LastEditorName = this.state.CurrentUserInfo.UserName;
						data.IncreaseVersionBuild();
						this.state.ZalriVioStore.PersonalRepository.Modify(data);
					}
					else
					{
						data = dialog.Status.SBADescriptor;
						data.DateModified = DateTime.Now;
						data.LastEditorName = this.state.CurrentUserInfo.UserName;
						data.eStatus = SBAStatus.Draft;
						// The old draft is removed before the edited copy is added under a new id,
						// so at most one draft per root is left.
						this.state.ZalriVioStore.PersonalRepository.Remove(sbaId);
						data.SBAId = Guid.NewGuid().ToString();
						data.IncreaseVersionBuild();
						this.state.ZalriVioStore.PersonalRepository.Add(data);
					}
					this.state.ZalriVioStore.PersonalRepository.SaveCache();
					this.personalTable.Select(data);
					this.CurrentView = SBARepositotyView.Draft;
				}
			}
		}

		/// <summary>
		/// Changed means the configuration diff between the edited and the original descriptor is
		/// not empty.
		/// </summary>
		private bool IsChanged(SBADescriptor orignial, SBADescriptor edited)
		{
			return (ConfigurationAdapter<SBADescriptor>.GetElementUpdates(edited, orignial).IsEmpty == false);
		}

		/// <summary>
		/// From the draft tab Share means finalize. From the shared tab it means community sharing,
		/// which needs the view permission.
		/// </summary>
		private async Task ShareSBA(SBAManagementActionEventArgs e)
		{
			if (e.IsDraftMode)
			{
				await this.FinalizeSBAs(e);
			}
			else if (this.IsSbaAllowed)
			{
				await this.ShareSBAToCommunity(e);
			}
		}

		/// <summary>
		/// Shares only the first selected script, and only if it is not already marked as denied
		/// for community sharing. After the upload has started it is marked so it cannot be shared
		/// twice.
		/// </summary>
		private async Task ShareSBAToCommunity(SBAManagementActionEventArgs e)
		{
			if (e.Selection.Count != 0)
			{
				SBADescriptor selectedDescriptor = e.Selection[0];
				if (!selectedDescriptor.DenyCommunityShare)
				{
					using (ShareSBADialog dialog = new ShareSBADialog())
					{
						dialog.Init(selectedDescriptor, this.state.ZalriVioStore.CloudRepository);
						if (dialog.ShowDialog() != DialogResult.OK)
						{
							return;
						}
						try
						{
							this.BeginSharingSBA(selectedDescriptor, dialog.Credits, dialog.Notes, dialog.Tags, dialog.PublishAnonimously, dialog.AllowContactByMail);
							await this.MarkSelectedVersionAsPendingApproval(selectedDescriptor, false);
							selectedDescriptor.DenyCommunityShare = true;
							this.organizationTable.InvalidateSelectionOperations();
						}
						catch (EvaluationFailedException exception)
						{
							ToastNotification.Show(this, exception.Message, ErrorNotificationImage, 5000, eToastGlowColor.Red, eToastPosition.BottomCenter);
						}
					}
				}
			}
		}

		/// <summary>
		/// All selected drafts go into one batch that is submitted once at the end. With a store
		/// connection and the permission, each draft first shows the finalize dialog; cancelling it
		/// skips that draft entirely. Without them, drafts are finalized without a dialog. The
		/// chosen permissions are kept until the policy event applies them.
		/// </summary>
		private async Task FinalizeSBAs(SBAManagementActionEventArgs e)
		{
			if ((e.Selection == null) || (e.Selection.Count == 0))
			{
				return;
			}
			try
			{
				BatchSbaUpdate update = this.SbaComponent.InitializeBatchUpdate();
				foreach (SBADescriptor descriptor in e.Selection)
				{
					if (this.state.ZalriVioStore.CloudRepository.IsConnected && this.IsSbaAllowed)
					{
						using (FinalizeSBADialog dialog = new FinalizeSBADialog())
						{
							dialog.Init(descriptor, this.state.ZalriVioStore.CloudRepository, this.state.ZalriVioStore.SharedRepository.AutomatedByDefault);
							if (dialog.ShowDialog() != DialogResult.OK)
							{
								continue;
							}
							lock (pendingAccessrightRoleChangeset)
							{
								// If a root is already pending, the earlier choice is kept and the
								// later one is dropped.
								if (!pendingAccessrightRoleChangeset.ContainsKey(descriptor.RootSBAId))
								{
									pendingAccessrightRoleChangeset.Add(descriptor.RootSBAId, dialog.GetSelectedPermissions());
								}
							}
							if (dialog.ShareToCommunity)
							{
								this.BeginSharingSBA(descriptor, dialog.Credits, dialog.Notes, dialog.Tags, dialog.PublishAnonimously, dialog.AllowContactByMail);
								descriptor.DenyCommunityShare = true;
								await this.MarkSelectedVersionAsPendingApproval(descriptor, e.IsDraftMode);
							}
							else
							{
								descriptor.DenyCommunityShare = false;
							}
						}
					}
					this.state.ZalriVioStore.SharedRepository.FinalizeScript(descriptor, update);
				}
				await this.SbaComponent.SubmitChanges(update, false);
			}
			catch (EvaluationFailedException exception)
			{
				ToastNotification.Show(this, exception.Message, ErrorNotificationImage, 5000, eToastGlowColor.Red, eToastPosition.BottomCenter);
			}
			catch (ConfigurationServiceRequestException exception)
			{
				ErrorHandlingHelper.ShowToastConfigurationErrorMessage(exception.Message);
			}
			catch (Exception ex)
			{
				log.Error("Failed to finalize selected the selected action.", ex);
				MessageBoxEx.Show("Failed to finalize selected the selected action.\r\nFor more information open the 'Trace Messages' pane.", "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Marks both the given descriptor and the stored version as denied for community sharing.
		/// Drafts only need the personal cache saved. Shared scripts are changed through a separate
		/// batch, which is submitted only if it contains the script's root.
		/// </summary>
		private async Task MarkSelectedVersionAsPendingApproval(SBADescriptor descriptor, bool isDraftMode)
		{
			descriptor.DenyCommunityShare = true;
			SBAVersion version = (isDraftMode ? this.state.ZalriVioStore.PersonalRepository.SBACollection : this.state.ZalriVioStore.SharedRepository.SBACollection).TryGetVersion(descriptor.RootSBAId, descriptor.SBAId);
			if (version == null)
			{
				return;
			}
			version.SBADescriptor.DenyCommunityShare = true;
			if (isDraftMode)
			{
				this.state.ZalriVioStore.PersonalRepository.SaveCache();
				return;
			}
			BatchSbaUpdate update = this.SbaComponent.InitializeBatchUpdate();
			SBAConfigurationItem item;
			if (!update.TryGetSharedScript(descriptor.RootSBAId, out item))
			{
				return;
			}
			update.UpdateSharedScript(item, sharedItem => sharedItem.SBADescriptor.DenyCommunityShare = true);
			await this.SbaComponent.SubmitChanges(update, true);
		}

		/// <summary>
		/// Uploads a clone, so the caller's descriptor keeps its id, version and authorship.
		/// Evaluation failures are rethrown for the caller to show as a toast; any other error is
		/// only logged, and the caller goes on.
		/// </summary>
		private void BeginSharingSBA(SBADescriptor descriptor, string secretText, string notesText, string tagsText, bool anonymouslyPublish, bool allowContactByMail)
		{
			try
			{
				SBADescriptor descriptorToShare = descriptor.Clone() as SBADescriptor;

				//Change the version of the new descriptor
				var version = descriptorToShare.GetVersion();
				version = new Version(version.Major + 1, version.Minor, version.Build);
				descriptorToShare.Version = version.ToString();

				// Change the generated SBA ID
				descriptorToShare.SBAId = Guid.NewGuid().ToString();
				descriptorToShare.eStatus = SBAStatus.PendingApprove;

				if (descriptorToShare.ShareDescriptor == null)
				{
					descriptorToShare.ShareDescriptor = new SBASharingDescriptor();
				}

				descriptorToShare.ShareDescriptor.Notes = notesText;
				descriptorToShare.ShareDescriptor.Tags = tagsText;
				if (!anonymouslyPublish)
				{
					descriptorToShare.ShareDescriptor.Author = state.CurrentUserInfo.UserName;
				}
				else
				{	//Make the author hidden
					// An anonymous upload also turns off contact by mail, so no address can be
					// attached.
					allowContactByMail = false;
					descriptorToShare.ShareDescriptor.Author = string.Empty;
					descriptorToShare.CreatorName = string.Empty;
					descriptorToShare.LastEditorName = string.Empty;
				}

				descriptorToShare.ShareDescriptor.Credits = secretText;

				// The address is set only when contact is allowed and the engine returns an
				// address; otherwise the flag is off and the address is empty.
				var email = allowContactByMail ? state.GetCurrentAccountMail() : null;
				if (email != null)
				{
					descriptorToShare.ShareDescriptor.AllowExposeEmail = true;
					descriptorToShare.ShareDescriptor.ContactEmail = email;
				}
				else
				{
					descriptorToShare.ShareDescriptor.AllowExposeEmail = false;
					descriptorToShare.ShareDescriptor.ContactEmail = String.Empty;
				}
				state.ZalriVioStore.CloudRepository.BeginUpload(descriptorToShare);
			}
			catch (EvaluationFailedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				log.Error("Error while starting a request to share SBA item.", ex);
			}
		}

		/// <summary>
		/// Removes each version marked as deleted in the shared table in one batch. The deletion
		/// marks are cleared only after the submit returns, so after an error they stay and the
		/// error is only logged.
		/// </summary>
		private async Task CommitSharedChanges()
		{
			try
			{
				BatchSbaUpdate update = this.SbaComponent.InitializeBatchUpdate();
				foreach (SBADescriptor item in organizationTable.GetDeletedItems())
				{
					this.state.ZalriVioStore.SharedRepository.RemoveVersion(item.RootSBAId, update);
				}
				await this.SbaComponent.SubmitChanges(update, false);
				this.organizationTable.ResetDeleted();
			}
			catch (Exception ex)
			{
				log.Error("An error occurred while commiting shared SBA changes.", ex);
			}
		}

		/// <summary>
		/// The cache is saved only if at least one draft was removed, and the deletion marks are
		/// then cleared.
		/// </summary>
		private void RemovePersonalSbas()
		{
			try
			{
				bool removed = false;
				foreach (SBADescriptor item in personalTable.GetDeletedItems())
				{
					this.state.ZalriVioStore.PersonalRepository.Remove(item.SBAId);
					removed = true;
				}
				if (removed)
				{
					this.state.ZalriVioStore.PersonalRepository.SaveCache();
				}
				this.personalTable.ResetDeleted();
			}
			catch (Exception ex)
			{
				log.Error("An error occurred while applying personal scripts modifications", ex);
			}
		}

		/// <summary>
		/// Writes the field rather than the property, because the property's setter changes the
		/// selected tab, which would raise this event again.
		/// </summary>
		private void tabSelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
		{
			SBARepositotyView repositoryView = SBARepositotyView.Store;
			if (tabControl.SelectedTab == tabStore)
			{
				IsSharedMode = true;
			}

			if (tabControl.SelectedTab == tabOrganization)
			{
				repositoryView = SBARepositotyView.Shared;
				IsDraftMode = true;
			}
			else if (tabControl.SelectedTab == tabDraft)
			{
				repositoryView = SBARepositotyView.Draft;
			}

			currentView = repositoryView;
		}

		/// <summary>
		/// Does nothing before Init. Otherwise it clears the trackers of every tab that was viewed
		/// at least once.
		/// </summary>
		public void RemoveNotifications()
		{
			if (state == null)
				return;

			if (IsSharedMode)
			{
				state.ZalriVioStore.CloudRepository.Tracker.MarkAsSeen();
			}
			if (IsDraftMode)
			{
				state.ZalriVioStore.SharedRepository.Tracker.MarkAsSeen();
			}
		}

		private void sbaStoreControl_StoreConnectionChanged(object sender, EventArgs e)
		{
			this.tabStore.Visible = this.sbaStoreControl1.IsStoreConnected;
		}

		/// <summary>
		/// Turning the timer off first makes each Start give one refresh.
		/// </summary>
		private void updateSharedViewTimer_Tick(object sender, EventArgs e)
		{
			this.updateSharedViewTimer.Enabled = false;
			this.UpdateSharedView();
		}

		/// <summary>
		/// Returns early when disposed or when the helper handled the call itself. Errors from
		/// starting the timer are ignored.
		/// </summary>
		private void RequestSharedViewUpdate()
		{
			if (isDisposed || sxGeneralHelper.QueueSafeInvoke(this, Array.Empty<object>()))
			{
				return;
			}
			try
			{
				this.updateSharedViewTimer.Start();
			}
			catch
			{
			}
		}

		// an event which notifies of changes in dirty flag
		public event EventHandler DirtyStatusChanged;

		private void OnDirtyStatusChanged()
		{
			if (this.DirtyStatusChanged != null)
			{
				this.DirtyStatusChanged(this, EventArgs.Empty);
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDirty
		{
			get
			{
				return this.isDirty;
			}
			set
			{
				// The event is raised only when the value actually changes, so setting the same
				// value twice raises it once.
				if (value != this.isDirty)
				{
					this.isDirty = value;
					this.OnDirtyStatusChanged();    // announce it, so that manager will become aware of changes
				}
			}
		}

		/// <summary>
		/// Designer layout. The tabs are added in the order store, organization, draft. The
		/// personal table is in draft mode with a Finalize button, and the organization table shows
		/// the update column with a Share button. Both tables send their actions to the one
		/// dispatcher. The timer keeps its default interval.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.tabControl = new SuperTabControl();
			this.superTabControlPanel3 = new SuperTabControlPanel();
			this.personalTable = new SBARepositoryTable();
			this.tabDraft = new SuperTabItem();
			this.superTabControlPanel1 = new SuperTabControlPanel();
			this.panel1 = new Panel();
			this.sbaStoreControl1 = new SBAStoreControl();
			this.tabStore = new SuperTabItem();
			this.superTabControlPanel2 = new SuperTabControlPanel();
			this.organizationTable = new SBARepositoryTable();
			this.tabOrganization = new SuperTabItem();
			this.NotificationLableComponent = new NotificationLableComponent(this.components);
			this.updateSharedViewTimer = new Timer(this.components);
			((ISupportInitialize)this.tabControl).BeginInit();
			this.tabControl.SuspendLayout();
			this.superTabControlPanel3.SuspendLayout();
			this.superTabControlPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.superTabControlPanel2.SuspendLayout();
			((ISupportInitialize)this.NotificationLableComponent).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.AutoCloseTabs = false;
			this.tabControl.BackColor = Color.White;
			this.tabControl.CloseButtonOnTabsAlwaysDisplayed = false;
			this.tabControl.ControlBox.CloseBox.Name = "";
			this.tabControl.ControlBox.MenuBox.Name = "";
			this.tabControl.ControlBox.Name = "";
			this.tabControl.ControlBox.SubItems.AddRange(new BaseItem[] {
				this.tabControl.ControlBox.MenuBox,
				this.tabControl.ControlBox.CloseBox});
			this.tabControl.ControlBox.Visible = false;
			this.tabControl.Controls.Add(this.superTabControlPanel2);
			this.tabControl.Controls.Add(this.superTabControlPanel1);
			this.tabControl.Controls.Add(this.superTabControlPanel3);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.ForeColor = Color.Black;
			this.tabControl.Location = new Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.ReorderTabsEnabled = true;
			this.tabControl.SelectedTabFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
			this.tabControl.SelectedTabIndex = 0;
			this.tabControl.Size = new Size(891, 475);
			this.tabControl.TabFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.tabControl.TabIndex = 0;
			this.tabControl.TabLayoutType = eSuperTabLayoutType.SingleLineFit;
			this.tabControl.Tabs.AddRange(new BaseItem[] {
				this.tabStore,
				this.tabOrganization,
				this.tabDraft});
			this.tabControl.TabStyle = eSuperTabStyle.Office2010BackstageBlue;
			this.tabControl.Text = "superTabControl1";
			this.tabControl.SelectedTabChanged += new EventHandler<SuperTabStripSelectedTabChangedEventArgs>(this.tabSelectedTabChanged);
			// 
			// superTabControlPanel3
			// 
			this.superTabControlPanel3.Controls.Add(this.personalTable);
			this.superTabControlPanel3.Dock = DockStyle.Fill;
			this.superTabControlPanel3.Location = new Point(0, 23);
			this.superTabControlPanel3.Name = "superTabControlPanel3";
			this.superTabControlPanel3.Size = new Size(891, 452);
			this.superTabControlPanel3.TabIndex = 0;
			this.superTabControlPanel3.TabItem = this.tabDraft;
			// 
			// personalTable
			// 
			this.personalTable.Dock = DockStyle.Fill;
			this.personalTable.IsDraftMode = true;
			this.personalTable.Location = new Point(0, 0);
			this.personalTable.Name = "personalTable";
			this.personalTable.ShareButtonCaption = "&Finalize";
			this.personalTable.ShowContactAuthor = false;
			this.personalTable.ShowUpdateAll = false;
			this.personalTable.Size = new Size(891, 452);
			this.personalTable.TabIndex = 0;
			this.personalTable.UpdateColumnVisible = false;
			this.personalTable.ManagementActionClick += new EventHandler<SBAManagementActionEventArgs>(this.sbaTable_ManagementActionClick);
			// 
			// tabDraft
			// 
			this.tabDraft.AttachedControl = this.superTabControlPanel3;
			this.tabDraft.GlobalItem = false;
			this.tabDraft.Name = "tabDraft";
			this.tabDraft.Text = "My Draft Scripts";
			// 
			// superTabControlPanel1
			// 
			this.superTabControlPanel1.Controls.Add(this.panel1);
			this.superTabControlPanel1.Dock = DockStyle.Fill;
			this.superTabControlPanel1.Location = new Point(0, 23);
			this.superTabControlPanel1.Name = "superTabControlPanel1";
			this.superTabControlPanel1.Size = new Size(891, 452);
			this.superTabControlPanel1.TabIndex = 1;
			this.superTabControlPanel1.TabItem = this.tabStore;
			// 
			// panel1
			// 
			this.panel1.BackColor = Color.White;
			this.panel1.Controls.Add(this.sbaStoreControl1);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(891, 452);
			this.panel1.TabIndex = 0;
			// 
			// sbaStoreControl1
			// 
			this.sbaStoreControl1.Dock = DockStyle.Fill;
			this.sbaStoreControl1.Location = new Point(0, 0);
			this.sbaStoreControl1.Name = "sbaStoreControl1";
			this.sbaStoreControl1.Size = new Size(891, 452);
			this.sbaStoreControl1.TabIndex = 0;
			this.sbaStoreControl1.StoreConnectionChanged += new EventHandler(this.sbaStoreControl_StoreConnectionChanged);
			// 
			// tabStore
			// 
			this.tabStore.AttachedControl = this.superTabControlPanel1;
			this.tabStore.GlobalItem = false;
			this.tabStore.Name = "tabStore";
			this.tabStore.Text = "Community Scripts";
			// 
			// superTabControlPanel2
			// 
			this.superTabControlPanel2.Controls.Add(this.organizationTable);
			this.superTabControlPanel2.Dock = DockStyle.Fill;
			this.superTabControlPanel2.Location = new Point(0, 23);
			this.superTabControlPanel2.Name = "superTabControlPanel2";
			this.superTabControlPanel2.Size = new Size(891, 452);
			this.superTabControlPanel2.TabIndex = 0;
			this.superTabControlPanel2.TabItem = this.tabOrganization;
			// 
			// organizationTable
			// 
			this.organizationTable.Dock = DockStyle.Fill;
			this.organizationTable.IsDraftMode = false;
			this.organizationTable.Location = new Point(0, 0);
			this.organizationTable.Name = "organizationTable";
			this.organizationTable.ShareButtonCaption = "&Share";
			this.organizationTable.ShowContactAuthor = false;
			this.organizationTable.ShowUpdateAll = false;
			this.organizationTable.Size = new Size(891, 452);
			this.organizationTable.TabIndex = 0;
			this.organizationTable.UpdateColumnVisible = true;
			this.organizationTable.ManagementActionClick += new EventHandler<SBAManagementActionEventArgs>(this.sbaTable_ManagementActionClick);
			// 
			// tabOrganization
			// 
			this.tabOrganization.AttachedControl = this.superTabControlPanel2;
			this.tabOrganization.GlobalItem = false;
			this.tabOrganization.Name = "tabOrganization";
			this.tabOrganization.Text = "Organizational Scripts";
			// 
			// NotificationLableComponent
			// 
			this.NotificationLableComponent.ContainerControl = this;
			this.NotificationLableComponent.Style.AllignToText = true;
			this.NotificationLableComponent.Style.BackColor = Color.Red;
			this.NotificationLableComponent.Style.BorderColor = Color.Maroon;
			this.NotificationLableComponent.Style.BorderWidth = 0.5F;
			this.NotificationLableComponent.Style.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.NotificationLableComponent.Style.ForeColor = Color.White;
			// 
			// updateSharedViewTimer
			// 
			this.updateSharedViewTimer.Tick += new EventHandler(this.updateSharedViewTimer_Tick);
			// 
			// SBAManagementPane
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Name = "SBAManagementPane";
			this.Size = new Size(891, 475);
			((ISupportInitialize)this.tabControl).EndInit();
			this.tabControl.ResumeLayout(false);
			this.superTabControlPanel3.ResumeLayout(false);
			this.superTabControlPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.superTabControlPanel2.ResumeLayout(false);
			((ISupportInitialize)this.NotificationLableComponent).EndInit();
			this.ResumeLayout(false);
		}
	}
}
