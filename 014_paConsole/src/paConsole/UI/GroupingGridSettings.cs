using System;
using System.Reflection;
using Microsoft.Win32;

namespace paConsole.UI
{
	/// <summary>
	/// Settings structure that controls the grouping grid's functionality - these are the settings that requires restart of ZalriVio
	/// </summary>
	public class GroupingGridSettings
	{
		public bool CustomPainting = true;
		public bool RefreshGrid = true;
		public bool Selection = true;
		public bool CustomWidth = true;
		public bool MouseDispatcher = true;
		public bool CustomRange=true;
		public bool EnableSorting = true;
		public bool ContextMenu = true;
		public bool MouseEvents = true;
		public GroupingGridSettings()
		{
		}
		/// <summary>
		/// The Singleton reference
		/// </summary>
		private static volatile GroupingGridSettings _instance = new GroupingGridSettings();
		/// <summary>
		/// The Singleton reference instance
		/// </summary>
		public static GroupingGridSettings Instance { get { return _instance; } }

		/// <summary>
		/// Writes the defaults.
		/// </summary>
		public static void WriteDefaults()
		{
			GroupingGridSettings gridOptions = new GroupingGridSettings();
			gridOptions.Write();
		}

		/// <summary>
		/// Refreshes the Singleton's state
		/// </summary>
		public static void Refresh()
		{
			// The whole instance is replaced rather than changed in place. The field is volatile,
			// so other threads read the new reference.
			_instance= ReadActual();
		}

		private static GroupingGridSettings ReadActual()
		{
			GroupingGridSettings gridOptions = new GroupingGridSettings();
			// If the key is missing, the defaults declared on the fields are used.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\CalnoRix\ZalriVio\Preferences\GridOptions"))
			{
				if (key != null)
				{
					// Every public instance field is read by its name, so all of them must be
					// bool. A missing value keeps the field's default.
					foreach (FieldInfo fi in gridOptions.GetType().GetFields())
					{
						bool setting = Convert.ToBoolean(key.GetValue(fi.Name, fi.GetValue(gridOptions)));
						fi.SetValue(gridOptions, setting);
					}
				}
			}
			return gridOptions;
		}

		/// <summary>
		/// Writes the current state into Windows registry
		/// </summary>
		public void Write()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\CalnoRix\ZalriVio\Preferences\GridOptions"))
			{
				if (key != null)
				{
					foreach (FieldInfo fi in GetType().GetFields())
					{
						bool setting = Convert.ToBoolean(fi.GetValue(this));
						// Each setting is stored under its field name as a DWord value.
						key.SetValue(fi.Name, setting, RegistryValueKind.DWord);
					}
				}
			}
		}
	}
}
