/*
 * Defines plain in-memory records for a monitoring model: reported application errors and faults,
 * probe endpoints, the logs of probe runs, per-stage results, stage definitions and a
 * rule-to-endpoint link. Every class stores each value in a private field behind a get/set
 * property with no checks, so any value is kept exactly as given, including null. Each class has a
 * static Create method that fills only its required scalars. Strings, nullable ids, related
 * objects and lists are left at their defaults. Records refer to one another both by scalar id and
 * by object reference, and nothing here keeps the two in step.
 */
using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Holds one reported application error. It has the same fields as ApplicationFault, except
	/// that its timestamp is named ErrorReportedDate.
	/// </summary>
	public class ApplicationError
	{
		/// <summary>
		/// Sets only Id, SessionKey and ErrorReportedDate. Path, process name, version,
		/// description, browser names and MachineId stay null, and the Session and Machine
		/// references are not looked up from the keys, so a caller needing them must assign them.
		/// </summary>
		public static ApplicationError CreateApplicationError(long ID, System.Guid sessionKey, System.DateTimeOffset errorReportedDate)
		{
			var applicationError = new ApplicationError();
			applicationError.Id = ID;
			applicationError.SessionKey = sessionKey;
			applicationError.ErrorReportedDate = errorReportedDate;
			return applicationError;
		}

		private long _id;
		public long Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		private string _faultingApplicationPath;
		public string FaultingApplicationPath
		{
			get
			{
				return _faultingApplicationPath;
			}
			set
			{
				_faultingApplicationPath = value;
			}
		}

		private string _processName;
		public string ProcessName
		{
			get
			{
				return _processName;
			}
			set
			{
				_processName = value;
			}
		}

		/// <summary>
		/// Starts as the default Guid, the same value an unset Guid field would hold, so an
		/// instance built with new and no factory still reports a key rather than none; MachineId,
		/// being nullable, is the only id here that can be absent.
		/// </summary>
		private System.Guid _sessionKey = new Guid();
		public System.Guid SessionKey
		{
			get
			{
				return _sessionKey;
			}
			set
			{
				_sessionKey = value;
			}
		}

		private string _version;
		public string Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// new DateTimeOffset() is DateTimeOffset.MinValue with a zero offset; an instance made
		/// without the factory keeps that value until a date is assigned.
		/// </summary>
		private System.DateTimeOffset _errorReportedDate = new DateTimeOffset();
		public System.DateTimeOffset ErrorReportedDate
		{
			get
			{
				return _errorReportedDate;
			}
			set
			{
				_errorReportedDate = value;
			}
		}

		private string _browserNames;
		public string BrowserNames
		{
			get
			{
				return _browserNames;
			}
			set
			{
				_browserNames = value;
			}
		}

		/// <summary>
		/// Nullable, so an error can exist with no machine; it is stored apart from the Machine
		/// reference, and setting either one leaves the other unchanged.
		/// </summary>
		private System.Guid? _machineId;
		public System.Guid? MachineId
		{
			get
			{
				return _machineId;
			}
			set
			{
				_machineId = value;
			}
		}

		/// <summary>
		/// Assigning a Session does not update SessionKey, and changing SessionKey does not clear
		/// or replace this reference.
		/// </summary>
		private Session _session;
		public Session Session
		{
			get
			{
				return _session;
			}
			set
			{
				_session = value;
			}
		}

		private Machine _machine;
		public Machine Machine
		{
			get
			{
				return _machine;
			}
			set
			{
				_machine = value;
			}
		}
	}
}

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Holds one reported application fault, laid out like ApplicationError but with
	/// FaultReportedDate as its timestamp; the two types share no base class, so a field added to
	/// one is absent from the other.
	/// </summary>
	public class ApplicationFault
	{
		/// <summary>
		/// Like CreateApplicationError, only Id, SessionKey and FaultReportedDate are set; every
		/// other field, including both references, keeps its default.
		/// </summary>
		public static ApplicationFault CreateApplicationFault(long ID, System.Guid sessionKey, System.DateTimeOffset faultReportedDate)
		{
			var applicationFault = new ApplicationFault();
			applicationFault.Id = ID;
			applicationFault.SessionKey = sessionKey;
			applicationFault.FaultReportedDate = faultReportedDate;
			return applicationFault;
		}

		private long _id;
		public long Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		private string _faultingApplicationPath;
		public string FaultingApplicationPath
		{
			get
			{
				return _faultingApplicationPath;
			}
			set
			{
				_faultingApplicationPath = value;
			}
		}

		private string _processName;
		public string ProcessName
		{
			get
			{
				return _processName;
			}
			set
			{
				_processName = value;
			}
		}

		private System.Guid _sessionKey = new Guid();
		public System.Guid SessionKey
		{
			get
			{
				return _sessionKey;
			}
			set
			{
				_sessionKey = value;
			}
		}

		private string _version;
		public string Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		private System.DateTimeOffset _faultReportedDate = new DateTimeOffset();
		public System.DateTimeOffset FaultReportedDate
		{
			get
			{
				return _faultReportedDate;
			}
			set
			{
				_faultReportedDate = value;
			}
		}

		private string _browserNames;
		public string BrowserNames
		{
			get
			{
				return _browserNames;
			}
			set
			{
				_browserNames = value;
			}
		}

		private System.Guid? _machineId;
		public System.Guid? MachineId
		{
			get
			{
				return _machineId;
			}
			set
			{
				_machineId = value;
			}
		}

		private Session _session;
		public Session Session
		{
			get
			{
				return _session;
			}
			set
			{
				_session = value;
			}
		}

		private Machine _machine;
		public Machine Machine
		{
			get
			{
				return _machine;
			}
			set
			{
				_machine = value;
			}
		}
	}
}

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Describes one client that runs probes: its address, name and version, three timestamps, and
	/// two lists linking it to rules and to the logs it produced.
	/// </summary>
	public class ProbeEndPoint
	{
		/// <summary>
		/// All three dates are required and stored as passed, with no check that CreatedDate
		/// precedes ModifiedDate or LastActivity. ClientAddress, ClientName, Version and both lists
		/// stay null.
		/// </summary>
		public static ProbeEndPoint CreateProbeEndPoint(int ID, System.DateTimeOffset lastActivity, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
		{
			var probeEndPoint = new ProbeEndPoint();
			probeEndPoint.Id = ID;
			probeEndPoint.LastActivity = lastActivity;
			probeEndPoint.CreatedDate = createdDate;
			probeEndPoint.ModifiedDate = modifiedDate;
			return probeEndPoint;
		}

		private int _id;
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		private string _clientAddress;
		public string ClientAddress
		{
			get
			{
				return _clientAddress;
			}
			set
			{
				_clientAddress = value;
			}
		}

		private string _clientName;
		public string ClientName
		{
			get
			{
				return _clientName;
			}
			set
			{
				_clientName = value;
			}
		}

		private string _version;
		public string Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}

		private System.DateTimeOffset _lastActivity = new DateTimeOffset();
		public System.DateTimeOffset LastActivity
		{
			get
			{
				return _lastActivity;
			}
			set
			{
				_lastActivity = value;
			}
		}

		private System.DateTimeOffset _createdDate = new DateTimeOffset();
		public System.DateTimeOffset CreatedDate
		{
			get
			{
				return _createdDate;
			}
			set
			{
				_createdDate = value;
			}
		}

		private System.DateTimeOffset _modifiedDate = new DateTimeOffset();
		public System.DateTimeOffset ModifiedDate
		{
			get
			{
				return _modifiedDate;
			}
			set
			{
				_modifiedDate = value;
			}
		}

		/// <summary>
		/// The property is spelled ProbeRuleEndpoints while its field and element type use
		/// EndPoint. The list starts null, so code that adds to it must first assign a list.
		/// </summary>
		private System.Collections.Generic.List<ProbeRuleEndPoint> _probeRuleEndPoints;
		public System.Collections.Generic.List<ProbeRuleEndPoint> ProbeRuleEndpoints
		{
			get
			{
				return _probeRuleEndPoints;
			}
			set
			{
				_probeRuleEndPoints = value;
			}
		}

		/// <summary>
		/// Null until assigned, and entries added here are not checked against their own
		/// EndPointId.
		/// </summary>
		private System.Collections.Generic.List<ProbeLog> _probeLogs;
		public System.Collections.Generic.List<ProbeLog> ProbeLogs
		{
			get
			{
				return _probeLogs;
			}
			set
			{
				_probeLogs = value;
			}
		}
	}
}

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Records one probe run by an endpoint: when it started, whether it passed, an optional rule,
	/// application and session, and the per-stage ProbeResults.
	/// </summary>
	public class ProbeLog
	{
		/// <summary>
		/// Requires the endpoint id, the overall result and the PendingSessionMapping flag, but
		/// leaves SessionKey null. For example, CreateProbeLog(1, start, 7, true, true, now) yields
		/// EndPointId 7 with SessionKey, ProbeEndPoint and ProbeResults all null until assigned.
		/// </summary>
		public static ProbeLog CreateProbeLog(long ID, System.DateTimeOffset probeStartTime, int endPointId, bool probeLogResult, bool pendingSessionMapping, System.DateTimeOffset createdDate)
		{
			var probeLog = new ProbeLog();
			probeLog.Id = ID;
			probeLog.ProbeStartTime = probeStartTime;
			probeLog.EndPointId = endPointId;
			probeLog.ProbeLogResult = probeLogResult;
			probeLog.PendingSessionMapping = pendingSessionMapping;
			probeLog.CreatedDate = createdDate;
			return probeLog;
		}

		private long _id;
		public long Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		private string _userName;
		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		private System.DateTimeOffset _probeStartTime = new DateTimeOffset();
		public System.DateTimeOffset ProbeStartTime
		{
			get
			{
				return _probeStartTime;
			}
			set
			{
				_probeStartTime = value;
			}
		}

		/// <summary>
		/// Non-nullable, so every log names an endpoint by id even when the ProbeEndPoint reference
		/// is not set; it has the same int type as ProbeEndPoint.Id.
		/// </summary>
		private int _endPointId;
		public int EndPointId
		{
			get
			{
				return _endPointId;
			}
			set
			{
				_endPointId = value;
			}
		}

		/// <summary>
		/// Null when the run is tied to no rule; when set it sits beside the ProbeRule reference,
		/// which is assigned separately.
		/// </summary>
		private int? _ruleId;
		public int? RuleId
		{
			get
			{
				return _ruleId;
			}
			set
			{
				_ruleId = value;
			}
		}

		private System.Guid? _applicationId;
		public System.Guid? ApplicationId
		{
			get
			{
				return _applicationId;
			}
			set
			{
				_applicationId = value;
			}
		}

		private bool _probeLogResult;
		public bool ProbeLogResult
		{
			get
			{
				return _probeLogResult;
			}
			set
			{
				_probeLogResult = value;
			}
		}

		private bool _pendingSessionMapping;
		public bool PendingSessionMapping
		{
			get
			{
				return _pendingSessionMapping;
			}
			set
			{
				_pendingSessionMapping = value;
			}
		}

		/// <summary>
		/// Nullable here, although SessionKey is non-nullable on ApplicationError and
		/// ApplicationFault, so a log can exist before any session key is known.
		/// </summary>
		private System.Guid? _sessionKey;
		public System.Guid? SessionKey
		{
			get
			{
				return _sessionKey;
			}
			set
			{
				_sessionKey = value;
			}
		}

		private System.DateTimeOffset _createdDate = new DateTimeOffset();
		public System.DateTimeOffset CreatedDate
		{
			get
			{
				return _createdDate;
			}
			set
			{
				_createdDate = value;
			}
		}

		/// <summary>
		/// This reference and the ProbeRule, Session and Application references below are set
		/// independently of EndPointId, RuleId, SessionKey and ApplicationId, so code reading a
		/// related object must allow for null.
		/// </summary>
		private ProbeEndPoint _probeEndPoint;
		public ProbeEndPoint ProbeEndPoint
		{
			get
			{
				return _probeEndPoint;
			}
			set
			{
				_probeEndPoint = value;
			}
		}

		private ProbeRule _probeRule;
		public ProbeRule ProbeRule
		{
			get
			{
				return _probeRule;
			}
			set
			{
				_probeRule = value;
			}
		}

		private Session _session;
		public Session Session
		{
			get
			{
				return _session;
			}
			set
			{
				_session = value;
			}
		}

		private Application _application;
		public Application Application
		{
			get
			{
				return _application;
			}
			set
			{
				_application = value;
			}
		}

		/// <summary>
		/// Per-stage results of this run, null until assigned. Adding an item here does not fill in
		/// that item's ProbeLogId or ProbeLog back-reference.
		/// </summary>
		private System.Collections.Generic.List<ProbeResult> _probeResults;
		public System.Collections.Generic.List<ProbeResult> ProbeResults
		{
			get
			{
				return _probeResults;
			}
			set
			{
				_probeResults = value;
			}
		}
	}
}

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Outcome of one stage within a probe run: which stage it was, whether it passed, an optional
	/// log text, and the time taken stored as an int.
	/// </summary>
	public class ProbeResult
	{
		/// <summary>
		/// ProbeLogId is not a parameter and stays null, so a result built here belongs to no log
		/// until ProbeLogId or ProbeLog is set.
		/// </summary>
		public static ProbeResult CreateProbeResult(long ID, int stageId, bool stageResult, int stageTimeTaken, System.DateTimeOffset createdDate)
		{
			var probeResult = new ProbeResult();
			probeResult.Id = ID;
			probeResult.StageId = stageId;
			probeResult.StageResult = stageResult;
			probeResult.StageTimeTaken = stageTimeTaken;
			probeResult.CreatedDate = createdDate;
			return probeResult;
		}

		private long _id;
		public long Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// Uses the same long type as ProbeLog.Id but is nullable, so a result can exist with no
		/// parent log.
		/// </summary>
		private long? _probeLogId;
		public long? ProbeLogId
		{
			get
			{
				return _probeLogId;
			}
			set
			{
				_probeLogId = value;
			}
		}

		private int _stageId;
		public int StageId
		{
			get
			{
				return _stageId;
			}
			set
			{
				_stageId = value;
			}
		}

		private bool _stageResult;
		public bool StageResult
		{
			get
			{
				return _stageResult;
			}
			set
			{
				_stageResult = value;
			}
		}

		private string _stageLog;
		public string StageLog
		{
			get
			{
				return _stageLog;
			}
			set
			{
				_stageLog = value;
			}
		}

		private int _stageTimeTaken;
		public int StageTimeTaken
		{
			get
			{
				return _stageTimeTaken;
			}
			set
			{
				_stageTimeTaken = value;
			}
		}

		private System.DateTimeOffset _createdDate = new DateTimeOffset();
		public System.DateTimeOffset CreatedDate
		{
			get
			{
				return _createdDate;
			}
			set
			{
				_createdDate = value;
			}
		}

		/// <summary>
		/// Assigned separately from StageId, which holds the same int type as ProbeStage.Id;
		/// setting one does not update the other.
		/// </summary>
		private ProbeStage _probeStage;
		public ProbeStage ProbeStage
		{
			get
			{
				return _probeStage;
			}
			set
			{
				_probeStage = value;
			}
		}

		private ProbeLog _probeLog;
		public ProbeLog ProbeLog
		{
			get
			{
				return _probeLog;
			}
			set
			{
				_probeLog = value;
			}
		}
	}
}

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Names one stage that ProbeResult.StageId can point to, with ProbeResults listing the results
	/// recorded for that stage.
	/// </summary>
	public class ProbeStage
	{
		/// <summary>
		/// Only the id is set; Name and ProbeResults stay null.
		/// </summary>
		public static ProbeStage CreateProbeStage(int ID)
		{
			var probeStage = new ProbeStage();
			probeStage.Id = ID;
			return probeStage;
		}

		private int _id;
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		private System.Collections.Generic.List<ProbeResult> _probeResults;
		public System.Collections.Generic.List<ProbeResult> ProbeResults
		{
			get
			{
				return _probeResults;
			}
			set
			{
				_probeResults = value;
			}
		}
	}
}

namespace Cloud.Obrotro.Monitor.Model
{
	/// <summary>
	/// Links one ProbeRule to one ProbeEndPoint. It has no Id of its own, so the pair of RuleId and
	/// EndPointId is what tells entries apart, and nothing here stops the same pair from being
	/// created twice.
	/// </summary>
	public class ProbeRuleEndPoint
	{
		/// <summary>
		/// Both ids are required. The ProbeRule and ProbeEndPoint references stay null, and the new
		/// link is not added to any ProbeEndPoint's ProbeRuleEndpoints list.
		/// </summary>
		public static ProbeRuleEndPoint CreateProbeRuleEndPoint(int ruleId, int endPointId)
		{
			var probeRuleEndPoint = new ProbeRuleEndPoint();
			probeRuleEndPoint.RuleId = ruleId;
			probeRuleEndPoint.EndPointId = endPointId;
			return probeRuleEndPoint;
		}

		private int _ruleId;
		public int RuleId
		{
			get
			{
				return _ruleId;
			}
			set
			{
				_ruleId = value;
			}
		}

		private int _endPointId;
		public int EndPointId
		{
			get
			{
				return _endPointId;
			}
			set
			{
				_endPointId = value;
			}
		}

		private ProbeRule _probeRule;
		public ProbeRule ProbeRule
		{
			get
			{
				return _probeRule;
			}
			set
			{
				_probeRule = value;
			}
		}

		private ProbeEndPoint _probeEndPoint;
		public ProbeEndPoint ProbeEndPoint
		{
			get
			{
				return _probeEndPoint;
			}
			set
			{
				_probeEndPoint = value;
			}
		}
	}
}
