/*
 * Wraps a drill-down rule's stored DrilldownRuleConfig so the UI can read and edit it.
 * DrillDownCell describes the cell a jump starts from, and DrillDownToCell describes the target
 * view and preset with its sort, filter and script action. Priority, Enabled and
 * IsIgnoreVirtualExpert live in the config but are also mirrored into the To cell's Cell* fields
 * by the constructors and by each setter, so any new path that changes them must update both
 * places. The effective Enabled also depends on IgnoredForVirtualServers, a flag held only on the
 * wrapper and set by RestrictConditionsForCUD. Rules, source cells and target cells compare by
 * value through overloaded operators.
 */
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using CalnoRix;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Core.Auditing;


namespace CalnoRix.ZalriVio.Client.Config
{
	public class DrillDownRules
	{

		/// <summary>
		/// Starts from an empty config, and leaves the To cell's mirrored Cell* fields untouched.
		/// </summary>
		public DrillDownRules()
		{
			ConfigElement = new DrilldownRuleConfig();
		}

		public DrillDownRules(DrilldownRuleConfig config)
		{
			ConfigElement = config;
			// Needs config and its To cell to be non-null, because the mirrored values are pushed
			// into To straight away.
			To.CellPriority = ConfigElement.Priority;
			// Enabled is stored as a number (see ConvertToShortInt), so any nonzero value reads as
			// true.
			To.CellEnabled = Convert.ToBoolean(ConfigElement.Enabled);
			To.CellIsIgnoreVirtualExpert = ConfigElement.IsIgnoreVirtualExpert;
		}

		public DrillDownRules(DrillDownRules copyFrom)
		{
			// Copies the config through its own copy constructor, then re-mirrors into the new
			// config's To cell.
			ConfigElement = new DrilldownRuleConfig(copyFrom.ConfigElement);
			To.CellPriority = copyFrom.ConfigElement.Priority;
			To.CellEnabled = Convert.ToBoolean(copyFrom.ConfigElement.Enabled);
			To.CellIsIgnoreVirtualExpert = copyFrom.ConfigElement.IsIgnoreVirtualExpert;
			// This flag lives outside the config, so it has to be carried over separately.
			IgnoredForVirtualServers = copyFrom.IgnoredForVirtualServers;
		}

		private bool _ignoredForVirtualServers;

		private DrilldownRuleConfig _configElement;  

		[Browsable(false)]
		public  bool Enabled 
		{
			get
			{
				// A rule is effective only when the stored flag is on and it has not been excluded
				// for virtual servers. For example, Enabled=1 with IgnoredForVirtualServers true
				// gives false.
				if (Convert.ToBoolean(ConfigElement.Enabled))
				{
					return !IgnoredForVirtualServers;
				}
				else
				{
					return false;
				}
			}
			set 
			{
				// Writes 1 or 0 into the config and mirrors the raw value, not the effective one,
				// into To.CellEnabled.
				ConfigElement.Enabled = ConvertToShortInt(value);
				To.CellEnabled = value;
			}
		}

		public bool IgnoredForVirtualServers
		{
			get
			{
				return _ignoredForVirtualServers;
			}
			set
			{
				_ignoredForVirtualServers = value;
			}
		}


		[Browsable(false)]
		public bool Community
		{
			get
			{
				return ConfigElement.IsCommon;
			}
			set 
			{
				ConfigElement.IsCommon = value;
			}
		}

		[Browsable(false)]
		public DrillDownCell From
		{
			get
			{
				return ConfigElement.From;
			}
			set
			{
				ConfigElement.From = value;
			}
		}

		[Browsable(false)]
		public DrillDownToCell To 
		{
			get
			{
				return ConfigElement.To;
			}
			set
			{
				ConfigElement.To = value;
			}
		}

		[Browsable(false)]
		public DrilldownRuleConfig ConfigElement 
		{
			get
			{
				return _configElement;
			}
			set
			{
				_configElement = value;
			}
		}

		[Browsable(false)]
		public string DrillDownRuleID
		{
			get
			{
				return ConfigElement.DrillDownRuleID;
			}			
		}

		[Browsable(false)]
		public int Priority
		{
			get
			{
				return ConfigElement.Priority;
			}
			set
			{
				ConfigElement.Priority = value;
				this.To.CellPriority = value;
			}
		}

		[Browsable(false)]
		public bool IsIgnoreVirtualExpert
		{
			get
			{
				return ConfigElement.IsIgnoreVirtualExpert;
			}
			set
			{
				ConfigElement.IsIgnoreVirtualExpert = value;
				this.To.CellIsIgnoreVirtualExpert = value;
			}
		}

		public String SourceView 
		{
			get
			{
				// SourceView and TargetView are UI display names, and IsIgnoredView and
				// TargetLinkToCVADPreset compare against these names rather than raw table names.
				return ZalriVioSchema.TableNameToUITableDisplayName(From.TableNameDisplay);
			}
		}

		public String SourceColumnName 
		{
			get
			{
				return this.From.ColumnOrPreset;
			}
		}

		public String TargetView 
		{
			get
			{
				return ZalriVioSchema.TableNameToUITableDisplayName(To.TableNameDisplay);
			}			
		}

		public String TargetPreset 
		{
			get
			{
				return this.To.ColumnOrPreset;
			}
		}

		public String ExpertAction
		{
			get
			{
				return this.To.ExpertAction;
			}
		}

		public Image CommunityImg
		{
            get
            {
                // A rule shows the community icon when it is common or when its target expands
                // (ExpandType is not None); otherwise it shows the local icon.
                if (ConfigElement.IsCommon || ConfigElement.To.ExpandType != ExpandType.None)
                {
                    return global::FolderTreeSync.ClientResources.Community;
                }

                return global::FolderTreeSync.ClientResources.Local;
            }
		}

		public Image FilterImg
		{
			get
			{
				// No icon is returned when the target carries no filter.
				if (String.IsNullOrEmpty(this.To.Filter))
				{
					return null;
				}

				return global::FolderTreeSync.ClientResources.filter;
			}
		}

		/// <summary>
		/// Two nulls are equal and a single null is unequal. Otherwise From is compared with the
		/// DrillDownCell operator and To with the DrillDownToCell operator, so both comparisons are
		/// by field values.
		/// </summary>
		public static bool operator ==(DrillDownRules rule1, DrillDownRules rule2)
		{
			if (((object)rule1 == null) && ((object)rule2 == null))
			{
				return true;
			}
			if ((object)rule1 == null || (object)rule2 == null)
			{ 
				return false; 
			}
						
			return ((rule1.From == rule2.From) &&
					(rule1.To == rule2.To));
		}

		/// <summary>
		/// Mirrors == case by case, so for any pair exactly one of the two operators returns true.
		/// </summary>
		public static bool operator !=(DrillDownRules rule1, DrillDownRules rule2)
		{
			if (((object)rule1 == null) && ((object)rule2 == null))
			{
				return false;
			}
			if ((object)rule1 == null || (object)rule2 == null)
			{
				return true; 
			}

			return ((rule1.From != rule2.From) ||
					(rule1.To != rule2.To));
		}

		/// <summary>
		/// This can only set the flag to true; a rule flagged once stays flagged until something
		/// assigns IgnoredForVirtualServers directly.
		/// </summary>
		public void RestrictConditionsForCUD()
		{
			if (SetIgnoredForVirtualServersIfNeed())
			{
			   this.IgnoredForVirtualServers = true;
			}
		}

		/// <summary>
		/// Adds the hashes of From and To, the same two members the == operator compares.
		/// </summary>
		public override int GetHashCode()
		{
			return this.From.GetHashCode() + this.To.GetHashCode();
		}

		/// <summary>
		/// The common rule gets the valid changed fields of the custom rule and then becomes this
		/// rule's config. The To cell's Cell* fields are not re-mirrored here, unlike in the
		/// constructors.
		/// </summary>
		public void SyncCustomizations(DrilldownRuleConfig commonRule, DrilldownRuleConfig customRule)
		{
			DrilldownRuleConfig comonRuleWithCustomChangedFields = commonRule;
			comonRuleWithCustomChangedFields.FillValidChangedField(customRule);
			this.ConfigElement = comonRuleWithCustomChangedFields;
		}

		/// <summary>
		/// Produces the numeric form that the Enabled getter reads back with Convert.ToBoolean.
		/// </summary>
		private short ConvertToShortInt(bool val)
		{
			if (val)
			{
				return (short)1;
			}
			else
			{
				return (short)0;
			}
		}

		/// <summary>
		/// Returns true only in the console's CU-for-virtual-servers mode, and only when the target
		/// is the CVAD preset link or either view is on the ignored list.
		/// </summary>
		private bool SetIgnoredForVirtualServersIfNeed()
		{
			if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
			{
				if (TargetLinkToCVADPreset() || IsIgnoredView())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Both the target and the source display names are checked against the edition's list of
		/// ignored views.
		/// </summary>
		private bool IsIgnoredView()
		{
			var ignoredViews = ConsoleEdition.GetListOfIgnoredViewsForCudMode();
			if (ignoredViews.Contains(this.TargetView) || ignoredViews.Contains(this.SourceView))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Matches only a jump from the Folders view on one of the two listed columns to the
		/// Machines view with the CVAD VDA preset. All checks are exact, case-sensitive string
		/// equality.
		/// </summary>
		private bool TargetLinkToCVADPreset()
		{
			var namesToIgnore = new List<string>() { "XD % Available Computers", "XD Available Computers" };
			if (this.SourceView == "Folders" && namesToIgnore.Contains(this.SourceColumnName))
			{
				if (this.TargetView == "Machines" && this.TargetPreset == "CVAD VDA")
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// This class is represents the 'from' info of a drill down rule that looks like:
	/// for example: I have name taske -> processes
	///  In this case your CMD is the taske.
	/// The properties here represents where do i jump from.
	/// </summary>
	public class DrillDownCell
	{
		private string _tableName;

		private string _columnOrPreset;

		private string _tableNameDisplay;

		public DrillDownCell()
		{
		}

		/// <summary>
		/// Normalizes the display name with ConvertNameInCaseIsComputerTableName while copying, and
		/// needs copyfrom.TableNameDisplay to be non-null.
		/// </summary>
		public DrillDownCell(DrillDownCell copyfrom)
		{
			this.TableNameDisplay = copyfrom.TableNameDisplay.ConvertNameInCaseIsComputerTableName();
			this.TableName = copyfrom.TableName;
			this.ColumnOrPreset = copyfrom.ColumnOrPreset;
		}

		/// <summary>
		/// The third argument is stored as ColumnOrPreset.
		/// </summary>
		public DrillDownCell(string tableName, string tableNameDisplay, string sortByColumn)
		{
			this.TableName = tableName;
			this.TableNameDisplay = tableNameDisplay.ConvertNameInCaseIsComputerTableName();
			this.ColumnOrPreset = sortByColumn;
		}

		[ConfigAttribute(IsShouldAudit=false)]
		public string TableName
		{
			get
			{
				return _tableName;
			}
			set
			{
				_tableName = value;
			}
		}

		[ConfigAttribute(AuditName = "ColumnOrPreset")]
		public string ColumnOrPreset
		{
			get
			{
				return _columnOrPreset;
			}
			set
			{
				_columnOrPreset = value;
			}
		}

		[ConfigAttribute(AuditName = "View")]
		public string TableNameDisplay
		{
			get
			{
				return _tableNameDisplay;
			}
			set
			{
				_tableNameDisplay = value;
			}
		}

		/// <summary>
		/// Gives the converted display name, then " -&gt; ", then ColumnOrPreset.
		/// </summary>
		public override string ToString()
		{
			return this.TableNameDisplay.ConvertNameInCaseIsComputerTableName() + " -> " + this.ColumnOrPreset;
		}

		/// <summary>
		/// The same reference (including two nulls) is equal. Otherwise only TableName and
		/// ColumnOrPreset count, so two cells that differ only in TableNameDisplay are equal.
		/// </summary>
		public static bool operator ==(DrillDownCell cell1, DrillDownCell cell2)
		{
			if ((object)cell1 == (object)cell2)
			{
				return true;
			}

			if ((object)cell1 == null || (object)cell2 == null)
			{
				return false;
			}

			return ((cell1.TableName == cell2.TableName) &&
					(cell1.ColumnOrPreset == cell2.ColumnOrPreset));
		}

		public static bool operator !=(DrillDownCell cell1, DrillDownCell cell2)
		{
			if ((object)cell1 == (object)cell2)
			{
				return false;
			}

			if ((object)cell1 == null || (object)cell2 == null)
			{
				return true;
			}

			return ((cell1.TableName != cell2.TableName) ||
					(cell1.ColumnOrPreset != cell2.ColumnOrPreset));
		}
	}

	/// <summary>
	/// This class is represents the 'to' info of a drill down rule that looks like:
	/// for example: I have name taske -> processes
	///  In this case your destenation is the 'Processes'.
	/// The properties here represents where do i jump to. it holds the columanOrPreset of the processes +  sort + filter info
	/// </summary>
	public class DrillDownToCell : DrillDownCell
	{
		/// <summary>
		/// Marker written by SetPresetNotFound when a target preset can't be resolved.
		/// </summary>
		public const string Preset_Not_Found = "<Not Found>";

		private SortedType _sortedType;

		private string _sortByColumn;

		private string _sortByColumnHeader;

		private string _filter;

		private int _cellPriority;

		private bool _cellEnabled;

		private int _expandTypeInt;

		private bool _cellIsIgnoreVirtualExpert;

		private string _SBAId;

		private string _expertAction;

		private Image _expertActionImage;

		private bool _isExpertActionInstalled;

		private bool _isExpertActionAuthorized;

		private bool _isTagBased;

	    /// <summary>
	    /// New target cells start enabled; priority stays 0.
	    /// </summary>
	    public DrillDownToCell()
		{
			CellEnabled = true;
		}
	    
	    /// <summary>
	    /// CellPriority, CellEnabled and CellIsIgnoreVirtualExpert are not copied and stay at their
	    /// defaults (0 and false). The DrillDownRules constructors refill them from the config.
	    /// </summary>
	    public DrillDownToCell(DrillDownToCell copyFrom) 
		{
			this.SortByColumn = copyFrom.SortByColumn;
			this.SortByColumnHeader = copyFrom.SortByColumnHeader;
			this.SortedType = copyFrom.SortedType;
			this.Filter = copyFrom.Filter;
			this.ColumnOrPreset = copyFrom.ColumnOrPreset;
			this.TableName = copyFrom.TableName;
			this.TableNameDisplay = copyFrom.TableNameDisplay.ConvertNameInCaseIsComputerTableName();
			this.ExpandTypeInt = copyFrom.ExpandTypeInt;
			this.SBAId = copyFrom.SBAId;
			ExpertAction = copyFrom.ExpertAction;
			ExpertActionImage = copyFrom.ExpertActionImage;
			IsExpertActionInstalled = copyFrom.IsExpertActionInstalled;
			IsExpertActionAuthorized = copyFrom.IsExpertActionAuthorized;
			IsTagBased = copyFrom.IsTagBased;
		}

		[ConfigAttribute(AuditName = "Sort type")]
		public SortedType SortedType 
		{
			get 
			{
				return _sortedType;
			}
			set 
			{
				_sortedType = value;
			}
		}

		[ConfigAttribute(IsShouldAudit=false)]
		public string SortByColumn 
		{
			get 
			{
				return _sortByColumn;
			}
			set 
			{
				_sortByColumn = value;
			}
		}

		[ConfigAttribute(AuditName = "Sort By")]
		public string SortByColumnHeader 
		{
			get 
			{
				return _sortByColumnHeader;
			}
			set 
			{
				_sortByColumnHeader = value;
			}
		}

		[ConfigAttribute(AuditValTranslator=typeof(IFilterNodeDescriptorTranslator), AuditName = "Filter")]
		public string Filter 
		{
			get 
			{
				return _filter;
			}
			set 
			{
				_filter = value;
			}
		}

		[ConfigAttribute(IsShouldAudit=false)]
		public int CellPriority
		{
			get
			{
				return _cellPriority;
			}
			set
			{
				_cellPriority = value;
			}
		}

		[ConfigAttribute(IsShouldAudit = false)]
		public bool CellEnabled
		{
			get
			{
				return _cellEnabled;
			}
			set 
			{
				_cellEnabled = value;
			}
		}

		[ConfigAttribute(IsShouldAudit = false)]
		public int ExpandTypeInt
		{
			get
			{
				return _expandTypeInt;
			}
			set
			{
				_expandTypeInt = value;
			}
		}

		[ConfigAttribute(IsShouldAudit=false)]
		public bool CellIsIgnoreVirtualExpert 
		{
			get 
			{
				return _cellIsIgnoreVirtualExpert;
			}
			set 
			{
				_cellIsIgnoreVirtualExpert = value;
			}
		}

		[ConfigAttribute(AuditValTranslator=typeof(ISBATranslator), AuditName = "Script Action")]
		public string SBAId 
		{
			get 
			{
				return _SBAId;
			}
			set 
			{
				_SBAId = value;
			}
		}

	    [ConfigAttribute(IsShouldAudit = false)]
		public bool IsTagBased
		{
			get
			{
				return this._isTagBased;
			}
			set
			{
				_isTagBased = value;
			}
		}

		public string ExpertAction
		{
			get
			{
				return this._expertAction;
			}
			set
			{
				this._expertAction = value;
			}
		}

	    public Image ExpertActionImage
		{
			get
		    {
				return this._expertActionImage;
			}
			set
			{
				this._expertActionImage = value;
			}
		}

		public bool IsExpertActionInstalled
		{
			get
			{
				return this._isExpertActionInstalled;
			}
			set
			{
				this._isExpertActionInstalled = value;
			}
		}

		public bool IsExpertActionAuthorized
		{
			get
			{
				return this._isExpertActionAuthorized;
			}
			set
			{
				this._isExpertActionAuthorized = value;
			}
		}

		/// <summary>
		/// A target is an action rule whenever it carries a script action id.
		/// </summary>
		public bool IsActionRule
		{
			get
			{
			   return !System.Extensions.IsNullOrEmpty(this.SBAId);
			}

		}

		/// <summary>
		/// Compares the raw TableName, not the display name, by exact match.
		/// </summary>
		public bool IsUndesiredNavigationForCUD() 
		{
			// in CUD mode we don't want the 'Sessions'
			return this.TableName == "Sessions";
		}

	    /// <summary>
	    /// A cast from int to an enum does not throw, so values outside ExpandType come back
	    /// unchanged rather than None.
	    /// </summary>
	    public ExpandType ExpandType
	    {
			get 
			{
				ExpandType expandType;
				try
				{
					expandType = (ExpandType)this.ExpandTypeInt;
				}
				catch
				{
					expandType = ExpandType.None;    
				}

				return expandType;
			}
		}
	    
	    /// <summary>
	    /// Applies the same display-name conversion the constructors use, in place, and needs
	    /// TableNameDisplay to be non-null.
	    /// </summary>
	    public void AdjustComputerTableName() 
		{
			this.TableNameDisplay = this.TableNameDisplay.ConvertNameInCaseIsComputerTableName();        
		}
	    
	    /// <summary>
	    /// Both the preset and the sort column are overwritten, so two not-found targets that agree
	    /// on their other compared fields test equal.
	    /// </summary>
	    public void SetPresetNotFound()
	    {
			this.ColumnOrPreset = Preset_Not_Found;
			this.SortByColumn = Preset_Not_Found;
		}

		/// <summary>
		/// Compares TableName, ColumnOrPreset, Filter, SortByColumn and SBAId. SortedType, the sort
		/// header, ExpandTypeInt, the expert-action fields and the Cell* values do not affect
		/// equality.
		/// </summary>
		public static bool operator ==(DrillDownToCell cell1, DrillDownToCell cell2) 
		{
			if ((object)cell1 == (object)cell2)
			{
				return true;
			}

			if ((object)cell1 == null && (object)cell2 == null)
			{
				return true;
			}

			if ((object)cell1 == null || (object)cell2 == null)
			{
				return false;
			}

			return ((cell1.TableName == cell2.TableName) &&
					(cell1.ColumnOrPreset == cell2.ColumnOrPreset) &&
					(cell1.Filter == cell2.Filter) &&
					(cell1.SortByColumn == cell2.SortByColumn) &&
					(cell1.SBAId == cell2.SBAId));
		}

		/// <summary>
		/// Has no reference shortcut; non-null cells fall through to the same five-field comparison
		/// that == uses, negated.
		/// </summary>
		public static bool operator !=(DrillDownToCell cell1, DrillDownToCell cell2)
		{
			if ((object)cell1 == null && (object)cell2 == null)
			{
				return false;
			}

			if ((object)cell1 == null || (object)cell2 == null)
			{
				return true;
			}

			return ((cell1.TableName != cell2.TableName) ||
					(cell1.ColumnOrPreset != cell2.ColumnOrPreset) ||
					(cell1.Filter != cell2.Filter) ||
					(cell1.SortByColumn != cell2.SortByColumn) ||
					(cell1.SBAId != cell2.SBAId));
		}
	}
}
