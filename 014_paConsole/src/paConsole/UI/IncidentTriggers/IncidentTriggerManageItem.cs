/*
 * Wraps an incident trigger's configuration as a bindable row for a trigger management list. It
 * holds two clones of the configuration: a working copy that the properties read and write, and an
 * original kept as the starting point. Setters store values straight into the working copy and
 * raise PropertyChanged, sometimes for a derived image property instead of the one set.
 * Per-channel flags such as Email or WebHook search the copy's Actions for one task type and are
 * true only if a matching action is not disabled. Satisfies lets the hosting list filter rows by
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Incidents;

namespace paConsole.UI.IncidentTriggers
{
	public class IncidentTriggerManageItem : INotifyPropertyChanged, ISupportFilter
	{
		private static readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private readonly IncidentTriggerConfig _configElement;
		private readonly IncidentTriggerConfig _originalConfigElement;

		private bool _faultyConfiguration;
		private bool _isServiceRuleMissing;
		private bool _isScheduled;
		private bool _isAdvanced;
		private bool _isService;

		public IncidentTriggerManageItem(IncidentTrigger trigger, paConsoleEngine consoleEngine)
		{
			// Clone is called once for each field, so edits made through ConfigElement go to a
			// separate Clone result and not to OriginalConfigElement.
			_configElement = trigger.ConfigElement.Clone();
			_originalConfigElement = trigger.ConfigElement.Clone();
			// The row is marked faulty when the edit scope built from the trigger's config and the
			// engine is empty.
			FaultyConfiguration = TriggerScope.CreateForTriggerEdit(trigger.ConfigElement, consoleEngine).IsEmpty;
		}
		
		/// <summary>
		/// This constructor runs no scope check, so FaultyConfiguration stays false unless a caller
		/// sets it.
		/// </summary>
		public IncidentTriggerManageItem(IncidentTriggerConfig configElement)
		{
			_configElement = configElement.Clone();
			_originalConfigElement = configElement.Clone();
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		
		public IncidentTriggerConfig ConfigElement => _configElement;

		public IncidentTriggerConfig OriginalConfigElement => _originalConfigElement;

		public bool FaultyConfiguration
		{
			get => _faultyConfiguration;
			set => _faultyConfiguration = value;
		}

		public bool IsServiceRuleMissing
		{
			get => _isServiceRuleMissing;
			set
			{
				if (_isServiceRuleMissing != value)
				{
					_isServiceRuleMissing = value;
					// The warning icon depends on this flag, so the change is announced for
					// IsFaultyImg; setting FaultyConfiguration raises no event at all.
					OnPropertyChanged(nameof(IsFaultyImg));
				}
			}
		}

		public bool IsScheduled
		{
			get => _isScheduled;
			set => _isScheduled = value;
		}
		
		public short Enabled
		{
			get => ConfigElement.Enabled;
			set
			{
				if (value == ConfigElement.Enabled) return;

				ConfigElement.Enabled = value;
				// TypeImg passes Enabled > 0 to the image provider, so a change in enabled state
				// must refresh the type icon.
				OnPropertyChanged(nameof(TypeImg));
			}
		}

		public string ID
		{
			get => ConfigElement.TriggerID;
			set
			{
				if (value != ConfigElement.TriggerID)
				{
					ConfigElement.TriggerID = value;
				}
			}
		}

		public Image Img => ConfigElement.IsCommon ? paConsole.UI.Properties.Resources.Community : paConsole.UI.Properties.Resources.Local;
		
		public Image IsFaultyImg
		{
			get
			{
				// With neither problem present, a new blank 1x1 bitmap is returned on each get, so
				// the cell still has an image but shows nothing.
				return (!FaultyConfiguration && !_isServiceRuleMissing)
					           ? new Bitmap(1, 1)
					           : paConsole.UI.Properties.Resources.Warning_16;
			}
		}

		public string Source => ConfigElement.IsCommon ? "Community" : "Local";
		
		public string Name
		{
			get => ConfigElement.TriggerName;
			set
			{
				// The comparison ignores case, so renaming "Cpu" to "CPU" stores nothing and
				// raises no event; Description behaves the same way with an ordinal comparison.
				if (!string.Equals(value, ConfigElement.TriggerName, StringComparison.InvariantCultureIgnoreCase))
				{
					ConfigElement.TriggerName = value;
					OnPropertyChanged(nameof(Name));
				}
			}
		}

		public eIncidentType Type
		{
			get => (eIncidentType) ConfigElement.TriggerType;
			set
			{
				if ((int) value == ConfigElement.TriggerType) return;

				ConfigElement.TriggerType = (int) value;
				OnPropertyChanged(nameof(Type));
			}
		}

		public bool IsAdvanced
		{
			get => _isAdvanced;
			set => _isAdvanced = value;
		}

		public bool IsService
		{
			get => _isService;
			set => _isService = value;
		}

		public Image TypeImg => IncidentsTriggerImageProvider.Provider.GetImage(IncidentType, ConfigElement.Enabled > 0);

		private bool _isChanged;

		public bool IsChanged
		{
			get => _isChanged;
			set => _isChanged = value;
		}

		public eIncidentType IncidentType
		{
			get
			{
				// Any non-null AdvancedTriggerSettings reports Advanced, whatever TriggerType
				// holds.
				if (ConfigElement.AdvancedTriggerSettings != null) return eIncidentType.Advanced;
					
				return Type;
			}
		}

		/// <summary>
		/// The disabled delete icon appears only for common triggers that cannot be managed.
		/// </summary>
		public Image RemoveImg => ConfigElement.IsCommon && !CanBeManagedIfCommon ? paConsole.UI.Properties.Resources.Delete_Disable : paConsole.UI.Properties.Resources.Delete;

		private bool _canBeManagedIfCommon;

		public bool CanBeManagedIfCommon
		{
			get => _canBeManagedIfCommon;
			set => _canBeManagedIfCommon = value;
		}

		public string Description
		{
			get => ConfigElement.Description;
			set
			{
				if (string.Equals(value, ConfigElement.Description, StringComparison.OrdinalIgnoreCase)) return;

				ConfigElement.Description = value;
				OnPropertyChanged(nameof(Description));
			}
		}

		public bool Email => CheckActionExistence(eIncidentTaskType.Email);

		public bool Mobile => CheckActionExistence(eIncidentTaskType.SendPushNotification);

		public bool Export => CheckActionExistence(eIncidentTaskType.DumpToDisk);

		public bool Event => CheckActionExistence(eIncidentTaskType.EventLogEntry);

		public bool Sound => CheckActionExistence(eIncidentTaskType.AudibleAlerts);

		public bool SMTP => CheckActionExistence(eIncidentTaskType.SendSMTP);

		public bool RunAction => CheckActionExistence(eIncidentTaskType.RunAction);

		public bool WebHook => CheckActionExistence(eIncidentTaskType.WebHook);

		private bool CheckActionExistence(eIncidentTaskType actionType)
		{
			try
			{
				var actions = GetTriggerActions(actionType);
				bool doesActionExist = (actions.Count >= 1);
				// For example, two Email actions that both have Disable equal to 1 give Count 2
				// but no active action, so Email is false. Any exception is logged and also yields
				// false.
				bool isActionActive = (actions.Where(action => action.Disable != 1).ToList().Count >= 1);
				return (doesActionExist && isActionActive);
			}
			catch (Exception e)
			{
				_logger.Error("Unexpected error during verifying trigger actions existence.", e);
				return false;
			}
		}


		public List<TriggerAction> GetTriggerActions(eIncidentTaskType actionType)
		{
			// If Actions or Values is null, the null-conditional chain stops and an empty list is
			// returned.
			return ConfigElement.Actions
				?.Values
				?.Where(action => action.TriggerActionType == (int) actionType)
				.ToList()
				?? new List<TriggerAction>();
		}

		public void SetTriggerName()
		{
			// A name is generated only when none exists, and it goes through the Name setter, so
			// PropertyChanged fires.
			if (ConfigElement.TriggerName == null)
			{
				Name = IncidentTrigger.BuildTriggerNameFromProperties(ConfigElement, IsService, IsAdvanced);
			}
		}

		public void SetTriggerDescription(paConsoleEngine engine, bool editMode)
		{
			// In edit mode the existing description is kept; otherwise it is rebuilt from the
			// current properties.
			if (!editMode)
			{
				Description = IncidentTrigger.BuildDescriptionFromProperties(ConfigElement, engine, IsService, IsAdvanced);
			}
		}

		public IncidentTriggerManageItem Clone()
		{
			// The copy takes the current edited config as its original, and its flags, such as
			// IsService and IsChanged, start at their defaults.
			return new IncidentTriggerManageItem(this.ConfigElement);
		}

		public bool Satisfies(string filter)
		{
			if (string.IsNullOrEmpty(filter)) return true;

			// This is a case-insensitive substring match, so "disk" matches "Low Disk Space". A
			// null Name never matches.
			if (Name?.IndexOf(filter, StringComparison.OrdinalIgnoreCase) > -1) return true;

			return false;
		}
	}
}
