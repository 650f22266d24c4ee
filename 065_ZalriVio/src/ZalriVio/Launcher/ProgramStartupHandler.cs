/*
 * Sets up crash reporting for the console process: HandleStartup hooks an app-domain-wide handler
 * for unhandled exceptions, attaches assembly resolution, marks the execution context as Console
 * and records the calling thread as the main STA thread. When an unhandled exception arrives, the
 * handler builds a report (the list of open forms, then the full exception description), writes it
 * to Error.txt in a FatalError folder under InstructionFactory.PersistentFolder, and sends the
 * description to debug output. A failure while writing is wrapped, caught in the handler and
 * traced, so the handler itself never throws.
 */
using System;
using Microsoft.Win32;
using CalnoRix.General;
using CalnoRix.API;
using System.Windows.Forms;
using libAppExecute.Startup;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Instructions;
using log4net;
using System.Diagnostics;

namespace ZalriVio.Launcher
{
    /// <summary>
    /// This class serves us for init the basic log.
    /// <para>if we have a problem during the initialization of the console [for instance: if the console startup was done by the monitor] this is the wae that we use for create crash file.</para>
    /// </summary>
    class ProgramStartupHandler : StreightHandlerBase
    {
        #region ctor.
        /// <summary>
        /// basic ctor.
        /// </summary>
        public ProgramStartupHandler()
        {
        }
        #endregion

        #region Methods.
        public override void HandleStartup(string[] args)
        {
            // The handler is subscribed before the other setup steps, so an exception that goes
            // unhandled after this point, during or after startup, still reaches the crash writer.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Utils.AttachAssemblyResolve();
            paExecutionContext.CurrentContext = paContext.Console;
            // Whatever thread calls HandleStartup is recorded as the main STA thread, so this must
            // run on the UI thread.
            sxGeneralHelper.MainSTAThread = System.Threading.Thread.CurrentThread;
        }
        /// <summary>
        /// CurrentDomain_UnhandledException.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject may be a non-Exception object; in that case nothing is written
                // or output.
                Exception exception = e.ExceptionObject as Exception;
                if (exception != null)
                {
                    // The file is written before the debug output, so if writing fails, the catch
                    // below is reached and OutputDebugString is skipped.
                    WriteExpToFile(exception);
                    apiHelperFunctions.OutputDebugString(@"Unhandled Thread Exception: " + "\r\n" + sxEventLog.GetExceptionDescription(exception, true));
                }
            }
            catch(Exception exp)
            {
                // Only the outer message is traced here, so when WriteExpToFile fails the trace
                // shows its wrapper text, not the inner cause.
                if (exp != null) Trace.WriteLine("ERROR FROM ZALRIVIO CONSOLE. " + exp.Message);
            }
        }
        /// <summary>
        /// WriteExpToFile.
        /// </summary>
        /// <param name="e">exception.</param>
        private void WriteExpToFile(Exception e)
        {
            try
            {
                // The folder and file name are fixed, so every crash targets the same Error.txt
                // path.
                string logsFolderPath = InstructionFactory.PersistentFolder + @"\FatalError\";
                if (!System.IO.Directory.Exists(logsFolderPath)) libSecureStream.SecureStream.CreateDirectory(logsFolderPath);
                string fileName = logsFolderPath + "Error.txt";                
                using (System.IO.StreamWriter logWriter = libSecureStream.SecureStream.GetStreamWriter(fileName))
                {
                    logWriter.Write(generateCrashReportMessage(e));
                }
            }
            catch (Exception exp)
            {
                // Adds context to the failure; the exception is caught again in
                // CurrentDomain_UnhandledException.
                throw new Exception("Error during WriteExpToFile. ", exp);
            }
        }
        /// <summary>
        /// generateCrashReportMessage.
        /// </summary>
        /// <param name="exp">exception.</param>
        /// <returns>string</returns>
        private string generateCrashReportMessage(Exception exp)
        {
            string crashReportMessage = string.Empty;
            //
            crashReportMessage += "\r\nOpened Forms : \r\n---------------\r\n" + GetListOpenedForm() + "\r\n";
            //
            crashReportMessage += "\r\nUnhandled Thread Exception: " + "\r\n" + sxEventLog.GetExceptionDescription(exp, true) + "\r\n";
            //
            return crashReportMessage;
        }
        /// <summary>
        /// GetListOpenedForm.
        /// </summary>
        /// <returns></returns>
        private string GetListOpenedForm()
        {
            string formList = string.Empty;
            try
            {
                // Enumerating OpenForms can throw if forms open or close meanwhile; the catch
                // keeps the names gathered so far.
                foreach (Form form in Application.OpenForms)
                {
                    formList += form.ToString() + "\r\n";    
                }                
            }
            catch (Exception exp)
            {
                Trace.WriteLine("Error during GetListOpenedForm. " + sxDebug.GetRecursiveException(exp));
            }
            return formList;
        }
        #endregion
    }
}
