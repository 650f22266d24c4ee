using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Management;
using System.Security.Principal;
using System.Text;
using static CalnoRix.WTS.wtsHelperFunctions;

namespace CalnoRix.WTS
{
	/// <summary>
	/// a process running in a windows terminal services session
	/// </summary>
	public class wtsProcess
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="wtsProcess"/> class.
		/// </summary>
		/// <param name="iSessionID">The i session ID.</param>
		/// <param name="iPID">The i pid.</param>
		/// <param name="sName">Name of the s.</param>
		/// <param name="pSID">The psid.</param>
		public wtsProcess(int iSessionID, int iPID, string sName, IntPtr pSID)
		{
			// Session id, PID and name are fixed here and have no setters, so an instance always
			// describes one process in one session.
			sessionId = iSessionID;
			processId = iPID;
			bIsSuspeneded = false;

			// PID 0 is given a fixed display name whatever name was passed in, so callers may pass
			// null or empty for it.
			if (iPID == 0)
			{
				processName = "System Idle Process";
			}
			else
			{
				processName = sName;
			}

			// A null pointer leaves the SID null, so oSID can return null and callers must check
			// before resolving an account.
			if (pSID != IntPtr.Zero)
			{
				// The SecurityIdentifier copies the SID out of the pointer, so the caller may free
				// the native buffer once this constructor returns.
				sid = new SecurityIdentifier(pSID);
			}
		}

		/// <summary>
		/// Same rules as the other constructor, but it also records the machine; with the other
		/// constructor sMachine stays null.
		/// </summary>
		public wtsProcess(int iSessionID, int iPID, string sName, IntPtr pSID, string sMachine)
		{
			m_sMachine = sMachine;
			sessionId = iSessionID;
			processId = iPID;
			bIsSuspeneded = false;

			if (iPID == 0)
			{
				processName = "System Idle Process";
			}
			else
			{
				processName = sName;
			}

			if (pSID != IntPtr.Zero)
			{
				sid = new SecurityIdentifier(pSID);
			}
		}

		/// <summary>
		/// Information that is added as trace info when debugging
		/// </summary>
		/// <returns></returns>
		public string GetObjectInfo()
		{
			StringBuilder oInfo = new StringBuilder();
			oInfo.AppendLine(String.Format("Process Id: {0}", processId));
			oInfo.AppendLine(String.Format("Process Name: {0}", processName));
			// The return values of AppendLine are the same builder and are not used further.
			StringBuilder tmp = oInfo.AppendLine(String.Format("Session Id: {0}", sessionId));
			// The machine line is written even when no machine was given, and then shows an empty
			// value.
			StringBuilder tmp2 = oInfo.AppendLine(String.Format("Machine: {0}", m_sMachine));
			return oInfo.ToString();
		}

		/// <summary>
		/// Sets the start time.
		/// </summary>
		/// <param name="createTime">The create time.</param>
		public void SetCreateTime(DateTime createTime)
		{
			startTime = createTime;
		}

		/// <summary>
		/// Sets whether or not the process' PID is a service or not.
		/// </summary>
		/// <param name="isService"></param>
		public void SetIsService(bool isService)
		{
			m_bIsService = isService;
		}

		/// <summary>
		/// Sets the parent process identifier.
		/// </summary>
		/// <param name="parentProcessId">The parent process identifier.</param>
		public void SetParentProcessId(int parentProcessId)
		{
			// The int is stored in a nullable property, so ParentProcessId stays null only until
			// this is called.
			ParentProcessId = parentProcessId;
		}

		/// <summary>
		/// Sets the parent process name.
		/// </summary>
		/// <param name="parentProcessName">Name of the parent process.</param>
		public void SetParentProcessName(string parentProcessName)
		{
			ParentProcessName = parentProcessName;
		}

		/// <summary>
		/// Sets the process depth of this process in the process tree.
		/// </summary>
		/// <param name="processTreeDepth">The process tree depth.</param>
		public void SetProcessTreeDepth(int? processTreeDepth)
		{
			// Null means no depth in the process tree was set.
			ProcessTreeDepth = processTreeDepth;
		}

		/// <summary>
		/// Sets the published application root process identifier.
		/// </summary>
		/// <param name="publishedAppRootPID">The published application root pID.</param>
		public void SetPublishedAppRootPID(int? publishedAppRootPID)
		{
			// The flag is derived from the PID, so passing null clears both the PID and
			// IsPublishedApp together.
			PublishedAppRootPID = publishedAppRootPID;
			IsPublishedApp = publishedAppRootPID.HasValue;
		}

		/// <summary>
		/// Gets the session id.
		/// </summary>
		/// <value>
		/// The session id.
		/// </value>
		public int iSessionID
		{
			get
			{
				return sessionId;
			}
		}

		/// <summary>
		/// Gets the pid.
		/// </summary>
		/// <value>
		/// The pid.
		/// </value>
		public int iPID
		{
			get
			{
				return processId;
			}
		}

		/// <summary>
		/// Gets the process id of the parent of this process.
		/// </summary>
		/// <value>
		/// The process id of the parent of this process.
		/// </value>
		public int? ParentProcessId { get; private set; }

		/// <summary>
		/// Gets the name of the parent process.
		/// </summary>
		/// <value>
		/// The name of the parent process.
		/// </value>
		public string ParentProcessName { get; private set; }

		/// <summary>
		/// Gets the process tree depth.
		/// </summary>
		/// <value>
		/// The process tree depth.
		/// </value>
		public int? ProcessTreeDepth { get; private set; }

		/// <summary>
		/// Gets the published application root process identifier.
		/// </summary>
		/// <value>
		/// The published application root pID.
		/// </value>
		public int? PublishedAppRootPID { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is published application.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is published application; otherwise, <c>false</c>.
		/// </value>
		public bool IsPublishedApp { get; private set; }

		/// <summary>
		/// Process start time
		/// </summary>
		/// <value>
		/// The d start time.
		/// </value>
		public DateTime dtStartTime
		{
			get
			{
				return startTime;
			}
		}

		/// <summary>
		/// Gets the name of the s process.
		/// </summary>
		/// <value>
		/// The name of the s process.
		/// </value>
		public string sProcName
		{
			get
			{
				return processName;
			}
		}

		/// <summary>
		/// Gets the osid.
		/// </summary>
		/// <value>
		/// The osid.
		/// </value>
		public SecurityIdentifier oSID
		{
			get
			{
				return sid;
			}
		}

		/// <summary>
		/// Gets the machine of the Process object.
		/// </summary>
		/// <value>
		/// The machine.
		/// </value>
		public string sMachine
		{
			get
			{
				return m_sMachine;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [b is service].
		/// </summary>
		/// <value>
		///   <c>true</c> if [b is service]; otherwise, <c>false</c>.
		/// </value>
		public bool bIsService
		{
			get
			{
				return m_bIsService;
			}
		}

		/// <summary>
		/// Property gets/sets if the process is suspeneded
		/// </summary>
		/// <value>
		///   <c>true</c> if [b is suspeneded]; otherwise, <c>false</c>.
		/// </value>
		public bool bIsSuspeneded
		{
			get
			{
				return bSuspeneded;
			}
			set
			{
				bSuspeneded = value;
			}
		}

		/// <summary>
		/// session id of the process
		/// </summary>
		private int sessionId;

		/// <summary>
		/// id of the process
		/// </summary>
		private int processId;

		/// <summary>
		/// name of the process
		/// </summary>
		private string processName;

		/// <summary>
		/// sid of the process
		/// </summary>
		private SecurityIdentifier sid;

		/// <summary>
		/// computername of the process
		/// </summary>
		private string m_sMachine;

		/// <summary>
		/// The process start time
		/// </summary>
		private DateTime startTime;

		/// <summary>
		/// To identify whether the process is a service or not
		/// </summary>
		private bool m_bIsService = false;

		/// <summary>
		/// The b suspeneded
		/// </summary>
		private bool bSuspeneded;
	}
}
