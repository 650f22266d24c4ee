/*
 * Edits a trigger action that writes an event log entry. Init looks up the engine through the
 * service director, fills the event type list from EventLogEntryType and sets up the template
 * picker. GetAction then writes the chosen values back into the same action's Properties. Init
 * must run before GetAction or ValidateProperties, since both read the action and engine it
 * stores. When the engine cannot be found, the template row is hidden and the template check is
 * skipped.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Smx = CalnoRix.ZalriVio.Client;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Incidents;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.Common.Enums;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	public partial class ucFollowupEventLog : UserControl
	{
		private TriggerAction _action;
		private paConsoleEngine _engineBase;

		public ucFollowupEventLog()
		{
			InitializeComponent();
		}

		private bool IsInDesignMode
		{
			get { return _engineBase == null; }
		}

		public void Init(TriggerAction action, eIncidentType incindentType, bool isAdvancedTrigger)
		{
			try
			{
				// Any exception from the lookup is swallowed, which leaves _engineBase null;
				// IsInDesignMode and initTemplates treat that as running without an engine.
				_engineBase = CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
			}
			catch { }
			// Stored before the helpers run, because both of them read it.
			_action = action;
			initEventsType();
			initTemplates(incindentType, isAdvancedTrigger);
		}

		private void initTemplates(eIncidentType id, bool isAdvancedTrigger)
		{
			if (_engineBase == null)
			{
				hideTemplates();
				return;
			}

			string templateId;
			// An action with no template id falls back to the default for this incident type and
			// trigger kind.
			if (_action == null || _action.TemplateId.IsNullOrEmpty())
			{
				templateId = IncidentEmailTemplate.GetDefaultTemplateByTriggerType(id, isAdvancedTrigger);
			}
			else
			{
				templateId = _action.TemplateId;
			}

			cbxTemplate.Init(_engineBase, templateId, TemplateFormatType.General);
		}

		private void initEventsType()
		{
			Array evetsType = Enum.GetValues(typeof(EventLogEntryType));
			cbxEventType.Items.Clear();
			foreach (EventLogEntryType eventType in evetsType)
			{
				cbxEventType.Items.Add(eventType);
			}
			// Enum.GetValues orders by value, so index 0 is Error; a stored type replaces it
			// below.
			cbxEventType.SelectedIndex = 0;

			TriggerActionProperty prop;
			if (_action.Properties.TryGetValue("EventType", out prop))
			{
				// The stored value is the enum's number as text, e.g. "4" selects Information.
				int eventId = Convert.ToInt32(prop.Value);
				cbxEventType.SelectedItem = (EventLogEntryType)eventId;
			}
		}

		public TriggerAction GetAction()
		{
			TriggerActionProperty prop = new TriggerActionProperty();
			prop = new TriggerActionProperty();
			prop.Name = "EventType";
			// Saved as the enum's number, the same form initEventsType reads back.
			prop.Value = ((int)(EventLogEntryType)cbxEventType.SelectedItem).ToString();
			_action.Properties[prop.GetKey()] = prop;

			prop = new TriggerActionProperty();
			prop.Name = "EventId";
			// The event id comes from the alerts factory, not from the user.
			prop.Value = CalnoRix.ZalriVio.Client.AlertsFactory.Current.GetFollowupActionEventLogId().ToString();
			_action.Properties[prop.GetKey()] = prop;

			// With no engine, or an id the manager does not return, the action keeps its previous
			// TemplateId.
			TemplateModel template = _engineBase?.EmailTemplateManager.GetTemplateById(cbxTemplate.SelectedTemplateId);
			if (template != null)
			{
				_action.TemplateId = template.TemplateId;
			}

			return _action;
		}

		public bool ValidateProperties()
		{
			if (!IsInDesignMode)
			{
				if (string.IsNullOrWhiteSpace(cbxTemplate.SelectedTemplateId))
				{
					setValidationMessage("Template must be selected", cbxTemplate);
					return false;
				}
			}

			return true;

		}

		private void setValidationMessage(string message, Control control)
		{
			errorProvider1.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
			errorProvider1.SetError(control, message);
		}

		private void hideTemplates()
		{
			cbxTemplate.Visible = false;
			label1.Visible = false;
		}
	}
}
