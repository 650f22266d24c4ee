/*
 * Supplies external utility executables to actions that request them. When an action message asks
 * for the file, the handler reads the utility from a local folder, fetching it first if it is
 * absent. It serializes the bytes to XML text and posts the message back carrying the content and
 * its length, or an error. The Sysinternals subclass keeps utilities in a Sysinternals subfolder
 * and fetches missing ones over HTTPS from the Sysinternals download site.
 */
using System;
using System.IO;
using System.Net;
using libSecureStream;
using CalnoRix.General;
using Assert = System.Diagnostics.Debug;
using paCommon.Core.Artifactory;
using log4net;

namespace CalnoRix.ZalriVio.Instructions
{
    public abstract partial class ExternalUtilityEventHandler : ActionEventHandler
    {
        #region Variables
        /// <summary>
        /// Static, so a single lock is shared by every instance of every subclass; this serializes
        /// the checking, fetching and reading of utility files across parallel requests.
        /// </summary>
        protected static readonly object utilFileLock= new object();
        #endregion
        #region Constructors
        protected ExternalUtilityEventHandler() { }
        #endregion
        #region Methods
        /// <summary>
        /// Gets the directory to save the file
        /// </summary>
        protected virtual string GetDirectoryToSave()
        {
            // The base location is the persistent folder; subclasses may extend it.
            return Utils.PersistentFolder;
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag ret = base.CreateDefaultActionPropertyBag();
            try
            {
                ActionProperty prop = new ActionProperty("Message", ActionPropertyType.Error, false, "Message.");
                ret.AddOrEdit(prop);
                prop = new ActionProperty("length", ActionPropertyType.Number, false, "The length of the external file.");
                ret.AddOrEdit(prop);
                prop = new ActionProperty("errorException", ActionPropertyType.Error, false, "The error exception message.");
                ret.AddOrEdit(prop);
                // The property named after the utility is where the serialized file content is
                // written.
                prop = new ActionProperty(this.GetUtilityName(), ActionPropertyType.Number, false, "The utility name.");
                ret.AddOrEdit(prop);
            }
            catch (Exception x)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, String.Format("Unexpected error occurred during prepare default bag for External Utility worker.\r\nError: {0}", x.Message));
            }
            return ret;
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                base.OnMessageReceived(oMessage);
                // Only messages whose Message property equals SendMeFile, ignoring case, are
                // answered; any other message gets only the base handling.
                if (string.Compare(oMessage.GetProperty("Message") as string, "SendMeFile", true) == 0)
                {
                    InstructionFactory f = InstructionFactory.CreateFactory();
                    try
                    {
                        // For example, a utility named psShutdown in the Sysinternals subclass
                        // resolves to a path in the Sysinternals subfolder ending in
                        // psShutdown.exe.
                        string path = string.Format(@"{0}\{1}.exe", GetDirectoryToSave(), GetUtilityName());
                        byte[] retBytes = null;

                        // When opening and reading the utility for a machine, we lock, so that processes running in parallel will wait
                        // until the process that first opened, gets the file info and release to let them finish.
                        lock (utilFileLock)
                        {
                            if (!File.Exists(path))
                            {
                                // The existence check and the fetch share the lock, so only one
                                // request downloads a missing file.
                                ObtainMissingFile(path);
                            }

                            retBytes = SecureStream.ReadAllBytes(path);
                        }

                        int length = retBytes.Length;
                        // The byte count is taken before serialization, so length is the raw file
                        // size and not the length of the XML text.
                        string strBytes = Utils.XmlSerialize(retBytes);

                        oMessage.SetProperty(GetUtilityName(), strBytes);
                        oMessage.SetProperty("length", length);
                    }
                    catch (Exception x)
                    {
                        // A failed fetch or read is reported to the requester through
                        // errorException instead of being thrown.
                        oMessage.SetProperty("errorException", sxDebug.GetRecursiveException(x));
                    }
                    // The message is posted back whether or not the file was supplied.
                    f.PostActionMessage(oMessage);
                }
            }
            catch (Exception x)
            {
                // Any other failure is traced as an error and not rethrown.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during recieved message on external utility.\r\n" + sxEventLog.GetExceptionDescription(x, true));
            }
        }
        #endregion
    }

    public abstract class SysinternalsUtilityEventHandler : ExternalUtilityEventHandler
    {
        #region Constructors
        protected SysinternalsUtilityEventHandler() { }
        #endregion

        protected override void ObtainMissingFile(string path)
        {
            // Downloads the executable named after the utility over HTTPS into the given path.
            DownloadVersionUsingHttp(path, $"https://live.sysinternals.com/{this.GetUtilityName()}.exe");
        }

        protected string DownloadVersionUsingHttp(string path, string uri)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(uri);
                HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
                // Parsing throws when the response has no parseable Content-length header, and the
                // catch below wraps that error.
                var length = double.Parse(response.Headers.Get("Content-length"));

                FileInfo fileInfo = new FileInfo(path);
                // The target directory is created if it does not exist.
                if (!Directory.Exists(fileInfo.DirectoryName))
                    SecureStream.CreateDirectory(fileInfo.DirectoryName);

                using (Stream webStream = response.GetResponseStream())
                {
                    long progress = 0;
                    int bytesSize = 2048;
                    byte[] downBuffer = new byte[bytesSize];

                    using (FileStream fs = SecureStream.GetFileStream(path, FileMode.OpenOrCreate))
                    {
                        int bytes = 0;
                        // Copies the response in 2048-byte chunks until Read returns 0.
                        while ((bytes = webStream.Read(downBuffer, 0, bytesSize)) > 0)
                        {
                            fs.Write(downBuffer, 0, bytes);
                            progress += bytes;
                        }
                        fs.Close();
                    }
                }
            }
            catch (Exception x)
            {
                // Every failure is rethrown wrapped with the target path, so OnMessageReceived
                // reports it through errorException.
                throw new Exception(String.Format("Failed copying the file to: {0}{1}", path, "\r\n"), x);
            }
            return path;
        }

        protected override string GetDirectoryToSave()
        {
            string pfFolder = base.GetDirectoryToSave();
            // Creates the Sysinternals subfolder on first use, so later writes to it do not fail
            // on a missing directory.
            pfFolder += "\\Sysinternals";
            if (!Directory.Exists(pfFolder))
                SecureStream.CreateDirectory(pfFolder);
            return pfFolder;
        }

        public override object WriteMessageOut(UserOutputEventArgs e)
        {
            // Writing output reuses the message handling on the action itself and returns no
            // output object.
            OnMessageReceived(e.Action);
            return null;
        }
    }
}
