using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using CalnoRix.Core.CalnoRix.ClientMetrics;
using static CalnoRix.WTS.wtsHelperFunctions;

namespace CalnoRix.WTS
{
	/// <summary>
	/// One terminal services session as seen by the agent; most fields are plain storage filled in
	/// by the caller.
	/// </summary>
	public class wtsSession
	{
		/// <summary>
		/// CurrentTime starts as the UTC creation time of this object, while GetIdleTime measures
		/// against local time.
		/// </summary>
		public wtsSession()
		{
			CurrentTime = DateTime.UtcNow;
		}

		public SessionClientProtocolType SessionClientProtocolType { get; set; }

		/// <summary>
		/// The session data to be sent to the edge
		/// </summary>
		public string StrSessionDataToEdge;

		/// <summary>
		/// Gets or sets the i ID.
		/// </summary>
		/// <value>
		/// The i ID.
		/// </value>
		public int iID
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets or sets the name of the session.
		/// </summary>
		/// <value>
		/// The name of the session.
		/// </value>
		public string sSessionName
		{
			get { return sessionName; }
			set { sessionName = value; }
		}

		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		/// <value>
		/// The name of the user.
		/// </value>
		public string sUserName
		{
			get { return username; }
			set { username = value; }
		}

		/// <summary>
		/// Gets or sets the domain of the user.
		/// </summary>
		/// <value>
		/// The domain of the user.
		/// </value>
		public string sUserDomain
		{
			get { return userdomain; }
			set { userdomain = value; }
		}

		/// <summary>
		/// Gets or sets the active win URL.
		/// </summary>
		/// <value>
		/// The active win URL.
		/// </value>
		public string sActiveWinURL
		{
			get { return ActiveWinURL; }
			set { ActiveWinURL = value; }
		}

		/// <summary>
		/// Gets or sets the size of the FsLogix profile disk file in bytes, if the session uses FsLogix profile containers.
		/// </summary>
		/// <value>
		/// The size of the FsLogix profile disk file, in bytes.
		/// </value>
		public long? FsLogixProfileDiskFileSize
		{
			get
			{
				return fsLogixProfileDiskFileSize;
			}
			set
			{
				fsLogixProfileDiskFileSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the size in bytes of the FsLogix office container, if the session uses FsLogix office.
		/// </summary>
		/// <value>
		/// The size in bytes of the FsLogix office container.
		/// </value>
		public long? FsLogixOfficeDiskFileSize
		{
			get
			{
				return fsLogixOfficeDiskFileSize;
			}
			set
			{
				fsLogixOfficeDiskFileSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the user's preferred principal.
		/// </summary>
		/// <value>
		/// The name of the user's preferred principal.
		/// </value>
		public string UserPrincipalName
		{
			get
			{
				return userPrincipalName;
			}
			set
			{
				userPrincipalName = value;
			}
		}

		/// <summary>
		/// The mapped network drives of this session
		/// </summary>
		public Dictionary<String, NetworkDrivesSessionData> NetworkDrivesList
		{
			get
			{
				return networkDrivesList;
			}
			set
			{
				networkDrivesList = value;
			}
		}

		/// <summary>
		/// Gets or sets the connection state.
		/// </summary>
		/// <value>
		/// The connection state.
		/// </value>
		public WTS_CONNECTSTATE_CLASS eConnectState
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Gets or sets the application.
		/// </summary>
		/// <value>
		/// The application.
		/// </value>
		public string sApplication
		{
			get { return application; }
			set { application = value; }
		}

		/// <summary>
		/// The Client IP of the session
		/// </summary>
		internal CalnoRix_WTS_INFO_CLIENTADDRESS ClientIP
		{
			set
			{
				// Only family 2 (IPv4) is stored; any other family leaves the previous address,
				// which by default has family 0.
				if (value.iAddressFamily == 2)
				{
					clientIP = value;
				}
			}
		}

		/// <summary>
		/// True only after an IPv4 address has been assigned through ClientIP.
		/// </summary>
		public bool HasClientIP
		{
			get
			{
				return clientIP.iAddressFamily == 2;
			}
		}

		/// <summary>
		/// Gets or sets the o client IP address as IP object.
		/// </summary>
		/// <value>
		/// The o client IP.
		/// </value>
		public IPAddress oClientIP
		{
			get
			{
				// The address is built once and cached; later changes to ClientIP do not change it
				// unless oClientIP is set back to IPAddress.None.
				if (clientIPAddress == IPAddress.None)
				{
					if (clientIP.iAddressFamily == 2)
					{
						// The four IPv4 octets start at offset 2 of the raw buffer, so bytes 2..5
						// give the address; for example bytes {0,0,10,1,2,3} give 10.1.2.3.
						byte[] addressArr = new byte[4];
						addressArr[0] = clientIP.bAddress[2];
						addressArr[1] = clientIP.bAddress[3];
						addressArr[2] = clientIP.bAddress[4];
						addressArr[3] = clientIP.bAddress[5];
						clientIPAddress = new IPAddress(addressArr);
					}
					else
					{
						clientIPAddress = new IPAddress(new byte[4]);
					}
				}

				return clientIPAddress;
			}

			set
			{
				clientIPAddress = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of client.
		/// </summary>
		/// <value>
		/// The name of client.
		/// </value>
		public string sClientName
		{
			get { return clientName; }
			set { clientName = value; }
		}

		/// <summary>
		/// Gets or sets the p id of the CSRSS.
		/// </summary>
		/// <value>
		/// The p id of the CSRSS.
		/// </value>
		public int CsrssPid
		{
			get { return csrssPid; }
			set { csrssPid = value; }
		}

		/// <summary>
		/// Gets or sets the create time.
		/// </summary>
		/// <value>
		/// The create time.
		/// </value>
		public DateTime CreateTime
		{
			get { return createTime; }
			set { createTime = value; }
		}

		/// <summary>
		/// Gets or sets the connect time.
		/// </summary>
		/// <value>
		/// The connect time.
		/// </value>
		public DateTime ConnectTime
		{
			get { return connectTime; }
			set { connectTime = value; }
		}

		/// <summary>
		/// Gets or sets the disconnect time.
		/// </summary>
		/// <value>
		/// The disconnect time.
		/// </value>
		public DateTime DisconnectTime
		{
			get { return disconnectTime; }
			set { disconnectTime = value; }
		}

		/// <summary>
		/// Gets or sets the last input time.
		/// </summary>
		/// <value>
		/// The last input time.
		/// </value>
		public DateTime LastInputTime
		{
			get { return lastInputTime; }
			set { lastInputTime = value; }
		}

		/// <summary>
		/// Gets or sets the login time.
		/// </summary>
		/// <value>
		/// The login time.
		/// </value>
		public DateTime LoginTime
		{
			get { return loginTime; }
			set { loginTime = value; }
		}

		/// <summary>
		/// Gets or sets the current time.
		/// </summary>
		/// <value>
		/// The current time.
		/// </value>
		public DateTime CurrentTime
		{
			get { return currentTime; }
			set { currentTime = value; }
		}

		/// <summary>
		/// Gets or sets the station information.
		/// </summary>
		/// <value>
		/// The station information.
		/// </value>
		public WinstaInfo oWinStationInfo
		{
			get { return oWinstationInfo; }
			set { oWinstationInfo = value; }
		}

		/// <summary>
		/// Gets or sets the idle time.
		/// </summary>
		/// <value>
		/// The idle time.
		/// </value>
		public TimeSpan IdleTime
		{
			get { return idleTime; }
			set { idleTime = value; }
		}

		/// <summary>
		/// Gets the idle time.
		/// </summary>
		/// <returns></returns>
		public TimeSpan GetIdleTime()
		{
			DateTime t = LastInputTime;

			// A year at or before 1800 marks a last input time that was never set, such as
			// DateTime.MinValue, and gives zero idle time.
			if (t.Year > 1800)
			{
				DateTime t2;
				// Idle time is counted from the later of last input and login, so input left over
				// from before this login does not add to it.
				t2 = t >= LoginTime ? t : LoginTime;
				// DateTime.Now is local time, so LastInputTime and LoginTime must be local too or
				// the result is shifted by the UTC offset.
				calculatedIdleTime = DateTime.Now.Subtract(t2);
				return calculatedIdleTime;
			}
			else
			{
				return TimeSpan.FromMinutes(0);
			}
		}

		/// <summary>
		/// Gets or sets the client metric session data.
		/// </summary>
		/// <value>
		/// The client metric session data.
		/// </value>
		public ClientMetricsSessionData ClientMetricsData
		{
			get { return clientMetricsData; }
			set { clientMetricsData = value; }
		}

		/// <summary>
		/// The session id of the session
		/// </summary>
		private int id;

		/// <summary>
		/// The login username of a session
		/// </summary>
		private string username;

		/// <summary>
		/// The domain of the logged on used in the session
		/// </summary>
		private string userdomain;

		/// <summary>
		/// The name of the session
		/// </summary>
		private string sessionName;

		/// <summary>
		/// The size of the user profile disk, if the session uses FsLogix profile containers to provide profile management.
		/// </summary>
		private long? fsLogixProfileDiskFileSize;

		/// <summary>
		/// The size of the FsLogix office container, if the session uses FsLogix office.
		/// </summary>
		private long? fsLogixOfficeDiskFileSize;

		/// <summary>
		/// The user principal name of the session user
		/// </summary>
		private string userPrincipalName;

		/// <summary>
		/// The NetworkDrives mapped in this session
		/// </summary>
		private Dictionary<String, NetworkDrivesSessionData> networkDrivesList;

		/// <summary>
		/// The connection state of the session
		/// </summary>
		private WTS_CONNECTSTATE_CLASS state;

		/// <summary>
		/// The current default application for the session
		/// </summary>
		private string application;

		/// <summary>
		/// The client ip address
		/// </summary>
		private CalnoRix_WTS_INFO_CLIENTADDRESS clientIP;

		/// <summary>
		/// The client IP as IP object
		/// </summary>
		private IPAddress clientIPAddress = IPAddress.None;

		/// <summary>
		/// The clientname of the client connected to the session
		/// </summary>
		private string clientName;

		/// <summary>
		/// The process id of the csrss.exe 
		/// process running in the session
		/// </summary>
		private int csrssPid;

		/// <summary>
		/// The time the session was created
		/// </summary>
		private DateTime createTime;

		/// <summary>
		/// Name of the active application of the session.
		/// </summary>
		private string activeApp;

		/// <summary>
		/// Process identifier of the active application.
		/// </summary>
		private int iActiveAppPID;

		/// <summary>
		/// Title of the active window.
		/// </summary>
		private string ActiveWinTitle;

		/// <summary>
		/// URL shown in the active window.
		/// </summary>
		private string ActiveWinURL;

		/// <summary>
		/// Gets or sets the name of the active app.
		/// </summary>
		/// <value>
		/// The active application name.
		/// </value>
		public string sActiveApp
		{
			get { return activeApp; }
			set { activeApp = value; }
		}

		/// <summary>
		/// Gets or sets the process identifier of the active app.
		/// </summary>
		/// <value>
		/// The active application pid.
		/// </value>
		public int ActiveAppPID
		{
			get { return iActiveAppPID; }
			set { iActiveAppPID = value; }
		}

		/// <summary>
		/// Gets or sets the active win title.
		/// </summary>
		/// <value>
		/// The active win title.
		/// </value>
		public string sActiveWinTitle
		{
			get { return ActiveWinTitle; }
			set { ActiveWinTitle = value; }
		}

		/// <summary>
		/// The time the session was last connected
		/// </summary>
		private DateTime connectTime;

		/// <summary>
		/// The time the session was disconnected or detached
		/// </summary>
		private DateTime disconnectTime;

		/// <summary>
		/// The time of the last input received from a user session
		/// </summary>
		private DateTime lastInputTime;

		/// <summary>
		/// The login time of a user session
		/// </summary>
		private DateTime loginTime;

		/// <summary>
		/// The systemtime of the last query
		/// </summary>
		private DateTime currentTime;

		/// <summary>
		/// The winstation information
		/// </summary>
		private WinstaInfo oWinstationInfo;

		/// <summary>
		/// The idle time of a session
		/// </summary>
		private TimeSpan idleTime;

		/// <summary>
		/// The idle time last calculated by GetIdleTime
		/// </summary>
		private TimeSpan calculatedIdleTime;

		/// <summary>
		/// Client metrics data of the current session
		/// </summary>
		private ClientMetricsSessionData clientMetricsData;

		/// <summary>
		/// Gets a value indicating whether this instance is idle.
		/// </summary>
		/// <param name="idleTime">The idle time.</param>
		/// <param name="idleTimeIntervalInMinutes">The idle time interval in minutes.</param>
		/// <returns></returns>
		public bool IsIdle(TimeSpan idleTime, int idleTimeIntervalInMinutes)
		{
			// Only an active session can count as idle; disconnected or other states always return
			// false whatever the idle time.
			if (eConnectState != WTS_CONNECTSTATE_CLASS.WTSActive) return false;
			// The threshold is inclusive; with a threshold of 15, an idle time of exactly 15:00
			// minutes counts as idle.
			return idleTime.TotalMinutes >= idleTimeIntervalInMinutes;
		}

		/// <summary>
		/// Unlike the other overload, this ignores the connection state and uses the stored
		/// IdleTime, not GetIdleTime.
		/// </summary>
		public bool IsIdle(int threshold)
		{
			return IdleTime.TotalMinutes >= threshold;
		}

		/// <summary>
		/// The client address of a session as returned by the terminal services API
		/// </summary>
		internal struct CalnoRix_WTS_INFO_CLIENTADDRESS
		{
			/// <summary>
			/// The address family of the client address
			/// </summary>
			internal int iAddressFamily;

			/// <summary>
			/// The raw client address
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			internal byte[] bAddress;
		}
	}
}
