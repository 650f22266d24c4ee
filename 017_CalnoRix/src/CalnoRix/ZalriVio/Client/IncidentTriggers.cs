/*
 * Describes configured trigger actions and translates their stored values into readable audit
 * text. TriggerAction holds an action's numeric type, disable flag, keyed property collection,
 * resend behaviour and template id; its static helpers build display text from the type and
 * properties, resolving semicolon-separated member ids through the organization manager.
 * Synchronize and FillValidChangedField merge another action into an existing instance in place.
 * The translator classes turn raw values such as filter descriptors, template ids, follow-up
 * property values and schedule ids into display text, falling back to the raw value's string when
 * a lookup fails.
 */
using ZalriVio.Common.Enums;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.General;
using CalnoRix.Intero;
using CalnoRix.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ZalriVio.Client.Base.Interfaces;
using ZalriVio.Configuration.Contracts.Interfaces;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Paths;
using ZalriVio.Common.Contracts;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client {
public class TriggerAction : IKeyedItem {

	private static readonly ILog log = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

	/// <summary>
	/// Properties starts as an empty collection, so lookups on a new instance work without null
	/// checks. Both names start empty, so the Name and FriendlyName getters fall back to derived
	/// text until a name is assigned.
	/// </summary>
	public TriggerAction()
	{
		Properties = new KeyedConfigurationCollection<TriggerActionProperty>();
		Disable = -1 ;
		_name = String.Empty;
		_friendlyName = String.Empty;
	}

    /// <summary>
    /// The new GUID string is also what GetKey returns, so each created action gets its own
    /// collection key. Fields not set here keep the constructor defaults, for example Disable = -1.
    /// </summary>
    public static TriggerAction CreateNewAction( int type )
	{
		return new TriggerAction {
			TriggerActionID = Guid.NewGuid().ToString(),
			TriggerActionType = type,
			IsAddObjectNameToSubject = true
		};
	}

	private string _name;

	/// <summary>
	/// An explicitly set name wins. Otherwise the "ActionName" property is used, or an empty string
	/// if that property is absent.
	/// </summary>
	public string Name
	{
		get
		{
			if(!String.IsNullOrEmpty(_name))
			{
				return _name;
			}
			return GetActionName(Properties);
		}
		set { _name = value; }
	}

	private string _friendlyName;
	/// <summary>
	/// Falls back to the sentence built from the action type and properties when no friendly name
	/// has been set.
	/// </summary>
	public string FriendlyName
	{
		get
		{
			if (!string.IsNullOrEmpty(_friendlyName))
			{
				return _friendlyName;
			}
			return GetActionNameFromTypeAndProperties(TriggerActionTypeEnum, Properties);
		}
		set { _friendlyName = value; }
	}

	/// <summary>
	/// Email needs a non-null engine, a director that is not offline and an incident type other
	/// than ScheduledReport; for example, online with an engine but ScheduledReport gives false.
	/// SendSMTP and WebHook only need a non-null engine. Audible alerts exclude
	/// AgentVersionOutdated and ScheduledReport. RecordSnapshot and push notifications are always
	/// rejected, and any type without its own case is accepted.
	/// </summary>
	public static bool TaskTypeIsSupported(eIncidentTaskType taskType, eIncidentType incidentType, paConsoleEngine engine)
	{
		switch (taskType)
		{
			case eIncidentTaskType.Email:
				if (engine != null)
				{
					if (!((IZalriVioModeDetectorDetector)CloudDirector.Director).IsOffline)
					{
						return incidentType != eIncidentType.ScheduledReport;
					}
				}
				return false;
			case eIncidentTaskType.RecordSnapshot:
				return false;
			case eIncidentTaskType.AudibleAlerts:
				return incidentType != eIncidentType.AgentVersionOutdated && incidentType != eIncidentType.ScheduledReport;
			case eIncidentTaskType.SendPushNotification:
				return false;
			case eIncidentTaskType.SendSMTP:
				return engine != null;
			case eIncidentTaskType.WebHook:
				return engine != null;
			default:
				return true;
		}
	}

	/// <summary>
	/// Email and push actions read their recipient ids from "EmailTo" or "NotificationTo", resolve
	/// them to names, and mention them only when something resolved. Types without a case yield an
	/// empty string.
	/// </summary>
	public static string GetActionNameFromTypeAndProperties(eIncidentTaskType actionType, IDictionary<string, TriggerActionProperty> properties)
	{
		TriggerActionProperty propertyValue;

		switch (actionType)
		{
			case eIncidentTaskType.Email:
				string emailTo = String.Empty;
				if (properties.TryGetValue("EmailTo", out propertyValue))
				{
					emailTo = propertyValue.Value;
				}
				// Passing the action type means the "(Unsubscribed)" and "(Not activated)" marks
				// are added only for Email. The resolved list keeps a leading space, for example "
				// alice, bob".
				emailTo = GetMembersFromId(emailTo, actionType);
				if (!string.IsNullOrEmpty(emailTo))
					return "Send an e-mail alert to " + emailTo;

				return "Send an e-mail";
			case eIncidentTaskType.SendPushNotification:
				string pushTo = String.Empty;
				if (properties.TryGetValue("NotificationTo", out propertyValue))
				{
					pushTo = propertyValue.Value;
				}
				pushTo = GetMembersFromId(pushTo, actionType);

				if (!string.IsNullOrEmpty(pushTo))
					return "Send a mobile push notification to " + pushTo;

				return "Send a mobile push notification";

			case eIncidentTaskType.RecordSnapshot:
				return "Record a snapshot";
			case eIncidentTaskType.DumpToDisk:
				return "Dump to disk";
			case eIncidentTaskType.EventLogEntry:
				return "Record an event in the Application Log";
			case eIncidentTaskType.AudibleAlerts:
				return "Play a sound alert in the Console";
			case eIncidentTaskType.SendSMTP:
				return "Send an e-mail alert using a local SMTP server";
			case eIncidentTaskType.RunAction:
				// For RunAction, the "ActionName" property is shown with its last word trimmed.
				return GetRunApiText(properties);
			case eIncidentTaskType.WebHook:
				string webHookUri = String.Empty;
				if (properties.TryGetValue("webHookUri", out propertyValue))
				{
					webHookUri = propertyValue.Value;
				}
				// The URI is appended even when the property is absent, so the text then ends
				// right after "to ".
				return "Send a RESTful API request to " + webHookUri;
			default:
				return string.Empty;
		}
	}

	private static string GetRunApiText(IDictionary<string, TriggerActionProperty> properties)
	{
		// Example: ActionName "Restart Service 2.1" becomes "Run an action (Restart Service)".
		return "Run an action (" + TrimVersion(GetActionName(properties)) + ")";
	}

	public static string GetActionName(IDictionary<string, TriggerActionProperty> properties)
	{
		TriggerActionProperty propertyValue;
		if (!properties.TryGetValue("ActionName", out propertyValue))
		{
			return string.Empty;
		}
		return propertyValue.Value;
	}

	/// <summary>
	/// Drops everything from the last space onward, whether or not that part is a version. A null
	/// or empty name, a name without a space, or one whose only space is at index 0 is returned
	/// unchanged; for example, "Backup 1.0" becomes "Backup".
	/// </summary>
	private static string TrimVersion(string nameWithVersion)
	{
		log.DebugFormat("Entered TrimVersion for {0}", nameWithVersion);
		if (string.IsNullOrEmpty(nameWithVersion))
		{
			return nameWithVersion;
		}
		string result = nameWithVersion;
		var versionMarker = nameWithVersion.LastIndexOf(' ');
		if (versionMarker > 0)
		{
			if (versionMarker < result.Length)
			{
				result = nameWithVersion.Substring(0, versionMarker);
			}
		}
		log.DebugFormat("Return TrimVersion {0}", result);
		return result;
	}

	/// <summary>
	/// Each ';'-separated id is looked up as a member, and a found user contributes " UserName,".
	/// Unfound ids equal (ignoring case) to allMembersId or administratorsId become " &lt;All
	/// Members&gt;," or " Administrators,". Any other unfound id is dropped. Any exception is
	/// traced and yields an empty string. Example: "id1;id2" where id1 is user alice and id2 is
	/// unknown gives " alice".
	/// </summary>
	public static string GetMembersFromId(string emailTo, eIncidentTaskType actionType)
	{
		const string allMembersId = "BF2681E5-BC28-4E40-8A63-D3D56C3A68E8";
		const string administratorsId = "D21E806A-2B77-47C7-B68F-634D524F5544";
		try
		{
			if (string.IsNullOrEmpty(emailTo))
			{
				return string.Empty;
			}
			string[] emailsListID = emailTo.Split(';');
			StringBuilder usersList = new StringBuilder();

			foreach (string member in emailsListID)
			{
				UserManagement.DataContracts.ServiceUser.UserMonitorInfo userInfo = OrganizationManagerAdapter.OrganizationManager.GetMemberById(member);
				if (userInfo != null)
				{
					// Unsubscribed is checked first, so a user who is both unsubscribed and not
					// activated shows only "(Unsubscribed)".
					if (userInfo.IsEmailNotificationDisabled && actionType == eIncidentTaskType.Email)
						usersList.Append(" " + userInfo.UserName + "(Unsubscribed),");
					else if (!userInfo.IsActivated && actionType == eIncidentTaskType.Email)
						usersList.Append(" " + userInfo.UserName + "(Not activated),");
					else
						usersList.Append(" " + userInfo.UserName + ",");
				}
				else if (String.Equals(allMembersId, member, StringComparison.OrdinalIgnoreCase))
				{
					usersList.Append(" <All Members>,");
				}
				else if (String.Equals(administratorsId, member, StringComparison.OrdinalIgnoreCase))
				{
					usersList.Append(" Administrators,");
				}
			}
			// Only the trailing comma is trimmed; the leading space of each entry stays.
			return usersList.ToString().TrimEnd(',');
		}
		catch (Exception ex)
		{
			sxTrace.WriteEvent(TraceEventType.Error, "Error occurred during get member names." + sxEventLog.GetExceptionDescription(ex, true));
		}
		return string.Empty;
	}

	/// <summary>
	/// Unlike GetMembersFromId, the two group ids are checked before any lookup, and an unknown id
	/// is kept as written instead of being dropped. Users contribute their Mail value. Distinct
	/// removes repeats, so "a;a;x" with a's mail m and unknown x gives "m, x".
	/// </summary>
	public static string GetMemberEmails(string emailTo)
	{
		const string allMembersId = "BF2681E5-BC28-4E40-8A63-D3D56C3A68E8";
		const string administratorsId = "D21E806A-2B77-47C7-B68F-634D524F5544";
		try
		{
			if (string.IsNullOrEmpty(emailTo))
			{
				return string.Empty;
			}
			string[] emailsListID = emailTo.Split(';');
			List<string> usersList = new List<string>();

			foreach (string member in emailsListID)
			{
				if (String.Equals(member, allMembersId, StringComparison.OrdinalIgnoreCase))
				{
					usersList.Add("<All Members>");
				}
				else if (String.Equals(administratorsId, member, StringComparison.OrdinalIgnoreCase))
				{
					usersList.Add("Administrators");
				}
				else
				{
					UserManagement.DataContracts.ServiceUser.UserMonitorInfo userInfo = OrganizationManagerAdapter.OrganizationManager.GetMemberById(member);
					// if userInfo is null it probably means that the user doesn't exists.
					usersList.Add(userInfo is null ? member : userInfo.Mail);
				}
			}
			return string.Join(", ", usersList.Distinct());
		}
		catch (Exception ex)
		{
			sxTrace.WriteEvent(TraceEventType.Error, "Error occurred during get member emails." + sxEventLog.GetExceptionDescription(ex, true));
		}
		return string.Empty;
	}

	/// <summary>
	/// This is the collection key and the value GetKey returns; it is excluded from auditing.
	/// </summary>
	[IncludeIntoTriggersExport]
	[ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
	public string TriggerActionID {get;set;}		// action Guid

	/// <summary>
	/// TriggerActionTypeEnum below is a cast view over this same int, so setting either one changes
	/// both.
	/// </summary>
	[ConfigAttribute(AuditName = "Action Type", AuditValTranslator = typeof(EnumValTranslator<eIncidentTaskType>), AuditOnUpdate = true)]
	public Int32 TriggerActionType { get; set; }	// action type

	[IncludeIntoTriggersExport]
	public eIncidentTaskType TriggerActionTypeEnum { get { return (eIncidentTaskType) TriggerActionType; } set { TriggerActionType = (int)value; } }

	[ConfigAttribute(IsShouldAudit = false)]
	[IncludeIntoTriggersExport]
	public Int16 Disable {get;set;}

	[IncludeIntoTriggersExport]
	[ConfigAttribute(IsShouldAudit = false)]
	public bool IsCommon { get; set; }

	[ConfigElement(AuditName = "Action Properties", IsCollection = true)]
	[IncludeIntoTriggersExport]
	public KeyedConfigurationCollection<TriggerActionProperty> Properties { get; set; }

	[ConfigElement]
	[IncludeIntoTriggersExport]
	public TriggerActionResendBehavior ResendBehavior { get; set; }

	[IncludeIntoTriggersExport]
	[ConfigAttribute(IsShouldAudit = false)]
	public bool IsAddObjectNameToSubject { get; set; }

	[ConfigAttribute(IsShouldAudit = false)]
	[IncludeIntoTriggersExport]
	public bool IsAddTriggerNameToSubject { get; set; }

	/// <summary>
	/// Audited through ITemplateIdTranslator, which TemplateIdTranslator implements to show the
	/// template name.
	/// </summary>
	[ConfigAttribute(AuditName = "TemplateName", AuditValTranslator = typeof(ITemplateIdTranslator), IsShouldAudit = true)]
	[IncludeIntoTriggersExport]
	public string TemplateId { get; set; }

	public string GetKey()
	{
		return TriggerActionID;
	}

	/// <summary>
	/// Updates this instance and its existing Properties collection in place instead of replacing
	/// them. If either resend behaviour is null, the new one is taken, so a null in newAction
	/// clears it; otherwise it is synchronized member by member. IsCommon, the subject flags and
	/// the names are left untouched.
	/// </summary>
	public void Synchronize(TriggerAction newAction)
	{
		UpdateProperties(Properties, newAction.Properties);

		if (this.TriggerActionType != newAction.TriggerActionType)
			this.TriggerActionType = newAction.TriggerActionType;

		if (this.ResendBehavior == null || newAction.ResendBehavior == null)
			this.ResendBehavior = newAction.ResendBehavior;
		else
			this.ResendBehavior.Synchronize(newAction.ResendBehavior);

		if (this.Disable != newAction.Disable)
			this.Disable = newAction.Disable;

		if (this.TemplateId != newAction.TemplateId)
			this.TemplateId = newAction.TemplateId;
	}

	/// <summary>
	/// Removals are collected and applied after the first loop because removing from oldProperties
	/// while enumerating its Values would break the enumeration. Example: old {A, B} and new {B, C}
	/// gives B synchronized, C added and A removed, leaving {B, C}.
	/// </summary>
	private void UpdateProperties(KeyedConfigurationCollection<TriggerActionProperty> oldProperties, KeyedConfigurationCollection<TriggerActionProperty> newProperties)
	{
		//add new property or update existing
		List<TriggerActionProperty> propertiesForRemove = new List<TriggerActionProperty>();
		foreach (TriggerActionProperty actionProperty in oldProperties.Values)
		{
			TriggerActionProperty pNew;
			if (newProperties.TryGetValue(actionProperty.Name, out pNew))
			{
				actionProperty.Synchronize(pNew);
			}
			else
			{// remove property if it was deleted
				propertiesForRemove.Add(actionProperty);
			}
		}
		foreach (var property in newProperties.Values)
		{
			if (!oldProperties.ContainsKey(property.Name))
				oldProperties.Add(property);
		}
		foreach (var propertyForRemove in propertiesForRemove)
		{
			oldProperties.Remove(propertyForRemove.Name);
		}
	}

	/// <summary>
	/// A null argument does nothing. Unlike Synchronize, only values of properties already present
	/// here are copied: keys found only in customAction are ignored and none are removed.
	/// </summary>
	public void FillValidChangedField(TriggerAction customAction)
	{
		if(customAction == null) return;
		IncidentTriggerConfig.MergeCommonConfigurationElement<TriggerAction>(this, customAction);

		if (this.ResendBehavior == null)
			this.ResendBehavior = customAction.ResendBehavior;
		else
			IncidentTriggerConfig.MergeCommonConfigurationElement<TriggerActionResendBehavior>(this.ResendBehavior, customAction.ResendBehavior);

		foreach (string key in customAction.Properties.Keys)
		{
			TriggerActionProperty property;
			if (this.Properties.TryGetValue(key, out property))
			{
				property.Value = customAction.Properties[key].Value;
			}
		}
	}

    /// <summary>
    /// return a dictionary of all properties in the object
    /// </summary>
    /// <returns></returns>
    public sxSerializedDictionary<string, string> ConvertPropertiesToSerializedDictionary()
    {
        // Keyed by property name through the indexer, so a repeated name would keep the last
        // value.
        var sys = new sxSerializedDictionary<string, string>();
        foreach (var fields in Properties.Values)
        {
            sys[fields.Name] = fields.Value;
        }

        return sys;
    }
}

public class FilterNodeDescriptorTranslator : AuditValTranslator, IFilterNodeDescriptorTranslator
{
	public FilterNodeDescriptorTranslator(object conf) : base(conf)
	{ }

	/// <summary>
	/// When the owning object is an IncidentTriggerConfig, an IncidentTriggerModel or a
	/// DrillDownToCell with a non-empty TableName, field references are translated using that
	/// table's schema fields before formatting. Any exception returns the raw string.
	/// </summary>
	public override object GetVal(object val, object instance)
	{
		try
		{
			if (string.IsNullOrEmpty(val.ToString()))
			{
				return string.Empty;
			}
			if (instance is IncidentTriggerConfig)
			{
				string tableName = ((IncidentTriggerConfig)instance).TableName;
				if (!string.IsNullOrEmpty(tableName))
				{
					var fields = ZalriVioSchemaFactory.Schema.GetFields(tableName);
					val = FilterNodeDescriptor.TranslateFields(val.ToString(), fields);
				}
			}
			if (instance is global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel)
			{
				var tableName = (instance as global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel).TableName;
				if (!string.IsNullOrEmpty(tableName))
				{
					var fields = ZalriVioSchemaFactory.Schema.GetFields(tableName);
					val = FilterNodeDescriptor.TranslateFields(val.ToString(), fields);
				}
			}
			if (instance is DrillDownToCell)
			{
				string tableName = ((DrillDownToCell)instance).TableName;
				if (!string.IsNullOrEmpty(tableName))
				{
					var fields = ZalriVioSchemaFactory.Schema.GetFields(tableName);
					val = FilterNodeDescriptor.TranslateFields(val.ToString(), fields);
				}
			}
			return FilterNodeDescriptor.ToString(val.ToString());
		}
		catch
		{
			return val.ToString();
		}
	}

	/// <summary>
	/// Without an owning instance this overload returns an empty string; only the two-argument form
	/// produces filter text.
	/// </summary>
	public override object GetVal(object val)
	{
		return "";
	}
}

public class TemplateIdTranslator : AuditValTranslator, ITemplateIdTranslator
{
	private readonly Func<EmailTemplateManager> _emailManagerAccessor;
	public TemplateIdTranslator(Func<EmailTemplateManager> emailManagerAccessor) : base(null)
	{
		_emailManagerAccessor = emailManagerAccessor;
	}
	public override object GetVal(object val)
	{
		if(val == null){ return string.Empty; }
		try
		{
			var templateId = val.ToString();
			// The accessor is invoked on every call, so the manager is fetched at translation
			// time. A failed lookup throws into the catch below.
			return _emailManagerAccessor().GetTemplateById(templateId).Name;
		}
		catch
		{
			// it can be Guid or name of template
			return val.ToString();
		}
	}
}

public class FollowUpActionTranslator : AuditValTranslator, IFollowUpActionTranslator
{
	private IScheduleTranslator _scheduleTranslator;
	public FollowUpActionTranslator(IPublicConfiguration config, IScheduleTranslator scheduleTranslator ) : base( config)
	{
		_scheduleTranslator = scheduleTranslator;
	}
	/// <summary>
	/// Dispatches on the owning property's Name, not on the value. For names without their own case
	/// the property's stored Value is returned, not val.
	/// </summary>
	public override object GetVal(object val, object instance)
	{
		int enumVal = -1;
		var prop = instance as TriggerActionProperty;
		switch (prop.Name)
	{
		case "EmailTo":
			return TriggerAction.GetMembersFromId(val.ToString(), eIncidentTaskType.Email);
		case "EventType":
			// A failed parse leaves 0, and since the cast value is printed by enum ToString, "1"
			// gives "Error" while an unmatched number prints as digits.
			int.TryParse(val.ToString(), out enumVal);
			return ((EventLogEntryType)enumVal).ToString();
		case "EventId":
			return prop.Value;
		case "ScheduleID":
			// The null-conditional returns null when the schedule translator yields null.
			return _scheduleTranslator.GetVal(val)?.ToString();
		case "To":
		case "CC":
		case "Sound":
		default:
			return prop.Value;
		}
	}

	public override object GetVal(object val)
	{
		return "";
	}
}

public class ScheduleNameTranslator : AuditValTranslator
{
	public ScheduleNameTranslator(object conf) : base(conf)
	{ }

	/// <summary>
	/// Resolves the id through AlertsFactory.Current to the schedule configuration's FriendlyName.
	/// A missing schedule, a null configuration or any exception falls through to the raw id
	/// string, or to an empty string for null.
	/// </summary>
	public override object GetVal(object val, object instance)
	{
		try
		{
			string scheduleId = val?.ToString();
			if (string.IsNullOrEmpty(scheduleId))
			{
				return string.Empty;
			}
			IncidentSchedule schedule;
			if (AlertsFactory.Current.TryGetSchedule(scheduleId, out schedule))
			{
				var scchedukeConfig = schedule?.GetConfigItem();
				if (scchedukeConfig != null)
				{
					return scchedukeConfig.FriendlyName;
				}
			}
		}
		catch (Exception)
		{
		}
		return val != null ? val.ToString() : string.Empty;
	}

	public override object GetVal(object val)
	{
		// Performs no lookup: it only converts the value to a string, with null becoming empty.
		return val != null ? val.ToString() : string.Empty;
	}
}

}
