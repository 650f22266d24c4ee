/*
 * Event payloads for preset changes on tables. Each class has a parameterless constructor and
 * settable properties, so the raiser creates it and fills in only the fields that apply. Most
 * carry a table name and a preset name. The members-changed and selected-changed variants add a
 * column list and a layout descriptor, and selected-changed also adds a view state. The
 * before-change variant holds an old and a new preset name, and the folder variant carries
 * nothing.
 */
using CalnoRix.ZalriVio.Client.Presets;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio
{
	public class PresetMembersChangedEventArgs : EventArgs
	{
		private string tableName;
		private string presetName;
		private List<string> presetCols;
		private TableLayoutDescriptor repository;

		public PresetMembersChangedEventArgs()
		{
		}

		public string TableName
		{
			get => tableName;
			set => tableName = value;
		}
		public string PresetName
		{
			get => presetName;
			set => presetName = value;
		}

		/// <summary>
		/// The setter keeps the list reference it is given, so edits made through this property
		/// reach every other holder of that same list.
		/// </summary>
		public List<string> PresetColumns
		{
			get => presetCols;
			set => presetCols = value;
		}

		public TableLayoutDescriptor Repository
		{
			get => repository;
			set => repository = value;
		}
	}

	/// <summary>
	/// Has no members beyond EventArgs, so handlers learn only that the event fired.
	/// </summary>
	public class PresetOfFolderChangedEventArgs : EventArgs
	{
		public PresetOfFolderChangedEventArgs()
		{
		}
	}


	public class PresetAddedEventArgs : EventArgs
	{
		private string tableName;
		private string presetName;

		public PresetAddedEventArgs()
		{
		}

		public string TableName
		{
			get => tableName;
			set => tableName = value;
		}

		public string PresetName
		{
			get => presetName;
			set => presetName = value;
		}
	}

	public class PresetRemovedEventArgs : EventArgs
	{
		private string tableName;
		private string presetName;

		public PresetRemovedEventArgs()
		{
		}

		public string TableName
		{
			get => tableName;
			set => tableName = value;
		}

		public string PresetName
		{
			get => presetName;
			set => presetName = value;
		}
	}

	public class SelectedPresetChangedEventArgs : EventArgs
	{
		private string tableName;
		private string presetName;
		private List<string> visibleCols;
		private TableLayoutDescriptor repository;
		/// <summary>
		/// Reads as the enum's zero value unless the raiser assigns it.
		/// </summary>
		private ViewStateEnum viewState;

		public SelectedPresetChangedEventArgs()
		{
		}

		public string TableName
		{
			get => tableName;
			set => tableName = value;
		}

		public string PresetName
		{
			get => presetName;
			set => presetName = value;
		}

		public List<string> VisibleCols
		{
			get => visibleCols;
			set => visibleCols = value;
		}

		public TableLayoutDescriptor Repository
		{
			get => repository;
			set => repository = value;
		}

		public ViewStateEnum ViewStateEnum
		{
			get => viewState;
			set => viewState = value;
		}
	}

	/// <summary>
	/// Holds both names so a handler can compare the outgoing and incoming preset. Neither name is
	/// checked here for null or for being equal.
	/// </summary>
	public class BeforePresetChangedEventArgs : EventArgs
	{
		private string tableName;
		private string oldPresetName;
		private string newPresetName;

		public BeforePresetChangedEventArgs()
		{
		}

		public string TableName
		{
			get => tableName;
			set => tableName = value;
		}

		public string OldPresetName
		{
			get => oldPresetName;
			set => oldPresetName = value;
		}

		public string NewPresetName
		{
			get => newPresetName;
			set => newPresetName = value;
		}
	}

	public class TablePresetCollectionChangedEventArgs : EventArgs
	{
		private string tableName;
		private string presetName;

		public TablePresetCollectionChangedEventArgs()
		{
		}

		public string TableName
		{
			get => tableName;
			set => tableName = value;
		}

		public string PresetName
		{
			get => presetName;
			set => presetName = value;
		}
	}
}
