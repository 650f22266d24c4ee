/*
 * Plain string holders for rules read from a file. The base rule names a table and a column, each
 * by display and internal name, plus a condition. One subclass adds a target view, a preset and
 * sort settings; the other adds an action name and an id. Properties only pass values to their
 * backing fields, so nothing is checked and every field starts as null.
 */
namespace paConsole.UI.Dialogs.Drilldowns;

public class RuleFromFile
{
	private string tableDisplayName;

	private string tableName;

	private string columnDisplayName;

	private string columnName;

	private string condition;

	public string TableDisplayName
	{
		get
		{
			return tableDisplayName;
		}
		set
		{
			tableDisplayName = value;
		}
	}

	public string TableName
	{
		get
		{
			return tableName;
		}
		set
		{
			tableName = value;
		}
	}

	public string ColumnDisplayName
	{
		get
		{
			return columnDisplayName;
		}
		set
		{
			columnDisplayName = value;
		}
	}

	public string ColumnName
	{
		get
		{
			return columnName;
		}
		set
		{
			columnName = value;
		}
	}

	public string Condition
	{
		get
		{
			return condition;
		}
		set
		{
			condition = value;
		}
	}

	/// <summary>
	/// Formats all five base values inside single quotes; a null value shows as empty quotes,
	/// because string.Format writes null arguments as empty text.
	/// </summary>
	public override string ToString()
	{
		return string.Format("TableDisplayName= '{0}' TableName= '{1}' ColumnDisplayName= '{2}' ColumnName= '{3}' Condition= '{4}'", TableDisplayName, TableName, ColumnDisplayName, ColumnName, Condition);
	}
}
/// <summary>
/// Has no ToString override, so its text shows only the five base values and none of the view or
/// sort fields.
/// </summary>
public class DrillDownFromFile : RuleFromFile
{
	private string toViewDisplay;

	private string toViewName;

	private string toPreset;

	private string sortByDisplay;

	private string sortByName;

	private string direction;

	public string ToViewDisplay
	{
		get
		{
			return toViewDisplay;
		}
		set
		{
			toViewDisplay = value;
		}
	}

	public string ToViewName
	{
		get
		{
			return toViewName;
		}
		set
		{
			toViewName = value;
		}
	}

	public string ToPreset
	{
		get
		{
			return toPreset;
		}
		set
		{
			toPreset = value;
		}
	}

	public string SortByDisplay
	{
		get
		{
			return sortByDisplay;
		}
		set
		{
			sortByDisplay = value;
		}
	}

	public string SortByName
	{
		get
		{
			return sortByName;
		}
		set
		{
			sortByName = value;
		}
	}

	public string Direction
	{
		get
		{
			return direction;
		}
		set
		{
			direction = value;
		}
	}
}
public class ActionFromFile : RuleFromFile
{
	private string actionName;

	private string sbaId;

	public string ActionName
	{
		get
		{
			return actionName;
		}
		set
		{
			actionName = value;
		}
	}

	public string SBAId
	{
		get
		{
			return sbaId;
		}
		set
		{
			sbaId = value;
		}
	}

	/// <summary>
	/// Puts the action fields first and then appends the base text, for example "ActionName= 'x'
	/// SBAId= '7' TableDisplayName= ...".
	/// </summary>
	public override string ToString()
	{
		return $"ActionName= '{ActionName}' SBAId= '{SBAId}' {base.ToString()}";
	}
}
