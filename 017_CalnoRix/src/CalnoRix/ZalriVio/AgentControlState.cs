/*
 * Tracks one agent control operation on a machine as a setup item. It holds the connection Guid
 * and operation type, the client state the operation started from, an optional restore state, and
 * restart and reconnect details. The operation type drives three lookups: an action key for the
 * security policy, the header text shown to the user, and the operation image, which is fetched
 * with that same action key.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;

using System;

namespace CalnoRix.ZalriVio
{
	public class AgentControlState : paMachineSetupItem
	{
		public AgentControlState(Guid connectionId, AgentOperations op)
		{
			this.Guid = connectionId;
			this.OperationType = op;
		}

		private eClientState _startingState;
		public eClientState StartingState
		{
			get => _startingState;
			private set => _startingState = value;
		}

		private eClientState _restoreState;
		private bool _isRestoreState;
		/// <summary>
		/// Raising the flag alongside the value lets GetRestoreState return the chosen state even
		/// when it equals the enum's default value.
		/// </summary>
		public void SetRestoreState(eClientState state)
		{
			_restoreState = state;
			_isRestoreState = true;
		}

		/// <summary>
		/// Falls back to StartingState until SetRestoreState has been called; nothing in this class
		/// clears the flag again.
		/// </summary>
		public eClientState GetRestoreState()
		{
			return _isRestoreState ? _restoreState : StartingState;
		}

		private bool _needRestart;
		public bool NeedRestart
		{
			get => _needRestart;
			set => _needRestart = value;
		}

		private DateTime _reconnectingFrom;
		public DateTime ReconnectingFrom
		{
			get => _reconnectingFrom;
			set => _reconnectingFrom = value;
		}

		/// <summary>
		/// Operations with no mapped action key, such as Deployment, return before any evaluation.
		/// Otherwise the right is evaluated against the securable record of the current security
		/// policy context.
		/// </summary>
		public void EvaluatePermissions()
		{
			string action = GetActionParameterForSecurityPolicy();
			if (string.IsNullOrEmpty(action))
			{
				return;
			}

			var securableRecord = SecurityPolicyContext.SecurableRecord;
			var permissionResult = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(securableRecord, action, null, null);

		}

		/// <summary>
		/// Maps the operation type to a fixed action key string. Deployment and any other unlisted
		/// operation yield an empty string, which EvaluatePermissions treats as nothing to check.
		/// </summary>
		private string GetActionParameterForSecurityPolicy()
		{
			var actionGuid = string.Empty;
			switch (OperationType)
			{
				case AgentOperations.Start:
					actionGuid = "7dc89daa-18f0-4bb7-a943-9fb62b22d034";
					break;
				case AgentOperations.Stop:
					actionGuid = "5406adc5-beb5-466d-8f27-5c66848be2d3";
					break;
				case AgentOperations.Restart:
					actionGuid = "5ee8a81d-a46d-4feb-b445-499215c6adff";
					break;
				case AgentOperations.Remove:
					actionGuid = "e978deb1-e425-4a1e-9efc-592a3dfa56df";
					break;
				case AgentOperations.Upgrade:
					actionGuid = "89db61ca-b533-4ffe-af41-42f79dd452fe";
					break;
				case AgentOperations.InstallAsMasterImage:
					actionGuid = "dd8a2070-9d4d-4c97-b4b1-3933c42a31ab";
					break;
				case AgentOperations.SetListeningPort:
					actionGuid = "c714624c-4511-4d28-a33f-82d3cd83abc5";
					break;
				case AgentOperations.SetOutboundCommunication:
					actionGuid = "7442072a-b354-45f2-9c08-ab8da928f0f4";
					break;
				case AgentOperations.DisableOutboundCommunication:
					actionGuid = "182c73fd-de1a-4d97-866b-8cf37a54d0ff";
					break;
			}

			return actionGuid;
		}



		/// <summary>
		/// Operations outside the switch, such as SetOutboundCommunication, return the generic text
		/// at once and never get the Failed suffix.
		/// </summary>
		public override string GetHeaderText()
		{
			string text = "";
			switch (OperationType)
			{
				case AgentOperations.Start:
					text = "Starting Agent";
					break;
				case AgentOperations.Stop:
					text = "Stopping Agent";
					break;
				case AgentOperations.Restart:
					text = "Restarting Agent";
					break;
				case AgentOperations.Remove:
					text = "Removing Agent";
					break;
				case AgentOperations.Upgrade:
					text = "Updating Agent Version";
					break;
				case AgentOperations.InstallAsMasterImage:
					text = "Installing Agent as Master Image";
					break;
				case AgentOperations.SetListeningPort:
					text = "Changing Listening Port";
					break;
				case AgentOperations.Deployment:
					text = "Deploying Agent";
					break;
				default:
					return "Performing Agent Control Operation";
			}
			// The suffix is added only when the item has stopped running and its result is Failed.
			// For example, a finished Stop that failed reads "Stopping Agent Failed", while an
			// unset result leaves the text unchanged.
			if (!IsRunning)
			{
				if (Success != default(eTestState))
				{
					if (Success == eTestState.Failed)
					{
						text += " Failed";
					}
				}
			}

			return text;
		}

		/// <summary>
		/// Reuses the security action key as the image key, so operations without a key pass an
		/// empty string to the image provider.
		/// </summary>
		public override System.Drawing.Image GetOperationImage()
		{
			return InstructionFactory.CreateFactory().ImageProvider.GetInstructionImage(GetActionParameterForSecurityPolicy());
		}
	}
}
