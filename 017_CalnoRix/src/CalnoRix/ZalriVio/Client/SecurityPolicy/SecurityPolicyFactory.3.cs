using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
	/// <summary>
	/// A factory that generates evaluators for each securable record
	/// </summary>
	public partial class SecurityPolicyFactory : ISecurityPolicyUIManager
	{
		/// <summary>
		/// Rebuilds the scheme entry of an already-known script action. Missing or
		/// not-yet-downloaded instructions leave the scheme unchanged, and an id absent from the
		/// scheme is added instead. Any exception is logged and swallowed, so an event handler
		/// calling this never sees it fail.
		/// </summary>
		private void UpdateSbaSecurityItem(string id, eEntityType entityType)
		{
			try
			{
				var factory = InstructionFactory.CreateFactory();

				var instruction = factory.GetInstruction(id);
				if (instruction == null)
				{
					log.ErrorFormat("Error while update SBA security item.\r\n No instruction have ig = {0}", id);
					return;
				}

				// The script-action version data travels in the instruction's Tag. Without it, or
				// before its content is downloaded, there is nothing to build the entry from.
				var sbAVersion = instruction.Tag as SBAVersion;

				if (sbAVersion == null || !sbAVersion.IsDownloaded)
				{
					if (sbAVersion == null)
					{
						log.ErrorFormat("Error while update SBA security item.\r\n Instruction {0} content null 'Tag' value ", instruction.ID);

					}
					else if (!sbAVersion.IsDownloaded)
					{
						log.ErrorFormat("Error while update SBA security item.\r\n Instruction {0} content not downloaded ", sbAVersion.SBADescriptor.Name);
					}
					return;
				}
				

				// The existing entry is looked up by instruction id across the whole scheme, not
				// only under the group for the given entity type. This is because the entity type
				// may have changed since the entry was made.
				var removeItem = Scheme.GetItem(id);
				if (removeItem == null)
				{
					log.WarnFormat("SBA security item '{0}' not found in scheme during update. Adding it instead.", id);
					AddSBAEntryInSchema(id, entityType);
					return;
				}

				// The entry is detached from its current group first, and a group left empty is
				// dropped from the scheme. This way an action that moved to another entity type
				// leaves no empty group behind.
				var removeGroup = Scheme.GetItem(removeItem.ParentId) as SecurityPolicyGroupSchemeItem;
				if (removeGroup != null)
				{
					removeGroup.RemoveItem(removeItem);
					if (removeGroup.ChildrenCount == 0)
					{
						Scheme.RemoveItem(removeGroup.Id);
					}
				}

				// A draft keeps no entry. It returns here after the removal, so turning an action
				// into a draft also takes it out of the scheme.
				if(sbAVersion.IsDraft)
				{
					return;
				}

				// Groups are keyed "Script Actions\" plus the numeric entity type. For example, an
				// entity type with value 3 gives "Script Actions\3". The group is created when it
				// is missing.
				var group = Scheme.GetItem("Script Actions\\" + ((long)entityType).ToString()) as SecurityPolicyGroupSchemeItem;
				if (group == null)
				{
					group = AddGroupLevel(entityType);
				}

				// The item found under the target group is reused if there is one. Otherwise the
				// detached item is moved into this group, so the entry keeps its object identity.
				var item = group.GetItem(id);
				if (item == null)
				{
					item = removeItem;
				}

				ApplySbaItemData(id, factory, instruction, group, item);
				OnSbaInstructionUpdated(instruction.InstructionInfo, group.Id);
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Error while update SBA security item.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Overwrites an entry's fields from the instruction and re-adds it under the given parent.
		/// The item is removed before its Id and ParentId change and added back afterwards, so the
		/// parent never holds it under stale keys.
		/// </summary>
		private void ApplySbaItemData(string id, InstructionFactory factory, Instruction instruction, SecurityPolicyGroupSchemeItem schemeParentItem, SecurityPolicySchemeItem schemeItem)
		{
			UpdateSecurityInfo(instruction);

			schemeParentItem.RemoveItem(schemeItem);

			schemeItem.Name = instruction.InstructionInfo.SecurityCategory;
			schemeItem.Title = instruction.InstructionInfo.Title;
			schemeItem.EntityType = (CalnoRix.ZalriVio.eEntityType)instruction.InstructionInfo.AtomicEntity;
			schemeItem.Id = id;
			schemeItem.ParentId = schemeParentItem.Id;
			schemeItem.EntryType = PermissionEntryType.Right;
			schemeItem.Description = instruction.Description;
			schemeItem.IsSBA = true;
			schemeItem.IsSBAConsole = instruction.InstructionInfo.ExecutionContext == eActionExecutionContext.Console;

			schemeParentItem.AddItem(schemeItem);
		}

		/// <summary>
		/// The event handlers below ignore drafts, so draft actions never reach the scheme through
		/// them.
		/// </summary>
		void OnSbaInstructionUpdated(object sender, SBAInstructionEventArgs e)
		{
			if (this.IsDraftInstruction(e.Info.ID))
			{
				return;
			}

			UpdateSbaSecurityItem(e.Info.ID, (eEntityType)e.Info.AtomicEntity);
		}

		void OnSbaInstructionRemoved(object sender, SBAInstructionEventArgs e)
		{
			if (this.IsDraftInstruction(e.Info.ID))
			{
				return;
			}
			RemoveSBAEntryFromSchema(e.Info.ID, (eEntityType)e.Info.AtomicEntity);
		}

		/// <summary>
		/// Unlike OnSbaInstructionAdded, this one adds the entry only for downloaded actions that
		/// are in use.
		/// </summary>
		void OnSbaInstructionAddedIfUsed(object sender, SBAInstructionEventArgs e)
		{
			if (this.IsDraftInstruction(e.Info.ID))
			{
				return;
			}
			if (IsDownloadedAndUsedInstruction(e.Info.ID))
			{
				AddSBAEntryInSchema(e.Info.ID, (eEntityType)e.Info.AtomicEntity);
			}
		}

		/// <summary>
		/// This handler adds the entry with no draft or usage check.
		/// </summary>
		void OnSbaInstructionAdded(object sender, SBAInstructionEventArgs e)
		{
			AddSBAEntryInSchema(e.Info.ID, (eEntityType)e.Info.AtomicEntity);

		}

		private bool IsDraftInstruction(string id)
		{
			return ScriptBasedActions.Domain.SBA.IsDraft(id);
		}

		private bool IsDownloadedAndUsedInstruction(string id)
		{
			return ScriptBasedActions.Domain.SBA.IsDownloadedAndUsed(id);
		}

		/// <summary>
		/// Adds a fresh scheme entry for an action under the given parent group. It expects the
		/// parent id to name a group and the instruction to exist. Either one being null throws
		/// here, because nothing is checked.
		/// </summary>
		public void FinishRemovedForUpdateAfterUI(string itemId, string parentId)
		{
			var parentItem = Scheme.GetItem(parentId) as SecurityPolicyGroupSchemeItem;

			var factory = InstructionFactory.CreateFactory();
			var instruction = factory.GetInstruction(itemId);
			UpdateSecurityInfo(instruction);

			var newSchemeItem = new SecurityPolicySchemeItem()
			{
				Name = instruction.InstructionInfo.SecurityCategory,
				Title = instruction.InstructionInfo.Title,
				Id = itemId,
				ParentId = parentItem.Id,
				EntryType = PermissionEntryType.Right,
				Description = instruction.Description,
				IsSBA = true,
				IsSBAConsole = instruction.InstructionInfo.ExecutionContext == eActionExecutionContext.Console,
			};

			// Permissions are initialised before the item joins its parent, so it is never visible
			// without them.
			InitSecurityPermission(newSchemeItem);

			parentItem.AddItem(newSchemeItem);

			OnSbaInstructionAdded(instruction.InstructionInfo);
		}

		/// <summary>
		/// Gets a boolean value indicating whether or not the provided entity type is for a local scope
		/// </summary>
		/// <param name="type">The entity type to evaluate</param>
		/// <returns>True if the entity type is for the local scope; otherwise false</returns>
		public bool IsLocalScope(eEntityType type)
		{
			// Only these three entity types count as local scope. Every other type is treated as
			// non-local.
			if(type == eEntityType.Control || type == eEntityType.ZalriVioCloudConsole || type == eEntityType.ZalriVioLicenseConsole) return true;
			return false;
		}

		/// <summary>
		/// Gets the evaluator based on the specified action's instruction ID
		/// </summary>
		/// <param name="action"></param>
		/// <returns>An evaluator that can be used to determine whether or not the current user is allowed to execute the action</returns>
		public SecurityPolicyDefaultEvaluator GetEvaluator(paAction action)
		{
			return GetEvaluator(action.InstructionId);
		}

		/// <summary>
		/// Generate an evaluator for a given instruction ID
		/// </summary>
		/// <param name="instructionId">The action's instruction ID</param>
		/// <returns>An evaluator that can be used to evaluate permissions for the specified instruction</returns>
		public SecurityPolicyDefaultEvaluator GetEvaluator(string instructionId)
		{
			try
			{
				Instruction instruction;
				if (InstructionFactory.CreateFactory().TryGetInstruction(instructionId, out instruction))
				{
					if (instruction.IsSBA)
					{
						return new SBAEvaluator();
					}
				}
				// This check runs even when TryGetInstruction failed, so it relies on the out
				// value being null in that case.
				if(instruction != null)
				{
					if(instruction.IsSharedCredentials)
                    {
						return new SharedCredentialsPermissionEvaluator();
                    }
				}

			}
			catch (ArgumentException) { }

			SecurityPolicyDefaultEvaluator description;
			if (!evaluators.TryGetValue(instructionId, out description))
			{
				return new SecurityPolicyDefaultEvaluator();
			}
			return description;
		}

		/// <summary>
		/// Attempt to get the current user's decision for a specified entry ID and object
		/// </summary>
		/// <param name="entryId">The entry ID to evaluate.</param>
		/// <param name="oGuid">The GUID for the object to evaluate the securable record for.</param>
		/// <param name="decision">Whether or not the security record allows the user to execute the operation.</param>
		/// <returns>True if the permission was evaluated; otherwise false.</returns>
		public bool TryGetDecision(string entryId, Guid oGuid, out EvaluationFailedException decision)
		{
			// A null decision means the check passed. A non-null decision holds the failure that
			// was recorded earlier.
			if (consoleEngine.IsMonitor)
			{
				decision = null;
				return true;
			}
			if (decisionCache.TryGetDecision(entryId, oGuid, out decision))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Set a pending user decision for a specified entry id and object.
		/// </summary>
		/// <param name="entryId">The entry ID to evaluate.</param>
		/// <param name="entryName">The name of the entry to evaluate.</param>
		/// <param name="oGuid">The GUID for the object to evaluate the securable record for.</param>
		/// <param name="decision">Whether or not the user has permission.</param>
		public void SetRecordEntryDecision(string entryId, string entryName, Guid oGuid, EvaluationFailedException decision)
		{
			decisionCache.AddDecisionRecord(entryId, entryName, oGuid, decision);
		}

		/// <summary>
		/// Get the paRecord identified by the specified parameters.
		/// </summary>
		/// <param name="recordId">The ID of the record to retrieve.</param>
		/// <returns>the requested paRecord</returns>
		public paRecord GetRecord(int recordId)
		{
			return consoleEngine.GetProvider<IRecordsDB>().GetRecordByObjectId(recordId);
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to change the permissions on the specified record
		/// </summary>
		/// <returns>True if the user is allowed to change the security permissions on the record; otherwise false.</returns>
		public bool IsAllowChangePermission()
		{
			return IsAllowChangePermission(repositoryRecord);
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to change the permissions on the specified record
		/// </summary>
		/// <param name="currentRecord">The record to evaluate the user's permissions on.</param>
		/// <returns>True if the user is allowed to change the security permissions on the record; otherwise false.</returns>
		public bool IsAllowChangePermission(paRepositoryRecord currentRecord)
		{

			if (Instance.IsEvaluateDisable || Instance.IsViewDisabled) return false;

			if (IsOwner) return true;

			// A null record is passed on to the evaluator as null, and how it is handled is left
			// to the evaluator.
			return Instance.EvaluateRightOrCustomPermission(currentRecord?.SecurableRecord, "C2FC90C1-5422-4326-80B0-1F9EAC620FC3");
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to change the settings
		/// </summary>
		/// <returns>True if the user is allowed to change the settings; otherwise false.</returns>
		public bool IsAllowChangeSettings()
		{
			if (IsEvaluateDisable || IsViewDisabled) return false;

			if (IsOwner) return true;

			return IsAllowPermission("029D0FDC-903C-4F99-9ED6-DAB3F66C8DA6");
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to create autoactions the specified record.
		/// </summary>
		/// <param name="currentRecord">Folder where user want add autoaction</param>
		/// <returns>True if the user is allowed to create autoactions; otherwise false.</returns>
		public bool IsAllowCreateAutoActions(paRepositoryRecord currentRecord)
		{
			if (Instance.IsEvaluateDisable || Instance.IsViewDisabled) return false;

			if (IsOwner) return true;

			return IsAllowPermission("0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8");
		}

		public bool IsAllowManageDataUploadSettingsSettings()
		{
			if (Instance.IsEvaluateDisable || Instance.IsViewDisabled) return false;

			if (IsOwner) return true;

			return IsAllowPermission("C200FBC9-35C0-4060-9EA9-2E19C3F190E8");
		}

		public bool IsAllowManageBranchNameSettings()
		{
			if (Instance.IsEvaluateDisable || Instance.IsViewDisabled) return false;

			if (IsOwner) return true;

			return IsAllowPermission("88CB6785-CC53-42E6-855B-874989C07507");
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to create autoactions into the Rrot folder.
		/// Root folder is constant
		/// </summary>
		/// <returns>True if the user is allowed to create autoactions; otherwise false.</returns>
		public bool IsAllowCreateAutoAction()
		{
			try
			{
				// The root folder is checked, and a failed evaluation counts as "not allowed".
				return IsAllowCreateAutoActions(consoleEngine.FolderTree.RootFolder);
			}
			catch (EvaluationFailedException)
			{
				return false;
			}
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to change permissions on the repository root.
		/// </summary>
		/// <returns>True if the user is allowed to change permissions on the root; otherwise false.</returns>
		public bool IsAllowedChangeRootPermissions()
		{
			try
			{
				return IsAllowChangePermission(consoleEngine.FolderTree.RootFolder as paRepositoryRecord);
			}
			catch (EvaluationFailedException)
			{
				return false;
			}
		}

		/// <summary>
		/// Determines whether or not the current user is allowed to change the stress settings for the specified record.
		/// </summary>
		/// <param name="currentRecord">The record currently selected in the repository.</param>
		/// <returns>True if the user is allowed to change the stress settings on the record; otherwise false.</returns>
		public bool IsAllowChangeStressSettings(paTreeContainerEntityRecord currentRecord)
		{
			if (currentRecord == null)
			{
				return IsAllowPermission("75A91034-0AEC-4EBC-A2BC-BE687F6BF212");
			}
			if (IsOwner) return true;

			return Instance.EvaluateRightOrCustomPermission(currentRecord?.SecurableRecord, "75A91034-0AEC-4EBC-A2BC-BE687F6BF212");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to launch controllers.
		/// </summary>
		/// <returns>Whether or not the user has permission to execute the operation</returns>
		public bool IsAllowLaunchControllers()
		{
			return IsAllowPermission("73D7F1DD-CD9E-4A10-BC19-9C29FAC635BF");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to view incidents.
		/// </summary>
		/// <returns>Whether or not the user has permission to view incidents.</returns>
		public bool IsAllowViewIncidents()
		{
			return IsAllowPermission("A91D1348-2A84-4284-8485-C33EDD89A06C");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to view events.
		/// </summary>
		/// <returns>Whether or not the user has permission to view events.</returns>
		public bool IsAllowViewEvents()
		{
			return IsAllowPermission("12D79DAF-73C7-4FE5-A5E3-674CB5E24C46");
		}


		/// <summary>
		/// Determines whether or not the current user has permission to view hypervisors.
		/// </summary>
		/// <returns>Whether or not the user has permission to view hypervisors.</returns>
		public bool IsAllowViewHypervisors(PrincipleContext user = null)
		{
			// A monitor asking with no user identity, meaning no UPN and no email, sees
			// hypervisors without any check. A null user counts as having no identity.
			if (consoleEngine.IsMonitor && string.IsNullOrEmpty(user?.GetUPN()) && string.IsNullOrEmpty(user?.GetEmail()))
			{
				return true;
			}
			return IsAllowPermission("634A17B6-28DF-440E-95B4-576D20EFE03F", user);
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage hypervisors.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage hypervisors.</returns>
		public bool IsAllowManageHypervisors()
		{
			return IsAllowPermission("21D4604B-C040-4866-BAB2-744F42CF9ACA");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage linux data collectors.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage linux data collectors.</returns>
		public bool IsAllowManageLinuxDataCollectors()
		{
			return IsAllowPermission("E72469C3-3FAA-46CB-9825-C19D5819F1B0");
		}


		/// <summary>
		/// Determines whether or not the current user has permission to manage Xendesktop Sites.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage Xendesktop Sites.</returns>
		public bool IsAllowManageXenDesktopSites()
		{
			return IsAllowPermission("2546CFB5-EA8B-40C8-A3BF-BA186D83FFD1");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage Shared Credentials.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage shared credentials</returns>
		public bool IsAllowManageSharedCredentials()
		{
			return IsAllowPermission("4BBEB9EE-CDBD-407A-AB04-57F9BF49C7A3");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage cloud connections.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage cloud connections.</returns>
		public bool IsAllowManageCloudConnections()
		{
			return IsAllowPermission("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage monitors.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage monitors.</returns>
		public bool IsAllowManageMonitor()
		{
			return IsAllowPermission("a20ab551-2386-4299-9a8e-c50454c3100f");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage NetScaler connections.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage NetScaler connections.</returns>
		public bool IsAllowManageNetScalerConnections()
		{
			return IsAllowPermission("0A416642-629F-46AC-BC34-AD99BB00974E");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage AppLoadTime tags.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage AppLoadTime tags.</returns>
		public bool AllowManagingAppLoadTimeSettings()
		{
			return IsAllowPermission("242a3feb-0028-44c8-824a-96b5b190982f");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage BrowserLoadTime tags.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage BrowserLoadTime tags.</returns>
		public bool AllowManagingBrowserURLSettings()
		{
			return IsAllowPermission("F104CDBF-5628-4870-8176-99F7525EAC78");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage Window tags.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage Window tags.</returns>
		public bool AllowManagingWindowTitleSettings()
		{
			return IsAllowPermission("0447E1E1-C6F0-44A2-BC47-C3B27EEEAFE7");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to manage script based actions.
		/// </summary>
		/// <returns>Whether or not the user has permission to manage script based actions.</returns>
		public bool IsAllowManageScriptbasedActons()
		{
			return IsAllowPermission("7FB93EF0-81AE-4FDE-BAD3-54CF16863DCE");
		}


		/// <summary>
		/// Determines whether or not the current user has permission to solve incidents.
		/// </summary>
		/// <returns>Whether or not the user has permission to solve incidents.</returns>
		public bool IsAllowUseSolve()
		{
			// The owner is allowed without evaluating the entry.
			if (!IsOwner) return IsAllowPermission("1B5974A1-3487-4054-8DF9-941318F7E2B6");

			return true;
		}
		
        public bool IsAllowUseManageSolve()
		{
            if (!IsOwner) return IsAllowPermission("5AD549BF-A0AA-4241-A5F6-B11FFBD21F3A");

            return true;
        }
		
		/// <summary>
		/// Determines whether or not the current user has permission to enable published application, 
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnablePublishedApplication()
		{
			return IsAllowPermission("1DE149CE-441D-42B7-AEA2-77EB49AACBE0");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable published application, 
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisablePublishedApplication()
		{
			return IsAllowPermission("2E1E5423-72AF-48F4-9A6D-0E11C287C5CE");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable application pool, 
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableHorizonApplicationPool()
		{
			return IsAllowPermission("0471D0CA-E4FF-46CE-B1FE-32585E6E6250");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable application pool, 
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableHorizonApplicationPool()
		{
			return IsAllowPermission("BC6BF2F4-6353-4FFE-9D24-DD6DF07A3539");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableHorizonMaintenanceMode()
		{
			return IsAllowPermission("4F603E67-3CA9-4C23-A8CA-AA3BFE5C8605");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableHorizonMaintenanceMode()
		{
			return IsAllowPermission("D10C65AC-921D-46DE-B9AF-D44D4BB52117");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable connection server
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableConnectionServer()
		{
			return IsAllowPermission("296CAF24-999C-4E83-ACA0-26420B5CEC28");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable connection server
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableConnectionServer()
		{
			return IsAllowPermission("81F28A6D-8155-4F39-9117-676B3F1F1F60");
		}


		/// <summary>
		/// Determines whether or not the current user has permission to enable rds server
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableRdsServer()
		{
			return IsAllowPermission("2A66FD7E-9212-4E43-A72D-51973D5D1D01");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable rds server
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableRdsServer()
		{
			return IsAllowPermission("07CE6952-0892-46E6-AA4E-3139F9473426");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to restart machine
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowRestartMachine()
		{
			return IsAllowPermission("0DB2859D-BB63-4D2B-A595-6D80F74BCE5A");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to recover machine
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowRecoverMachine()
		{
			return IsAllowPermission("BEA03878-76CC-4A0C-BEE2-139BCFEA1144");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable Xen Desktop maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableXenDesktopMaintenanceMode()
		{
			return IsAllowPermission("820433EC-F6FC-44D5-8DFA-1569988321B6");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable Xen Desktop maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableXenDesktopMaintenanceMode()
		{
			return IsAllowPermission("2CD6A7E4-C9AB-4331-B54F-32BE6F183E34");
		}

		/// <summary>
		/// A null list falls back to the root-folder permission. Every machine in a non-null list
		/// must pass, and the first denial stops the loop. An empty list therefore returns true. A
		/// failed evaluation denies the whole selection.
		/// </summary>
		private bool IsAllowPermissionForAllMachines(List<paAzureMachineRecord> azureMachines, string securityEntry)
		{
			try
			{
				if (azureMachines == null)
				{
					return IsAllowPermission(securityEntry);
				}

				foreach (var r in azureMachines)
				{
					// A null entry in the list is evaluated with a null securable record.
					if (!Instance.EvaluateRightOrCustomPermission(r?.SecurableRecord, securityEntry))
					{
						return false;
					}
				}
			}
			catch (EvaluationFailedException)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determines whether or not the current user has permission to start one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowStartAzureMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "6081EC33-BB05-4F96-BD1B-9FE21AFBF216");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to stop one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowStopAzureMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "39108271-1DE9-456D-937E-2043B1E7B177");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to deallocate one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowDeallocateAzureMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "f8859e86-90ee-41ea-bd4a-c53b09ad2c1d");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to reboot one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowRebootAzureMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "8A66D3D9-AD6C-49EE-8D99-6C75D2489211");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to reapply one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowReapplyAzureMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "A9B1CF56-A7CE-4872-A21F-B50BF7AFF6C5");
		}

		/// <summary>
		/// Determines whether or not the current user has enabled drain mode for one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowEnableDrainModeAvdMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "f31d37cb-d88c-4f91-86f0-f493d1881477");
		}

		/// <summary>
		/// Determines whether or not the current user has disabled drain mode for one or more Azure machines
		/// </summary>
		/// <param name="azureMachines">List of selected machines</param>
		/// <returns>Whether or not the user has permission executing operation.</returns>
		public bool IsAllowDisableDrainModeAvdMachine(List<paAzureMachineRecord> azureMachines)
		{
			return IsAllowPermissionForAllMachines(azureMachines, "92fe40e8-0c42-45e6-b604-c9d14c6fde2b");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable delivery group maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableDeliveryGroupMaintenanceMode()
		{
			return IsAllowPermission("49EEEADA-EAE3-4847-8EF5-91BD7AA82C46");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable delivery group maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableDeliveryGroupMaintenanceMode()
		{
			return IsAllowPermission("E6358A79-70DD-4DEF-B57F-4C36A485B088");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable delivery group
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableDeliveryGroup()
		{
			return IsAllowPermission("845C9DE5-9F1D-4BC7-A20E-DE65F11FC801");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable delivery group
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableDeliveryGroup()
		{
			return IsAllowPermission("7B15C1C5-6646-48D2-86F2-F6CB935C8B7A");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disconnect horizon session
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowHorizonDisconnectSession()
		{
			return IsAllowPermission("F894A087-2330-4E9C-9391-84BCEE79B759");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to logoff horizon session
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowHorizonLogOffSession()
		{
			return IsAllowPermission("B7D66777-2801-4D02-A356-FE6F0F4FA0F1");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to logoff forcibly horizon session
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowHorizonLogOffSessionForcibly()
		{
			return IsAllowPermission("6CF522FE-CDFC-491D-9908-01949EAB7C92");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable pool
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableHorizonPool()
		{
			return IsAllowPermission("8741CA8A-135B-45A9-8030-A504805B308F");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable pool
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableHorizonPool()
		{
			return IsAllowPermission("6DB3A97A-18BA-4999-A5B7-3FEC46CD1A83");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable pool provisioning
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnablePoolProvisioning()
		{
			return IsAllowPermission("E24E3A61-ABFD-4B6C-9D6E-817B0A75787D");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable pool provisioning
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisablePoolProvisioning()
		{
			return IsAllowPermission("5A5B7F62-7990-4F7A-8620-0919E2E23043");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to enable host maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowEnableHostMaintenanceMode()
		{
			return IsAllowPermission("96CBF150-B8A6-4628-B431-F2756906C318");
		}

		/// <summary>
		/// Determines whether or not the current user has permission to disable host maintenance mode
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowDisableHostMaintenanceMode()
		{
			return IsAllowPermission("121B55E3-C883-4B8B-B097-CE8B0C77BBBA");
		}


		/// <summary>
		/// Determines whether or not the current user has permission to use shared credentials
		/// </summary>
		/// <returns>Whether or not the user has permission executing operaion.</returns>
		public bool IsAllowUseSharedCred()
		{
			return IsAllowPermission("2EF8313E-960E-4233-B67F-0FED736D029B");
		}

		/// <summary>
		/// Gets whether or not the current user has the specified security entry ID
		/// </summary>
		/// <param name="entryId">The security entry ID to test against</param>
		/// <returns></returns>
		public bool IsAllowPermission(string entryId, PrincipleContext user = null)
		{
			try
			{
				return Instance.EvaluateRightOrCustomPermission(consoleEngine.FolderTree.RootFolder?.SecurableRecord, entryId, user);
			}
			catch (EvaluationFailedException ex)
			{
				log.Error($"Error in IsAllowPermission, entry id = {entryId}, " +
							 $"upn = {user?.GetUPN()}, email={user?.GetEmail()}, roles={user?.GetUserRolesString()} - exception={ex}");
				return false;
			}
		}

		/// <summary>
		/// Gets whether or not the current user has the specified security entry ID on root element
		/// </summary>
		/// <param name="entryId">The string ID for the security entry we want to check</param>
		/// <returns>true, if user has entryId access for root element</returns>
		public bool EvaluateOnRoot(string entryId)
		{
			return Instance.EvaluateRightOrCustomPermission(consoleEngine.FolderTree.RootFolder?.SecurableRecord, entryId);
		}


		/// <summary>
		/// Calculates whether or not the user has permissions to take a snapshot
		/// depends on permissions "Take Snapshot", "Cluster: Take snapshot", "Local: Take snapshot"
		/// </summary>
		/// <param name="currentRecord">Saved record</param>
		/// <returns>True, if three permissions are false.</returns>
		public bool IsAllSnapahotDisable(ISecurableRecord currentRecord)
		{
			var result = true;
			try
			{
				result &= !Instance.EvaluateRightOrCustomPermission(currentRecord, "acc3e95f-cf34-4f75-a919-075b5a7e2f43");
			}
			catch (EvaluationFailedException ex)
			{
				// And-ing with true leaves the result unchanged, so a failed check does not count
				// as granting.
				result &= true;
			}
			try
			{
				result &= !Instance.EvaluateRightOrCustomPermission(currentRecord, "3960FD95-6436-49DA-BAE4-79BC98F16613");
			}
			catch (EvaluationFailedException ex)
			{
				result &= true;
			}
			try
			{
				result &= !Instance.EvaluateRightOrCustomPermission(currentRecord, "21851A02-5E4D-4BC6-94CA-BB741F279E5B");
			}
			catch (EvaluationFailedException ex)
			{
				result &= true;
			}

			return result;
		}

		/// <summary>
		/// Returns whether monitor-side evaluation passes. Any EvaluationFailedException is read as
		/// "cannot execute", and other exceptions pass through.
		/// </summary>
		public bool CanBeExecutedByMonitor(ISecurableRecord record, string entryId, bool includeSubFolders)
		{
			try
			{
				EvaluateFromMonitor(record, entryId, includeSubFolders);
			}
			catch (EvaluationFailedException ex)
			{
				return false;
			}
			return true;
		}
	}
}
