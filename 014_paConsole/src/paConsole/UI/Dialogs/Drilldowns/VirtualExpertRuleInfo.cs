/*
 * Two small holders for the drilldown dialog's combo boxes. Each overrides ToString, so the combo
 * shows UIDisplayName or ColumnHeader while the other properties carry the table and column names.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public class CuViews
	{
		public string TableName { get; set; }
		public string DisplayName { get; set; }
		public string UIDisplayName { get; set; }

		public override string ToString()
		{
			return UIDisplayName;
		}
	}

	public class SortByItem
	{
		public string ColumnHeader { get; set; }
		public string ColumnName { get; set; }

		public override string ToString()
		{
			return ColumnHeader;
		}
	}
}
