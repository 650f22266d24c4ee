/*
 * Keeps the client's catalogue of script-action versions and merges what the cloud, shared and
 * personal repositories report into it, all under one lock. UpdateSbaVersion is the hub: it adds
 * or merges a descriptor, computes update flags and hands them to OnSBAUpdate. OnSBAUpdate then
 * adds the version to or removes it from the instruction factory and raises SharedVersionUpdate.
 * The store also sums the notification counts of the cloud and shared repository trackers into one
 * label. Setting roles for a script action writes permission entries through the security-policies
 * component, then may e-mail the role members, resolving their addresses through the organization
 * list or LDAP.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ServiceRuntime;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.Common.Enums;
using System.ComponentModel;
using CalnoRix.Services;
using System.DirectoryServices;
using System.Reflection;
using System.Linq;
using CalnoRix.Common.EmailTypes;
using Newtonsoft.Json;
using LibUserManagement.DataContracts.User;
using static CalnoRix.ZalriVio.Client.OrganizationManagerAdapter;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.ZalriVio.Store
{
	public class ZalriVioStore : ISBARetriver
	{
		private const string EmailProperty = "mail";
		private const string MemberProperty = "member";

		/// <summary>
		/// Last total pushed to the label; UpdateNotifications compares against it so the label is
		/// only touched when the sum changes.
		/// </summary>
		private int _notificationCount;
		private IAccountManager _serverObjectsModel;

		#region Fields

		#region Static

		public static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		public const string SBA_Instruction_Category = "Script Actions";
		public static readonly string StoreFolder = string.Format(@"{0}\ZalriVio Store", Utils.PersistentFolder);

		#endregion // Static

		SBACloudRepository _cloudRepository;
		SharedRepository _sharedRepository;
		PersonalRepository _personalRepository;
		SBACollection _sbaCollection;
		/// <summary>
		/// Guards SBACollection lookups and inserts and the notification count; event handlers and
		/// other callers reach these members too.
		/// </summary>
		private object _lock = new object();
		private paConsoleEngine _engine;
		#endregion

		#region C'tor

		public ZalriVioStore(paConsoleEngine engine)
		{
			Engine = engine;
			SBACollection = new SBACollection();
			// The repositories are built after SBACollection and are given this store.
			CloudRepository = new SBACloudRepository(this);
			CloudRepository.RetryFailedDownload += CloudRepository_RetryFailedDownload;
			CloudRepository.SubscribeToFinalizeEvent();
			PersonalRepository = new PersonalRepository(this);
			SharedRepository = new SharedRepository(this);

			// Subscribed only after both repositories exist, because UpdateNotifications reads
			// both trackers and would hit a null SharedRepository if a change fired earlier.
			CloudRepository.Tracker.NotificationChanged += UpdateNotifications;
			SharedRepository.Tracker.NotificationChanged += UpdateNotifications;
		}

		private void UpdateNotifications(object sender, EventArgs e)
		{
			string countText = null;
			lock (_lock)
			{
				int lastCount = _notificationCount;
				_notificationCount = CloudRepository.Tracker.Count + SharedRepository.Tracker.Count;
				bool notificationChanged = _notificationCount != lastCount;
				if (notificationChanged)
				{
					// When the sum falls to zero countText stays null, so the label is cleared
					// rather than shown as "0".
					if (_notificationCount > 0)
						countText = _notificationCount.ToString();
				}

				if (notificationChanged)
					NotificationLableFactory.Instance.SetNotification(
						"NotificationLableManagement", countText);
			}
		}

		/// <summary>
		/// Lets the cloud repository retry a failed download only while the shared repository still
		/// has that descriptor pending; otherwise the retry is cancelled.
		/// </summary>
		private void CloudRepository_RetryFailedDownload(object sender, RetryDownloadEventArgs e)
		{
			e.Cancel = !SharedRepository.IsPendingDownload(e.Descriptor);
		}
		#endregion

		public SBACloudRepository CloudRepository
		{
			get { return _cloudRepository; }
			private set { _cloudRepository = value; }
		}

		public SharedRepository SharedRepository
		{
			get { return _sharedRepository; }
			private set { _sharedRepository = value; }
		}


		public PersonalRepository PersonalRepository
		{
			get { return _personalRepository; }
			private set { _personalRepository = value; }
		}


		public SBACollection SBACollection
		{
			get { return _sbaCollection; }
			private set { _sbaCollection = value; }
		}

		public paConsoleEngine Engine
		{
			get { return _engine; }
			private set { _engine = value; }
		}
		#region ZalriVioStore Implementation

		/// <summary>
		/// Returns the existing SBA for rootId or creates and registers an empty one; the lock
		/// makes check-and-add atomic so two callers never add the same root twice.
		/// </summary>
		internal SBA GetOrAddSba(string rootId)
		{
			SBA result = null;
			lock (_lock)
			{
				if (!SBACollection.TryGetValue(rootId, out result))
				{
					result = new SBA(rootId);
					SBACollection.Add(result);
				}
				return result;
			}

		}

		/// <summary>
		/// Merges one descriptor reported by a repository into the catalogue and returns the
		/// resulting version. The shared store takes priority: a version already held from it only
		/// takes a newer execution descriptor, and only when it is neither revoked nor downloaded.
		/// </summary>
		internal SBAVersion UpdateSbaVersion(SBADescriptor descriptor, RepositoryBase repository, BatchSbaUpdate batch)
		{
			if (repository.RepositoryType == RepositoryType.OrganizationStore)
			{
				// Prevent community sharing of shared script actions
				descriptor.DenyCommunityShare = true;
			}
			var sba = GetOrAddSba(descriptor.RootSBAId);
			SBAVersion version = sba[descriptor.SBAId];
			// Flags combine, for example a new revoked descriptor gives Add | Status, and an
			// existing one whose script is replaced gives MetaData | Script.
			SBAVersionUpdateType st;
			if (version == null)
			{
				version = new SBAVersion(descriptor, repository.RepositoryType);
				st = SBAVersionUpdateType.Add;
				if (version.IsRevoked)
					st |= SBAVersionUpdateType.Status;
				sba.Add(version);
				if (repository.RepositoryType == RepositoryType.OrganizationStore)
				{
					SharedRepository.ReconcileSharedScript(version, batch);
				}

			}
			else
			{
				SBAVersionStatus oldStatus = version.Status;

				// Wraps the incoming descriptor in a temporary version so its Source and
				// IsDownloaded can be compared with the stored one; only its metadata and possibly
				// its execution descriptor are copied over.
				SBAVersion v = new SBAVersion(descriptor, repository.RepositoryType);
				version.UpdateDescriptorMetaData(v.SBADescriptor);
				st = SBAVersionUpdateType.MetaData;

				// Priority repository is Shared.
				if (version.Source == RepositoryType.OrganizationStore)
				{
					switch (v.Source)
					{
						case RepositoryType.OrganizationStore:
							{
								if (version.IsRevoked || version.IsDownloaded || !v.IsDownloaded)
									break;
								version.SetExecutionDescriptor(v.SBADescriptor.ExecutionDescriptor);
								st |= SBAVersionUpdateType.Script;
								break;
							}
						// Example: the stored shared copy is not downloaded and the cloud reports
						// a copy without a script either; a cloud download of the stored
						// descriptor is started instead.
						case RepositoryType.CloudStore:
							if (version.IsRevoked || version.IsDownloaded)
								break;
							if (v.IsDownloaded)
							{
								version.SetExecutionDescriptor(v.SBADescriptor.ExecutionDescriptor);
								st |= SBAVersionUpdateType.Script;
							}
							else
							{
								CloudRepository.StartDownloadSBA(version.SBADescriptor, true);
							}
							break;

					}
				}
				else if (version.Source == RepositoryType.CloudStore)
				{
					// A cloud-held version later reported by the shared store is promoted to the
					// shared source and reconciled, so the shared store wins from then on.
					if (v.Source == RepositoryType.OrganizationStore)
					{
						version.Source = RepositoryType.OrganizationStore;
						SharedRepository.ReconcileSharedScript(version, batch);
					}
				}


				// Status changes are detected by comparing against the value captured before the
				// merge, whichever branch above ran.
				if (oldStatus != version.Status)
				{
					st |= SBAVersionUpdateType.Status;
				}

			}
			var e = new SharedVersionUpdateEvenArgs(version, repository, st);
			OnSBAUpdate(e, batch);
			return version;
		}


		/// <summary>
		/// Returns null when the root is unknown as well as when the root has no such version.
		/// </summary>
		internal SBAVersion FindSbaVersion(string rootId, string versionId)
		{
			SBA sba = null;
			lock (_lock)
			{
				if (SBACollection.TryGetValue(rootId, out sba))
				{
					return sba[versionId];
				}
				return null;
			}
		}

		/// <summary>
		/// Marks the version unused, drops its cached image and returns it to the not-downloaded
		/// state, so a later use must fetch the script again.
		/// </summary>
		internal void ResetVersion(SBAVersion version)
		{
			version.IsInUse = false;
			version.SBADescriptor.ResetImage();
			version.ResetToNotDownloaded();
		}

		/// <summary>
		/// A cloud-sourced version is dropped from the catalogue only when the cloud repository no
		/// longer lists it; other versions stay and are only marked unused.
		/// </summary>
		internal void UnloadVersion(string rootId, string versionId)
		{
			lock (_lock)
			{
				SBAVersion version = SBACollection.TryGetVersion(rootId, versionId);
				if (version != null)
				{
					version.IsInUse = false;
					if (version.Source == RepositoryType.CloudStore)
					{
						if (!CloudRepository.Contains(versionId))
							SBACollection.RemoveVersion(rootId, versionId);
					}
					version.SBADescriptor.ResetImage();
					OnSBAVersionUnloaded(new SharedVersionUpdateEvenArgs(version, null, SBAVersionUpdateType.Unload));
				}
			}
			// Runs outside the lock and even when no version was found; RemoveFromInstructions
			// does nothing if no instruction has this id.
			RemoveFromInstructions(rootId);
		}

		/// <summary>
		/// A revoke removes an in-use version from the shared repository, resets it and pulls its
		/// instruction. Otherwise a version that is downloaded and in use is added to the
		/// instructions when it was just added or got a new script. Listeners are notified in both
		/// cases.
		/// </summary>
		private void OnSBAUpdate(SharedVersionUpdateEvenArgs e, BatchSbaUpdate batch)
		{
			if (e.IsStatusUpdate)
				e.SBAVersion.RefreshStatus();
			if (e.IsRevokeUpdate)
			{
				if (e.SBAVersion.IsInUse)
				{
					SharedRepository.RemoveVersion(e.SBAVersion.SBARootId, batch);
				}
				ResetVersion(e.SBAVersion);
				RemoveFromInstructions(e.SBAVersion.SBARootId);
			}
			else if (e.SBAVersion.IsDownloaded && e.SBAVersion.IsInUse)
			{
				if (e.IsAddUpdate || e.IsScriptUpdate)
				{
					AddToInstructions(e.SBAVersion, true);
				}
			}
			OnSBAVersionUpdate(e);
		}



		public event EventHandler<SharedVersionUpdateEvenArgs> SharedVersionUpdate;

		public event EventHandler<SharedVersionUpdateEvenArgs> VersionUnload;

		public event EventHandler<SBAVersionEventArgs> StartedUsingVersion;

		/// <summary>
		/// Handlers are copied to a local first so an unsubscribe between the null check and the
		/// call cannot cause a null invocation.
		/// </summary>
		private void OnSBAVersionUnloaded(SharedVersionUpdateEvenArgs e)
		{
			var eh = VersionUnload;
			if (eh != null)
			{
				eh(this, e);
			}
		}

		private void OnSBAVersionUpdate(SharedVersionUpdateEvenArgs e)
		{
			var eh = SharedVersionUpdate;
			if (eh != null)
			{
				eh(this, e);
			}
		}

		private void OnStartedUsingSBAVersion(SBAVersionEventArgs e)
		{
			var eh = StartedUsingVersion;
			if (eh != null)
			{
				eh(this, e);
			}
		}

		/// <summary>
		/// Registers the version's image first, under the version id for drafts and the root id
		/// otherwise; an image failure is logged and the instruction is still added.
		/// </summary>
		public void AddToInstructions(SBAVersion version, bool isInUse = false)
		{
			var factory = InstructionFactory.CreateFactory();
			string insId = version.InstructionId;
			var info = version.CreateInsructionInfo();
			string imageId = version.IsDraft ? version.SBAId : version.SBARootId;

			IInstructionImageProvider imageProvider = factory.ImageProvider;
			if (!imageProvider.HasImage(imageId))
			{
				try
				{
					imageProvider.SetImage(imageId, version.SBADescriptor.GetImage());
				}
				catch (Exception ex)
				{
					Log.Warn(string.Format("Failed to set image for the script action {0}",
										   version.SBADescriptor.Name), ex);
				}
			}

			if (factory.Contains(insId))
			{
				Instruction exIns = factory.GetInstruction(insId);
				// An id already used by a non-script instruction is an error, since replacing it
				// would silently overwrite another kind of instruction.
				if (!exIns.IsSBA)
					throw new InvalidOperationException(
						"There is an existing instruction with the same Id which is not a script-action.");

				SBAVersion exVersion = exIns.Tag as SBAVersion;
				if (exVersion == null)
					return;

				SBAVersion version2 = info.Tag as SBAVersion;
				// An existing instruction is replaced only when the new version is downloaded and
				// in use; if the existing one has no script yet or the caller marks it in use it
				// is added as shared, otherwise it is updated in place.
				if (version2 != null && version2.IsDownloaded && version2.IsInUse)
				{
					if ((!exVersion.IsDownloaded) || isInUse)
						factory.AddSharedSBAInstruction(info);
					else
						factory.UpdateSBAInstruction(info);
				}
			}
			else
			{
				Instruction ins = factory.AddSBAInstruction(info);
			}
		}

		/// <summary>
		/// Removes the instruction and then clears its image by setting null under the same id; a
		/// failure there is logged and not rethrown.
		/// </summary>
		public void RemoveFromInstructions(string sbaInstructionId)
		{
			var factory = InstructionFactory.CreateFactory();
			if (!factory.Contains(sbaInstructionId))
				return;
			var version = factory.GetInstruction(sbaInstructionId).Tag as SBAVersion;
			if (version != null)
				version.SBADescriptor.ResetImage();

			factory.RemoveSBAInstruction(sbaInstructionId);

			IInstructionImageProvider imageProvider = factory.ImageProvider;
			try
			{
				imageProvider.SetImage(sbaInstructionId, null);
			}
			catch (Exception ex)
			{
				Log.Warn(string.Format("Failed to remove the image of an unloaded script action."), ex);
			}
		}

		/// <summary>
		/// Both loads share one try block, so a failure loading the personal repository skips
		/// loading the cloud cache.
		/// </summary>
		public void LoadCachedRepositories()
		{
			try
			{
				PersonalRepository.Load();
				CloudRepository.Load();
			}
			catch (Exception ex)
			{
				Log.Error("An error occurred while loading cached store repositories.", ex);
			}

		}

		/// <summary>
		/// Each save has its own try block, so a failure saving the personal repository still lets
		/// the cloud cache be saved.
		/// </summary>
		public void SaveCachedRepositories()
		{
			try
			{
				PersonalRepository.Unload();
			}
			catch (Exception ex)
			{
				Log.Error("An error occurred while saving personal SBA repository.", ex);
			}

			try
			{
				CloudRepository.Unload();
			}
			catch (Exception ex)
			{
				Log.Error("An error occurred while saving community SBA repository cache", ex);
			}
		}

		/// <summary>
		/// A version without a script is only flagged here; its instruction is added later by
		/// OnSBAUpdate when an add or script update arrives for it.
		/// </summary>
		internal void MarkVersionInUse(SBAVersion version)
		{
			version.IsInUse = true;
			if (version.IsDownloaded)
			{
				AddToInstructions(version, true);
			}
			OnStartedUsingSBAVersion(new SBAVersionEventArgs(version));
		}

		/// <summary>
		/// Permissions are written before any mail is sent, so the mail follows the stored role
		/// choices.
		/// </summary>
		public void SetSBARoles(string sbaId, SelectedPermissions selectedPermissions)
		{
			CreatePermissionEntryIfNeeded(sbaId, selectedPermissions);
			SendMailToExperts(sbaId, selectedPermissions);
		}

		#endregion

		/// <summary>
		/// Entries are keyed by the root folder and sbaId. When none exists, one is built from the
		/// default entry; without a default the method returns and no role state is applied.
		/// </summary>
		void CreatePermissionEntryIfNeeded(string sbaId, SelectedPermissions selectedPermissions)
		{
			var currentComponent = Engine.SecurityPoliciesComponent;
			var batch = currentComponent.InitializeUpdate();

			PermissionEntryData permissionEntry;
			if (!batch.TryGetPermissionEntry(Engine.FolderTree.RootFolder.ObjectGuid, sbaId, out permissionEntry))
			{
				global::ZalriVio.ConfigurationModels.Models.SecurityPolicies.PermissionEntryModel defaultPermissions;
				if (!currentComponent.TryGetDefaultPermissionEntry(sbaId, out defaultPermissions))
				{
					return;
				}

				permissionEntry = new PermissionEntryData(defaultPermissions);
				batch.AddOrUpdatePermissionEntry(permissionEntry);
			}

			foreach (SelectedRolePermissions selectedRole in selectedPermissions.SelectedRoles)
			{
				PermissionRoleState state = selectedRole.IsChecked ? PermissionRoleState.Checked : PermissionRoleState.Unchecked;

				batch.SetPermissionRoleState(Engine.FolderTree.RootFolder.ObjectGuid, sbaId, selectedRole.Role.RoleId, state);
			}

			// Blocks the caller until the batch is submitted.
			currentComponent.SubmitChanges(batch, false).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Each missing piece ends the method quietly: mail not requested, unknown script action,
		/// no version from GetInvalidVersion, no descriptor, or no recipients.
		/// </summary>
		void SendMailToExperts(string sbaId, SelectedPermissions selectedPermissions)
		{
			//Sends mail to experts
			if (!selectedPermissions.IsNeedToSendMail)
			{
				return;
			}

			if (!SBACollection.TryGetValue(sbaId, out var sba))
			{
				return;
			}

			SBAVersion sbaVersion = sba.GetInvalidVersion();
			if (sbaVersion == null)
			{
				return;
			}

			var sbaDescriptor = sbaVersion.SBADescriptor;
			if (sbaDescriptor == null)
			{
				return;
			}
			var experts = GetExperts(selectedPermissions.SelectedRoles);
			if (experts.Count == 0)
			{
				return;
			}
			var jsonData = JsonConvert.SerializeObject(new SBAPermissions() { SBAName = sbaDescriptor.Name, SBADescription = sbaDescriptor.Description });

			var directEmailParams = new ExpertActionAddedRequest() { Paramaters = jsonData, Type = MailDataTypes.SBAPermissions, Emails = experts };
			// The account manager service is looked up once and cached in the field for later
			// mails.
			if (_serverObjectsModel == null)
			{
				_serverObjectsModel = ServiceDirector.GetService<IAccountManager>();
			}
			_serverObjectsModel.SendDirectEMail(directEmailParams);
		}


		const string everyoneId = "5BB612F2-CBE2-4B83-8023-BCABD67D4CF2";
		/// <summary>
		/// Only checked roles count; a role whose id equals everyoneId expands to every
		/// organization member. Distinct removes duplicates, so a user in two checked roles gets
		/// one mail.
		/// </summary>
		System.Collections.Generic.List<string> GetExperts(System.Collections.Generic.List<SelectedRolePermissions> roleToAllowPermissions)
		{
			var result = new System.Collections.Generic.List<string>();
			foreach (SelectedRolePermissions entry in roleToAllowPermissions)
			{
				if (!entry.IsChecked)
					continue;

				if (entry.Role.RoleId.CompareTo(everyoneId) == 0)
				{
					result.AddRange(GetAllOrgMembersEmail());
				}
				else
				{
					result.AddRange(GetUserEmailFromRole(entry.Role));
				}
			}
			result = result.Distinct().ToList();
			return result;
		}

		/// <summary>
		/// Members with a null or empty mail value are skipped.
		/// </summary>
		System.Collections.Generic.List<string> GetAllOrgMembersEmail()
		{
			System.Collections.Generic.List<string> users = new System.Collections.Generic.List<string>();
			foreach (UserMonitorInfo userObj in OrganizationManager.GetOrgMembers())
			{
				if (!userObj.Mail.IsNullOrEmpty())
					users.Add(userObj.Mail);
			}
			return users;
		}

		System.Collections.Generic.List<string> GetUserEmailFromRole(RoleModel role)
		{
			var users = new System.Collections.Generic.List<string>();
			foreach (global::ZalriVio.ConfigurationModels.Models.SharedModels.RoleMember roleMember in role.RoleMembers)
			{
				users.AddRange(GetUserEmailViaRoleMember(roleMember.Sid));
			}
			return users;
		}

		/// <summary>
		/// Resolves a SID through LDAP: an entry with a mail value gives that address, and a group
		/// entry's member list is walked with a stack so nested groups are expanded without
		/// recursion. Any directory error is logged and the addresses found so far are returned.
		/// </summary>
		System.Collections.Generic.List<string> GetUserEmailViaRoleMember(string sid)
		{
			var users = new System.Collections.Generic.List<string>();
			try
			{
				using (
					DirectoryEntry ent = new DirectoryEntry("LDAP://<SID=" + sid + ">"))
				{
					if (ent.Properties.Contains(EmailProperty))
					{
						string email = ent.Properties[EmailProperty].Value.ToString();
						if (!email.IsNullOrEmpty())
						{
							users.Add(email);
						}
					}
					else if (ent.Properties.Contains(MemberProperty))
					{
						var dirs = new System.Collections.Generic.Stack<PropertyValueCollection>();

						dirs.Push(ent.Properties[MemberProperty]);

						while (dirs.Any())
						{
							foreach (var member in dirs.Pop())
							{
								using (DirectoryEntry newEnt = new DirectoryEntry(String.Format("LDAP://{0}", member)))
								{
									if (newEnt.Properties.Contains(EmailProperty))
									{
										string email = newEnt.Properties[EmailProperty].Value.ToString();
										if (!email.IsNullOrEmpty())
										{
											users.Add(email);
										}
									}
									else if (newEnt.Properties.Contains(MemberProperty))
									{
										dirs.Push(newEnt.Properties[MemberProperty]);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("Failed to get users emails", ex);
			}

			return users;
		}


		/// <summary>
		/// Repository types not listed in the switch leave sba null, and an unknown root id also
		/// returns null.
		/// </summary>
		public SBA RetrieveSba(RepositoryType repository, string rootSba)
		{
			SBA sba = null;
			switch (repository)
			{
				case RepositoryType.OrganizationStore:
					CloudRepository.SBACollection.TryGetValue(rootSba, out sba);
					break;
				case RepositoryType.CloudStore:
					SharedRepository.SBACollection.TryGetValue(rootSba, out sba);
					break;
				case RepositoryType.PersonalStore:
					PersonalRepository.SBACollection.TryGetValue(rootSba, out sba);
					break;
			}

			return sba;
		}
	}
}
