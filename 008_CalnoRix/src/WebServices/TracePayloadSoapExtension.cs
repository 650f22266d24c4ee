/*
 * Writes the XML of SOAP requests and responses to timestamped text files in a Messages folder
 * beside the application's web.config. Initialize reads an on/off flag and a list of method names
 * to skip from the local machine registry, and both message handlers check these before writing.
 * The incoming handler logs before handing the message to the base class, while the outgoing
 * handler hands it on first and logs afterwards. Errors while writing a trace file go to the log
 * and are not rethrown.
 */
using libSecureStream;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Services.Protocols;
using System.Xml;

namespace CalnoRix.WebServices
{   /// <summary>
    /// Soap extension to dump http request and response messages to disk
    /// </summary>
    public class TracePayloadSoapExtension : SoapExtensionBase
    {   //
        //  Private members
        //
        private string sOutputDir;
        /// <summary>
        /// Tracing is on by default; only a registry Enabled value other than 1 turns it off.
        /// </summary>
        private bool bEnabled = true;
        /// <summary>
        /// Matching ignores case, so listing "GetData" also skips "getdata".
        /// </summary>
        private HashSet<string> ignorableMethodNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        public TracePayloadSoapExtension()
        {
        }

        public override void Initialize(object initializer)
        {   base.Initialize(initializer);

            // The key is opened read-only, and when it is missing the defaults stay in place.
            using (RegistryKey hKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ConfigurationService\Trace", false))
            {
                if (hKey != null)
                {
                    try
                    {
                        bEnabled = Convert.ToInt32(hKey.GetValue("Enabled", 1)) == 1;
                        // The cast expects a multi-string value; any other type throws, and the
                        // catch keeps whatever was read before it.
                        string[] ignore = (string[])hKey.GetValue("Ignore", null);
                        if (ignore != null)
                            ignorableMethodNames.AddMany(ignore);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets the outputdirectory where the logs are located by trying to resolve the running directory.
        /// </summary>
        /// <returns></returns>
        private string GetOutDir()
        {
            // The directory is resolved on the first call and cached for every later message.
            if (!string.IsNullOrEmpty(sOutputDir))
                return sOutputDir;

            // This needs HttpContext.Current, so it only works while a request is being served; an
            // empty result falls back to C:\temp.
            var path = HttpContext.Current.Server.MapPath("web.config");
            if (!string.IsNullOrEmpty(path))
                sOutputDir = Path.GetDirectoryName(path);
            else
                sOutputDir = "C:\\temp";

            return sOutputDir;
        }

        protected override void ProcessIncomingMessage(XmlDocument doc, SoapMessage message)
        {   if (!bEnabled) return;

            try
            {
                if (ignorableMethodNames.Contains(message.MethodInfo.Name))
                    return;

                // The name joins a millisecond timestamp, the method name, "Request" and the
                // stream length, so two calls in the same millisecond differ only if their lengths
                // differ.
                string filename = string.Format("{0}-{1}-{2}-{3}.txt", DateTime.Now.ToString("yyyyMMdd.HHmmss.fff"), message.MethodInfo.Name, "Request", systemStream.Length);
                var directory = GetOutDir();

                if (!Directory.Exists(directory + @"\Messages"))
                {
                    var directoryInfo = SecureStream.CreateDirectory(directory + @"\Messages");
                }

                SecureStream.WriteAllText(string.Format(directory + @"\Messages\{0}", filename), XmlDocumentStringBuilder(doc).ToString());
            }
            catch (Exception ex)
            {
                log.Error("Failed to log trace data on soap processing.", ex);
            }
            base.ProcessIncomingMessage(doc, message);
        }

        /// <summary>
        /// Processes the outgoing responses, logs the message and forwards the message.
        /// </summary>
        /// <param name="doc">The XML doc.</param>
        /// <param name="message">The soap message.</param>
        protected override void ProcessOutgoingMessage(XmlDocument doc, SoapMessage message)
        {
            // Base processing runs before the enabled check, so responses are passed on even when
            // tracing is off.
            base.ProcessOutgoingMessage(doc, message);
            if (!bEnabled) return;

            try
            {
                if (ignorableMethodNames.Contains(message.MethodInfo.Name))
                    return;

                // Responses use the proxy stream's length, while requests use the system stream's
                // length.
                string filename = string.Format("{0}-{1}-{2}-{3}.txt", DateTime.Now.ToString("yyyyMMdd.HHmmss.fff"), message.MethodInfo.Name, "Response", proxyStream.Length);
                var directory = GetOutDir();

                if (!Directory.Exists(directory + @"\Messages"))
                {
                    var directoryInfo = SecureStream.CreateDirectory(directory + @"\Messages");
                }

                SecureStream.WriteAllText(string.Format(directory + @"\Messages\{0}", filename), XmlDocumentStringBuilder(doc).ToString());
            }
            catch (Exception ex)
            {
                log.Error("Failed to log trace data on soap processing.", ex);
            }
        }

        /// <summary>
        /// Converts the XML document to a string.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        StringBuilder XmlDocumentStringBuilder(XmlDocument document)
        {
            var sb = new StringBuilder();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "  ";
            writerSettings.NewLineChars = "\r\n";
            // Line breaks inside text content are also rewritten as CRLF, matching the two-space
            // indented layout.
            writerSettings.NewLineHandling = NewLineHandling.Replace;

            XmlWriter writer = XmlWriter.Create(sb, writerSettings);
            try
            {
                document.Save(writer);
            }
            finally
            {
                // Disposing the writer flushes the pending XML into sb before it is returned.
                if (writer != null) writer.Dispose();
            }
            return sb;
        }
    }
}
