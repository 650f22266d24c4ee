/*
 * Holds an action with an optional cancellation token and queue controller, which the
 * parameterless constructor leaves unset.
 */
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Throttling
{
	public class UserAction
	{
		public CancellationToken cancel;
		public IPartitionQueue Controller;


		public UserAction() { }

		public UserAction(Action action)
		{
			this.action = action;
		}

		public UserAction(Action action, CancellationToken cancel) : this(action)
		{
			this.cancel = cancel;
		}

		public Action action;
	}
}
