using System;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// The configuration moved from one revision to another.
	/// </summary>
	public class RevisionChangeEventArgs : EventArgs
	{
		public RevisionChangeEventArgs(int fromRevision, int toRevision)
		{
			FromRevision = fromRevision;
			ToRevision = toRevision;
		}

		public int FromRevision { get; private set; }

		public int ToRevision { get; private set; }
	}
}
