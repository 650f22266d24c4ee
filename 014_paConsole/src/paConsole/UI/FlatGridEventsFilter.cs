/*
 * Turns typed search text into a filter expression matched against five event columns, and sets
 * the caption and searching flags to match.
 */
using System.Windows.Forms;

namespace paConsole.UI
{
	public class FlatGridEventsFilter : FlatGridFilter
	{
		public FlatGridEventsFilter()
		{
			Watermark = "Search Events";
        }

        public override void Search(string value, bool isExpressionReady)
		{
			// Null or empty text clears the expression and leaves a caption-only header.
			if (string.IsNullOrEmpty(value))
			{
				searchTerm.Expression = string.Empty;
                Caption = null;
				IsSearching = false;
				IsCaptionOnlyHeader = true;
                return;
			}
			// For "disk" this yields [Message] match 'disk' or [Source] match 'disk', and so on
			// through MachineName.
			searchTerm.Expression = string.Format("[{1}] match '{0}' or [{2}] match '{0}' or [{3}] match '{0}' or [{4}] match '{0}' or [{5}] match '{0}'", new object[]
			{
			value,
			"Message",
			"Source",
			"EventID",
			"Log",
			"MachineName"
			});

            Caption = value;
			IsSearching = true;
			IsCaptionOnlyHeader = false;
		}
	}
}
