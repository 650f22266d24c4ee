/*
 * Decides whether a permission entry lets a user act on a securable record, returning true when
 * allowed and throwing EvaluationFailedException when denied. Action-based calls resolve the
 * record and the instruction, then pass through the virtual Evaluate overload to InternalEvaluate.
 * InternalEvaluate reads the record's permission entry, gathers the user's role ids and folds
 * their states into one decision. Decisions for callers with neither UPN nor email are cached in
 * SecurityPolicyFactory by entry id and record guid and reused later. EvaluateForTheRole checks a
 * single role under a per-instance lock.
 */
using log4net;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Repositories;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators
{
	public class SecurityPolicyDefaultEvaluator : ISecurityPolicyEvaluate
	{

		private static readonly ILog s_log = LogManager.GetLogger(typeof(SecurityPolicyDefaultEvaluator));

		/// <summary>
		/// Serializes EvaluateForTheRole calls on this instance only; the user-based Evaluate path
		/// takes no lock.
		/// </summary>
		private readonly object _lockObj;

		public SecurityPolicyDefaultEvaluator()
		{
			this._lockObj = new object();
		}

		/// <summary>
		/// The record is resolved before the instruction is checked, so a missing record throws
		/// even for an instruction that is not evaluatable. A null instruction still gets full
		/// evaluation. The final call goes through the virtual overload, so subclasses that
		/// override it also change action-based checks.
		/// </summary>
		public virtual bool Evaluate(CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, paAction action)
		{
			string instructionId = action.InstructionId;
			int recordId = action.RecordId;

			ISecurableRecord securableRecord = GetSecurableRecord(recordId);
			var instruction = InstructionFactory.GetInstructionByID(instructionId);
			if (instruction != null)
			{
				if (!instruction.InstructionInfo.IsEvaluatable)
				{
					return true;
				}
			}

			return this.Evaluate(securityPoliciesComponent, securableRecord, instructionId);
		}

		public ISecurableRecord GetSecurableRecord(int iRecordId)
		{
			try
			{
				paRecord record = SecurityPolicyFactory.Instance.GetRecord(iRecordId);
				if (record == null)
				{
					throw new EvaluationFailedException("Securable record was not found.")
					{
						ErrorCode = 1
					};
				}
				return record.SecurableRecord;
			}
			catch
			{
				// This catch-all also catches the not-found exception thrown above, so every
				// failure, a null record included, reaches callers as this exception with
				// ErrorCode 1.
				throw new EvaluationFailedException("Failed retrieve securable record.")
				{
					ErrorCode = 1
				};
			}
		}

		public virtual bool Evaluate(CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PrincipleContext user = null)
		{
			return InternalEvaluate(securityPoliciesComponent, oSecurableRecord, entryId, user);
		}

		/// <summary>
		/// Falls back to the default roleID when no role is given. The call returns true or throws,
		/// and returns false only when the record has no permission entry for entryId.
		/// </summary>
		public virtual bool EvaluateForTheRole(CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, string roleID = "044AD123-5256-4316-9FC8-A231C0734639")
		{
			lock (_lockObj)
			{
				return this.InternalEvaluateForTheRole(securityPoliciesComponent, oSecurableRecord, entryId, roleID);
			}
		}

		private bool InternalEvaluate(CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PrincipleContext user = null)
		{
			// A missing record, disabled evaluation or a missing permission entry all mean allow.
			// Past those checks the method either returns true or throws, and never returns false.
			if (oSecurableRecord == null)
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} message=oSecurableRecord is null");
				return true;
			}

			LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} oSecurableRecord.Guid:{oSecurableRecord?.oGuid} oSecurableRecord.Type:{oSecurableRecord?.GetType()} message=InternalEvaluate");

			if (SecurityPolicyFactory.Instance.IsEvaluateDisable)
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId: {entryId} upn: {user?.GetUPN()}");
				return true;
			}

			global::ZalriVio.ConfigurationModels.Models.SecurityPolicies.PermissionEntryModel permissionEntry = oSecurableRecord.GetPermissionEntry(entryId, securityPoliciesComponent);
			if (permissionEntry == null)
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId: {entryId} upn: {user?.GetUPN()}");
				return true;
			}


			var securityPolicyFactory = SecurityPolicyFactory.Instance;
			// A cached decision is reused only when the caller has neither UPN nor email, which
			// includes a null user. A cached null means allow, and a cached exception is rethrown.
			// For any other user the cached value is ignored and replaced below.
			if (securityPolicyFactory.TryGetDecision(entryId, oSecurableRecord.oGuid, out var decision))
			{
				if (string.IsNullOrEmpty(user?.GetUPN()))
				{
					if (string.IsNullOrEmpty(user?.GetEmail()))
					{
						if (decision == null)
						{
							LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} message=decision is null");
							return true;
						}

						LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} message=decision is {decision.Message}");
						throw decision;
					}
				}
			}

			// The starting decision is a failure in the None state with an empty role name, so a
			// user with no roles, or with no role marked Allow, is denied. For example, role
			// states [none, Allow] end at null and return true, while [Allow, Deny] end with the
			// Deny failure naming that role.
			decision = EvaluationFailedException.CreateInstance(string.Empty, permissionEntry.Name, global::ZalriVio.Common.Enums.PermissionRoleState.None);
			IReadOnlyCollection<string> roleIds;
			// Roles already attached to the user are used as given; otherwise
			// SecurityPolicyFactory looks them up for this record and user.
			if (user?.UserRoles != null)
			{
				roleIds = user.UserRoles.Select(x => x.RoleId).ToList();
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} permissionEntry:{permissionEntry.Name} message=received {roleIds.Count} roles for this user");
			}
			else
			{
				roleIds = SecurityPolicyFactory.Instance.GetUserRolesIds(oSecurableRecord, user);
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} permissionEntry:{permissionEntry.Name} message=found {roleIds.Count} roles for this user");
			}

			// Deny wins over Allow: the first Deny stops the loop, while Allow only clears
			// the denial and later roles can still disable. Roles with no state leave the decision
			// unchanged.
			foreach (string roleId in roleIds)
			{
				bool foundRoleId = permissionEntry.TryGetStateForRole(roleId, out var roleState);
				s_log.VerboseFormat($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} upn:{user?.GetUPN()} roleId:{roleId} state:{roleState}");
				if (roleState == global::ZalriVio.Common.Enums.PermissionRoleState.Deny)
				{
					SecurityPolicyFactory.Instance.SecurityRolesState.TryGetCustomOrBuiltInRole(roleId, out var role);
					decision = EvaluationFailedException.CreateInstance(role?.Name ?? string.Empty, permissionEntry.Name, global::ZalriVio.Common.Enums.PermissionRoleState.Deny);
					break;
				}

				if (roleState == global::ZalriVio.Common.Enums.PermissionRoleState.Allow)
				{
					decision = null;
				}
			}
			// Only decisions for callers with neither UPN nor email are stored, keyed like the
			// lookup above, and a null (allow) decision is stored too.
			if (string.IsNullOrEmpty(user?.GetUPN()))
			{
				if (string.IsNullOrEmpty(user?.GetEmail()))
				{
					securityPolicyFactory.SetRecordEntryDecision(entryId, permissionEntry.Name, oSecurableRecord.oGuid, decision);
				}
			}
			if (decision == null)
			{
				return true;
			}

			throw decision;
		}

		/// <summary>
		/// Anything other than an explicit Allow for this role throws; an unknown role id also
		/// throws, using the entry name in place of the role name.
		/// </summary>
		private bool InternalEvaluateForTheRole(CalnoRix.ZalriVio.CoreComponents.ISecurityPoliciesComponent securityPoliciesComponent, ISecurableRecord oSecurableRecord, string entryId, string roleId)
		{
			LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} message=InternalEvaluateForTheRole");

			if (oSecurableRecord == null)
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} message=oSecurableRecord is null");
				return true;
			}

			if (SecurityPolicyFactory.Instance.IsEvaluateDisable)
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} message=IsEvaluateDisable is true");
				return true;
			}

			// Unlike InternalEvaluate, a missing permission entry here yields false rather than
			// allow.
			global::ZalriVio.ConfigurationModels.Models.SecurityPolicies.PermissionEntryModel permissionEntry = oSecurableRecord.GetPermissionEntry(entryId, securityPoliciesComponent);
			if (permissionEntry == null)
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} message=permissionEntry is null");
				return false;
			}

			if (!SecurityPolicyFactory.Instance.SecurityRolesState.TryGetCustomOrBuiltInRole(roleId, out var role))
			{
				LogInTrace($"threadId: {Environment.CurrentManagedThreadId} entryId:{entryId} permissionEntry:{permissionEntry.Name} message=state is null");
				throw EvaluationFailedException.CreateInstance(permissionEntry.Name, permissionEntry.Name, global::ZalriVio.Common.Enums.PermissionRoleState.None);
			}

			var foundRoleId = permissionEntry.TryGetStateForRole(roleId, out var roleState);
			if (roleState != global::ZalriVio.Common.Enums.PermissionRoleState.Allow)
			{
				LogInTrace($"threadId:  {Environment.CurrentManagedThreadId} entryId: {entryId}  roleState:");
				throw EvaluationFailedException.CreateInstance(role.Name, permissionEntry.Name, global::ZalriVio.Common.Enums.PermissionRoleState.None);
			}

			return true;
		}
		/// <summary>
		/// Any exception raised while logging is caught and dropped, so trace output cannot change
		/// the outcome of an evaluation.
		/// </summary>
		private static void LogInTrace(string message)
		{
			try
			{
				SecurityPolicyDefaultEvaluator.s_log.Logger.Log(null, log4net.Core.Level.Verbose, message, null);
			}
			catch (Exception ex)
			{
			}
		}
	}
}
