/*
 * Defines the cancellable event data for a forced logoff, which carries a reason, a renew flag, an
 * until-time and a free tag. Also defines how the session provider handles a login-mode change: it
 * stores the new mode, awaits its own status-change handling, then raises SessionModeChanged with
 * the same arguments.
 */
using ZalriVio.ADConnector;
using CalnoRix.ZalriVio.SessionForceLogOff;
using System;
using System.Data.SqlTypes;
using System.Runtime.Caching;
using System.Security.Principal;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Configuration;
using UserManagement.Client;
using UserManagement.DataContracts;
using System.ServiceModel.Channels;
using System.ServiceModel;
using ZalriVio.Desktop.Messaging;
using ZalriVio.Desktop.Messaging.Proto.messages;

namespace CalnoRix.ZalriVio.SessionProviders
{
	public partial class SessionForceLogoffEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region Constructors

		/// <summary>
		/// Chains to the single-argument constructor before setting RenewSession.
		/// </summary>
		public SessionForceLogoffEventArgs(UserManagement.DataContracts.LogOffReason reason, bool renewSession)
			: this(reason)
		{
			RenewSession = renewSession;
		}

		#endregion

		#region Properties

		public System.DateTime UntilTimeUtc
		{
			get { return mUntilTimeUtc; }
			set { mUntilTimeUtc = value; }
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		public bool RenewSession
		{
			get { return renewSession; }
			set { renewSession = value; }
		}

		#endregion
	}

	public abstract partial class ZalriVioSessionProvider : IZalriVioSessionProvider, IDisposable
	{
		private async Task OnLoginModeUpdated(OnlineStatus newStatus)
		{
			// The old mode is captured before it is overwritten, so the event arguments carry both
			// the previous and the new mode.
			var oldStatus = LoginMode;
			LoginMode = newStatus;
			var args = new SessionModeChangedEventArgs(this, oldStatus, newStatus);

			// The internal handling is awaited first, so SessionModeChanged subscribers run only
			// after it completes.
			await OnSessionStatusChanged(args);

			if (SessionModeChanged != null)
			{
				SessionModeChanged(this, args);
			}
		}
	} // of ZalriVioSessionProvider
}
