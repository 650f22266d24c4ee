using System.Collections.Generic;
using System.Drawing;

namespace paConsole.UI.Incidents {
	partial class ucIncidentsGrid {
		/// <summary>
		/// The underlined font of the trigger cells, made from the first cell style that needs it
		/// (GetTriggerFont) and disposed with the other painting resources.
		/// </summary>
		private Font S;

		/// <summary>
		/// One brush per ARGB value (GetBrush), disposed and cleared in DisposePaintingResources.
		/// </summary>
		private readonly Dictionary<long, Brush> R = new Dictionary<long, Brush>();
	}
}
