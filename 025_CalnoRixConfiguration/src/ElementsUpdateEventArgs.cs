using System;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Raised when the update status of configuration elements changes; carries those updates.
	/// </summary>
	public class ElementsUpdateEventArgs : EventArgs
	{
		public ElementsUpdateEventArgs(ElementsUpdateCollection updates)
		{
			Updates = updates;
		}

		public ElementsUpdateCollection Updates { get; private set; }
	}
}
