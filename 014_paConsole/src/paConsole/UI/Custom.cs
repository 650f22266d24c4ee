/*
 * Plain data holders for the console UI: two event-argument types passed with UI events, a row of
 * counter data for display, the settings for a drill-down view, and a small index-plus-flag link.
 * None of them has logic beyond storing values, so whoever raises an event or builds a view must
 * fill in every field it needs before handing the object on.
 */
using CalnoRix.ZalriVio.Client;
using paCommon.Core.Enums;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Config;
using static CalnoRix.ZalriVio.Client.Utilities;
using paCommon.Core.Utilities;
using paCommon.Core;
using paCommon.Core.OsHelpers;


namespace paConsole.UI {
    /// <summary>
    /// Carries one CounterInfoToDisplay with the event; CounterInfo stays null until the sender
    /// assigns it, so handlers should check for null.
    /// </summary>
    public class SwitchToStressSettingsEventArgs : EventArgs {
        private CounterInfoToDisplay _CounterInfo;

        public SwitchToStressSettingsEventArgs() : base() {
        //============================================================================
        }

        public CounterInfoToDisplay CounterInfo {
            get => this._CounterInfo;
            set => this._CounterInfo = value;
        }   // CounterInfo
    }   // SwitchToStressSettingsEventArgs


    /// <summary>
    /// Event data for a drill-down request: the source record, the column it started from, the
    /// target cell and whether a new rule is being added. A fresh instance has null references and
    /// IsAddNewRule false until the raiser sets them.
    /// </summary>
    public class DrillDownEventArgs : EventArgs {
        private paRecord _Record;
        private String   _FromColumn;
        private DrillDownToCell _ToCell;
        private bool _isAddNewRule;

        public DrillDownEventArgs() : base() {
        //===================================
        }

        public paRecord         Record {
            get => this._Record;
            set => this._Record = value;
        }   // Record

        public  String          FromColumnName {
            get => this._FromColumn;
            set => this._FromColumn = value;
        }

        public DrillDownToCell  ToCell {
              get => this._ToCell;
            set => this._ToCell = value;
        }

        public bool IsAddNewRule
        {
            get => this._isAddNewRule;
            set => this._isAddNewRule = value;
        }
    }   // DrillDownEventArgs


    /// <summary>
    /// One counter's values shaped for display, mostly as strings, so any number or date formatting
    /// is done by whoever fills it.
    /// </summary>
    public  class CounterInfoToDisplay {
    //==================================
        private String _CounterName;
        private String _CounterDescription;
        private String _LoadValue;
        /// <summary>
        /// A DateTime field defaults to DateTime.MinValue, so an unassigned CrossTimestamp reads as
        /// that value rather than as null.
        /// </summary>
        private DateTime _CrossTimestamp;
        private String _Value;
        private String _SettingsFolderGUID;
        private String _TableName;
        private String _RecordFilter;
        private String _Severity;

        public CounterInfoToDisplay() : base() {
        //======================================
        }

        public String   CounterName {
            get => this._CounterName;
            set => this._CounterName = value;
        }

        public String   CounterDescription {
            get => this._CounterDescription;
            set => this._CounterDescription = value;
        }

        public String   LoadValue {
            get => this._LoadValue;
            set => this._LoadValue = value;
        }

        public DateTime CrossTimestamp {
            get => this._CrossTimestamp;
            set => this._CrossTimestamp = value;
        }

        public String   Value {
            get => this._Value;
            set => this._Value = value;
        }

        public String   SettingsFolderGUID {
            get => this._SettingsFolderGUID;
            set => this._SettingsFolderGUID = value;
        }

        public  String  TableName {
            get => this._TableName;
            set => this._TableName = value;
        }

        public  String  RecordFilter {
            get => this._RecordFilter;
            set => this._RecordFilter = value;
        }

        /// <summary>
        /// Read-only with no backing field, so it is not part of the object's data: each get reads
        /// the cog2 image from the project resources, and nothing can set a different image per
        /// counter.
        /// </summary>
        public System.Drawing.Image Settings {
          get => paConsole.UI.Properties.Resources.cog2;
        }

        public string Severity {
            get => this._Severity;
            set => this._Severity = value;
        }
    }   // CounterInfoToDisplay


    /// <summary>
    /// Bundles what a drill-down view needs: navigation and action rule lists, the column and
    /// record it concerns, and three flags. The properties are plain setters, so callers may change
    /// any value after construction.
    /// </summary>
    public class DrillDownViewSettings {
        private List<SuggestedDrillDownEventArgs>   _NavigationRules;
        private List<SuggestedDrillDownEventArgs>   _ActionRules;
        private String                              _ColumnName;
        private paRecord                            _Record;
        private bool                                _WithStress;
        private bool                                _IsScoreColumn;
        private bool                                _IsConfigurableStressColumn;

        /// <summary>
        /// The default constructor sets only five values: both rule lists and the record null, the
        /// column name empty and WithStress true. IsScoreColumn and IsConfigurableStressColumn stay
        /// false, the default for bool.
        /// </summary>
        public DrillDownViewSettings() :base() {
        //=====================================
            NavigationRules = null;
            ActionsRules    = null;
            ColumnName      = String.Empty;
            oRecord         = null;
            WithStress      = true;
        }   // DrillDownViewSettings

        /// <summary>
        /// Stores all seven arguments as given, with no null checks. The two lists are kept by
        /// reference, so later changes the caller makes to those lists show up in this object too.
        /// </summary>
        public DrillDownViewSettings(
            List<SuggestedDrillDownEventArgs>   navigationRules,
            List<SuggestedDrillDownEventArgs>   actionsRules,
            String                              columnName,
            paRecord                            record,
            bool                                withStress,
            Boolean                             isScoreColumn,
            Boolean                             isConfigurableStressColumn) : base() {
        //===================================================================
            NavigationRules         = navigationRules;
            ActionsRules            = actionsRules;
            ColumnName              = columnName;
            oRecord                 = record;
            WithStress              = withStress;
            IsScoreColumn           = isScoreColumn;
            IsConfigurableStressColumn = isConfigurableStressColumn;
        }   // DrillDownViewSettings

        public List<SuggestedDrillDownEventArgs>    NavigationRules {
            get => this._NavigationRules;
            set => this._NavigationRules = value;
        }

        public List<SuggestedDrillDownEventArgs>    ActionsRules {
            get => this._ActionRules;
            set => this._ActionRules = value;
        }

        public  String      ColumnName {
            get => this._ColumnName;
            set => this._ColumnName = value;
        }

        /// <summary>
        /// Backed by the _Record field; the property is named oRecord, so bindings and callers must
        /// use that name.
        /// </summary>
        public paRecord      oRecord {
            get => this._Record;
            set => this._Record = value;
        }

        /// <summary>
        /// Set to true by the default constructor; with the full constructor it takes whatever the
        /// caller passes.
        /// </summary>
        public bool         WithStress {
            get => this._WithStress;
            set => this._WithStress = value;
        }
        public bool IsScoreColumn
        {
            get => this._IsScoreColumn;
            set => this._IsScoreColumn = value;
        }
        public bool IsConfigurableStressColumn
        {
            get => this._IsConfigurableStressColumn;
            set => this._IsConfigurableStressColumn = value;
        }
    }   // DrillDownViewSettings


    /// <summary>
    /// Pairs an integer Index with an IsAction flag. A new instance holds 0 and false until both
    /// are set.
    /// </summary>
    public  class VirtualExpertLink {
    //==============================
        private int     _Index;
        private bool    _IsAction;

        public  VirtualExpertLink() : base() {
        }

        public int  Index {
            get => this._Index;
            set => this._Index = value;
        }

        public  bool IsAction {
            get => this._IsAction;
            set => this._IsAction = value;
        }
    }   // VirtualExpertLink
}   // paConsole.UI
