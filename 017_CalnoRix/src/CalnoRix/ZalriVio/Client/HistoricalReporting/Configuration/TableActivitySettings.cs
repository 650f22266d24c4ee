using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;

/// <summary>
/// Holds settings for tracking table and each of its fields activity to be possibly disabled
/// </summary>
public class TableActivitySettings
{
	private string _tableName;
	/// <summary>
	/// Flag indicating if Table/fields should be disabled from tracking.
	/// </summary>
	public bool Enabled;
	/// <summary>
	/// Flag indicating if Table should be logged in Catalog table
	/// </summary>
	public bool IsCatalog;
	/// <summary>
	/// List of table fields with their Disabled/Enabled settings
	/// </summary>
	public Dictionary<string, FieldActivitySettings> Fields;
	public Dictionary<string,VirtualField> VirtualFields;

	public TableActivitySettings(string name) : this(name, true)
	{
	}

	public TableActivitySettings(string name, bool enabled)
	{
		TableName = name;
		Enabled = enabled;
		Fields = new Dictionary<string, FieldActivitySettings>();
		VirtualFields = new Dictionary<string, VirtualField>();
	}

	public string TableName { get => _tableName; set => _tableName = value; }

	public void Add(FieldActivitySettings field)
	{
		// A later field with the same name replaces the earlier one, so the last settings added
		// win.
		Fields[field.FieldName] = field;
	}

	public void AddVirtualField(VirtualField vField)
	{
		// A virtual field is also put in Fields, so lookups and IsFieldEnabled treat it like a
		// real field.
		Add(vField);
		VirtualFields[vField.FieldName] = vField;
	}

	/// <summary>
	/// Returns null when the field has no settings.
	/// </summary>
	public FieldActivitySettings GetFieldSettings(string fieldName)
	{
		var ret = Fields.TryGetValue(fieldName, out FieldActivitySettings ret1);
		return ret1;
	}

	/// <summary>
	/// A field with no settings counts as not tracked. The table's own Enabled flag is not
	/// consulted here.
	/// </summary>
	internal bool IsFieldEnabled(string fieldName)
	{
		if (Fields.TryGetValue(fieldName, out FieldActivitySettings fieldSettings))
		{
			if (fieldSettings.Enabled)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The order follows the dictionary's enumeration, not any declared field order.
	/// </summary>
	public List<ZalriVioFieldDescriptor> GetVirtualFields()
	{
		var retList = new List<ZalriVioFieldDescriptor>();
		foreach (var vField in VirtualFields)
		{
			retList.Add(vField.Value.FieldDescriptor);
		}
		return retList;
	}
}
