/*
 * Decodes a Base64 internal session id into text using the system default encoding. It then scans
 * that text for two delimited values, the Windows session id and the machine GUID. The constructor
 * parses them once and exposes them read-only. Any decoding problem is logged and leaves both
 * values empty.
 */
using log4net;
using System;

namespace ZalriVio.Horizon.API.Rest
{
	public class InternalSessionDataAccessor
	{
		private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.InternalSessionDataAccessor");
		private string m_sessionInfo;
		private int iCurrent;
		private string sessionID;
		private string machineGuid;

		public InternalSessionDataAccessor(string internalSessionId)
		{
			m_sessionInfo = DecodeData(internalSessionId);
			InitiateData();
		}

		private void InitiateData()
		{
			iCurrent = 0;
			WindowsSessionId = GetData('/', '@');
			MachineGuid = GetData('=', ',');
		}

		/// <summary>
		/// The first argument marks the start and the second marks the end, and the search begins
		/// at iCurrent. For decoded text "a/7@b=g1," the two calls yield "7" and then "g1". A
		/// missing delimiter returns an empty string and leaves iCurrent unchanged.
		/// </summary>
		private string GetData(char tillIndicator,char fromIndicator)
		{
			int fromIndex = m_sessionInfo.IndexOf(tillIndicator, iCurrent);
			int tillIndex = m_sessionInfo.IndexOf(fromIndicator, fromIndex + 1);
			if (fromIndex >= 0 && tillIndex > fromIndex)
			{
				iCurrent = tillIndex;
				return m_sessionInfo.Substring(fromIndex + 1, tillIndex - fromIndex - 1);
			}
			return string.Empty;
		}

		public string MachineGuid
		{
			get
			{
				return machineGuid;
			}
			private set
			{
				machineGuid = value;
			}
		}

		public string WindowsSessionId
		{
			get
			{
				return sessionID;
			}
			private set
			{
				sessionID = value;
			}
		}

		private string DecodeData(string internalSessionId)
		{
			if (string.IsNullOrEmpty(internalSessionId))
			{
				m_log.Error("Empty session id and machine guid received");
				return string.Empty;
			}

			try
			{
				internalSessionId = internalSessionId.Trim();
				// Padded Base64 is a multiple of four characters long, so other lengths are
				// rejected before decoding.
				if (internalSessionId.Length == 0 || internalSessionId.Length % 4 != 0)
				{
					m_log.Error("Invalid session id and machine guid received");
					return string.Empty;
				}

				var content = Convert.FromBase64String(internalSessionId);

				return System.Text.Encoding.Default.GetString(content);
			}
			catch (Exception e)
			{
				m_log.Error($"Unable to define session id and machine guid from {internalSessionId}", e);
				return string.Empty;
			}
		}
	}
}
