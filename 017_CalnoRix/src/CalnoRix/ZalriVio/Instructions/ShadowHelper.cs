/*
 * Builds the launch data for shadowing a session from properties already stored on an action. The
 * constructor requires sessionId and machineFQDN and remembers the session type. GetShadowData
 * then takes one of two paths. For ICA it fills an ICA template, read from a file in the
 * persistent folder or taken from an embedded resource. Otherwise it builds RDP data from an
 * embedded RDP file, error flags read from the action and a check on the local session. A missing
 * template file is recreated from the embedded resource.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ShadowHelper
    {
        private readonly string _machineFQDN;
        private paAction _paAction;
        private readonly string _sessionType;
        /// <summary>
        /// Logger named after ShadowEventHandler, so its messages appear under that handler's name.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.ShadowEventHandler");

        public ShadowHelper(paAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Make sure all the data is there. 
            object oSessionID = action.GetProperty("sessionId");
            if (oSessionID == null)
            {
                throw new Exception("Argument session id is missing.");
            }

            _machineFQDN = action.GetProperty("machineFQDN") as string;
            if (string.IsNullOrEmpty(_machineFQDN))
            {
                throw new Exception("Argument machine FQDN is missing.");
            }

            // sessionType may be null; GetShadowData treats anything but "ica" as RDP.
            _sessionType = action.GetProperty("sessionType") as string;

            _paAction = action;
        }

        public ICAShadowData GetShadowData()
        {
            // Case-insensitive compare: "ICA" and "ica" take the ICA branch. "rdp", other text, or
            // null (which string.Compare orders before any string) go to RDP.
            if (string.Compare(_sessionType, "ica", true) == 0)
            {
                string content = this.GetICAContent(_machineFQDN, null);

                return new ICAShadowData
                {
                    sessionType = _sessionType,
                    osVersion = _paAction.GetProperty("osVersion") as string,
                    machineFQDN = _paAction.GetProperty("machineFQDN") as string,
                    fileContent = content

                };
            }
            else
            {
                RDPShadowData data = new RDPShadowData();

                // The single-app-mode flag is true if either the system or the policies variant is
                // set on the action.
                data.singleAppModeError = HasShadowError("systemSingleAppModeError", _paAction) || HasShadowError("policiesSingleAppModeError", _paAction);
                data.allowListError = HasShadowError("allowListError", _paAction);
                // isFromICA describes the session this process runs in, not the target session.
                data.isFromICA = IsConsoleFromICASession();
                data.fileContent = GetContent(_paAction);
                data.machineFQDN = _paAction.GetProperty("machineFQDN") as string;
                data.sessionType = _sessionType;
                data.shadowError = _paAction.GetProperty("shadowError") as string;

                return data;
            }
        }

        private static string GetContent(paAction performActionEventArgs)
        {
            // sessionId is checked again because this static method accepts any action.
            // Convert.ToInt32 turns a stored "7" into 7, which replaces every %sessionId% in the
            // RDP resource; a non-numeric value throws.
            object oSessionID = performActionEventArgs.GetProperty("sessionId");
            if (oSessionID == null)
            {
                throw new Exception("Argument session id is missing.");
            }

            int iSessionID = Convert.ToInt32(oSessionID);

            return FolderTreeSync.ClientResources.rc_rdp_file.Replace(
                      "%sessionId%"
                    , iSessionID.ToString()
                );
        }

        public string GetICAContent(string machineName, object sessionId)
        {
            // %CitrixServer% and then %SessionID% are replaced at every occurrence, with
            // case-sensitive matching.
            string template = GetTemplate();

            return template.Replace(
                      "%CitrixServer%",
                      machineName
                ).Replace(
                      "%SessionID%",
                      Convert.ToInt32(sessionId).ToString()
                );
        }

        private string GetTemplate()
        {
            string strTemplate = "";
            // The template lives under a fixed file name in Utils.PersistentFolder.
            string path = Utils.PersistentFolder + @"\TemplateICAFile.ica";

            // check, if the template ica file exists, otherwise create it from the printable version on the hard drive
            if (File.Exists(path))
            {
                // the file name exists, load it from the hard drive
                StreamReader filoStream = null;
                try
                {
                    filoStream = libSecureStream.SecureStream.GetStreamReader(path);
                    // read the text
                    strTemplate = filoStream.ReadToEnd();
                }
                catch (Exception ex)
                {
                    // A read error falls back to the embedded template and is logged, so it does
                    // not reach the caller.
                    strTemplate = defaultICAFileTemplate;
                    logger.Error("Unexpected error occurred.\r\n" + General.sxEventLog.GetExceptionDescription(ex, true));
                }
                finally
                {
                    if (filoStream != null)
                        filoStream.Close();
                }
            }
            else
            {
                // A missing file is recreated as ASCII from the embedded template, overwriting
                // rather than appending. WriteLine adds a trailing line break to the stored copy.
                // A write failure is only traced, and the embedded template is still returned.
                strTemplate = defaultICAFileTemplate;
                // write the text to the text file
                StreamWriter fileStream = null;
                try
                {
                    fileStream = libSecureStream.SecureStream.GetStreamWriter(path, false, Encoding.ASCII);
                    fileStream.WriteLine(strTemplate);
                }
                catch (Exception ex)
                {
                    General.sxTrace.WriteEvent(TraceEventType.Warning, "Remote Control", 0, "Failed to write the default ica template file to {0}.\r\n{1}", path, General.sxDebug.GetRecursiveException(ex));
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
            return strTemplate;
        }

        private string defaultICAFileTemplate
        {
            get
            {
                // Decoded as ASCII on every access, so any byte above 127 becomes '?'.
                byte[] resourceData = FolderTreeSync.ClientResources.TemplateICAFile;
                return System.Text.Encoding.ASCII.GetString(resourceData);
            }
        }

        public bool HasShadowError(string prop, paAction oAction)
        {
            // Convert.ToBoolean maps a missing (null) property to false and accepts true or
            // "True"; other text throws FormatException.
            return Convert.ToBoolean(oAction.GetProperty(prop));
        }

        public bool IsConsoleFromICASession()
        {
            General.OperatingSystemVersion currentVersion = General.OperatingSystemVersion.Current;
            string sessionName = Utils.GetSessionName();

            // On a non-workstation OS the answer rests only on the session name containing
            // lower-case "ica".
            if (currentVersion.OSProductType != General.OSProductType.Workstation)
            {
                //session name defines the VM type.
                return sessionName.Contains("ica");
            }

            // On a workstation, an "rdp" session name or a non-empty WTS client name rules out
            // ICA. Only then does a non-empty Citrix client name for the current process's session
            // return true.
            if (sessionName.Contains("rdp"))
            {
                return false;
            }

            int curSessionId = Process.GetCurrentProcess().SessionId;

            if (!string.IsNullOrEmpty(new SessionInfo(curSessionId).GetParameter(WTS_INFO_CLASS.WTSClientName)))
            {
                return false;
            }

            return !string.IsNullOrEmpty(Citrix.WFClient.GetSessionStringInfo(curSessionId, CalnoRix.ZalriVio.Citrix.WF_INFO_CLASS.WFClientName));
        }
    }

    /// <summary>
    /// RDP variant: adds the error flags, the local isFromICA result and the shadowError text to
    /// the common fields.
    /// </summary>
    public class RDPShadowData : ICAShadowData
    {
        public bool singleAppModeError { get; set; }
        public bool allowListError { get; set; }
        public bool isFromICA { get; set; }
        public string shadowError { get; set; }
    }

    /// <summary>
    /// Common data for both session types, used as-is for ICA.
    /// </summary>
    public class ICAShadowData
    {
        public string sessionType{ get; set; }
        public string osVersion { get; set; }
        public string fileContent { get; set; }
        public string machineFQDN { get; set; }
    }
}
