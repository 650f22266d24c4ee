/*
 * Runs an external command as a hidden, windowless process with standard output and error
 * redirected, and reports each output line and the final exit status through the evntProcessOutput
 * event, with a flag that marks error text. The command-and-arguments constructor builds the
 * process, and Start launches it and then hands reading to a background thread that forwards
 * stdout lines first and stderr lines after them. The Exited handler turns the exit code into a
 * closing message. StopReading, Dispose, WaitForExit and Kill all act on the same shared process
 * and reader thread, and most members return a neutral value or do nothing while no process object
 * exists.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Threading;

namespace CalnoRix.General
{  
    //! Runs a command line programm and returns the output
    /*!
            \ingroup CalnoRixCommonLIB
            \brief Runs a command line programm and returns the output
    */
    public class CMDProcess
    {
        string _sCommand;
        string _sArgs;
        /// <exclude />
        public CMDProcess()
        {
            // This constructor prepares a hidden start with both output streams redirected but
            // sets no file name or arguments, so the caller fills those in through StartInfo
            // before calling Start.
            ProcessStartInfo p = new ProcessStartInfo();
            p.WindowStyle = ProcessWindowStyle.Hidden;
            p.CreateNoWindow = true;
            p.UseShellExecute = false;
            p.RedirectStandardError = true;
            p.RedirectStandardOutput = true;
            p.ErrorDialog = false;

            Object oObject = null;
            // The created Process comes back through the ref argument rather than the return
            // value, so it is cast from oObject; the returned MethodInfo is not used here.
            MethodInfo oMethodInfo = libSecureProcessRunner.SecureProcessRunner.CreateProcess(p, ref oObject, false);
            _oProcess = (Process)oObject;
            _oProcess.Exited += new EventHandler(_oProcess_Exited);
        }
        //! Initializes the command line process
        /*!
            1st parameter is the command line process and second parameter is the arguments of CMD
                \param Command The command line process
                \param Args the arguments for CMD
        */
        public CMDProcess(string Command, string Args)
        {
            this._sCommand = Command;
            this._sArgs = Args;
            CreateProcess();
        }

        Thread _thrdReadingOutput = null;
        Process _oProcess = null;
        bool _bProcessIsRunning = false;
        bool _bAbortReading = false;

        /// <exclude>
        public bool bRunning { get { return _bProcessIsRunning; } }
        //! delegate to send a standard output or error output of console application 
        public delegate void dlgProcessOutput(string text, bool error);
        //! event to catch standard output and and error output of running cmd.
        public event dlgProcessOutput evntProcessOutput;

        /// <summary>
        /// Raises evntProcessOutput only when a handler is attached; error is true for stderr lines
        /// and for failure messages.
        /// </summary>
        void OnProcessOutput(string text, bool error)
        {
            if (evntProcessOutput != null)
                evntProcessOutput(text, error);
        }
        /// <exclude>
        public ProcessStartInfo StartInfo
        {
            get
            {
                if (_oProcess == null) return null;
                return _oProcess.StartInfo;
            }
        }

        /// <exclude>
        public int ExitCode
        {
            get
            {
                // -1 stands for "no process"; otherwise the value is taken from the Process, which
                // only has an exit code once it has exited.
                if (_oProcess == null) return -1;
                return _oProcess.ExitCode;
            }
        }

        //! Starts the command line process
        /*!
            call this method to start the command line process
        */
        public void Start()
        {
            if (_oProcess == null) return;
            // Reading starts only when Process.Start reports that it started a process; otherwise
            // the running flag stays false and no reader thread is created.
            if (_oProcess.Start())
            {
                _bProcessIsRunning = true;
                ReadOutput();
            }
        }

        //! Creates the hidden process for the given command and arguments
        void CreateProcess()
        {
            // Shell execute is off so that both streams can be redirected, and the working
            // directory is copied from the current process's own start info.
            ProcessStartInfo p = new ProcessStartInfo()
            {
                FileName = _sCommand,
                CreateNoWindow = true,
                UseShellExecute = false,
                WorkingDirectory = Process.GetCurrentProcess().StartInfo.WorkingDirectory,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                ErrorDialog = false
            };
            // A null argument string leaves Arguments at its default instead of assigning null.
            if (_sArgs != null)
                p.Arguments = _sArgs;

            Object oObject=null;
            MethodInfo oMethodInfo= libSecureProcessRunner.SecureProcessRunner.CreateProcess(p, ref oObject, false);
            _oProcess = (Process)oObject;
            // Exited is only raised when EnableRaisingEvents is set, so it is turned on before the
            // handler is attached.
            _oProcess.EnableRaisingEvents = true;
            _oProcess.Exited += new EventHandler(_oProcess_Exited);
        }

        /// <exclude />
        public ProcessStartInfo oStartInfo
        {
            get
            {
                if (_oProcess != null)
                    return _oProcess.StartInfo;
                return null;
            }
        }

        /// <exclude />
        void _oProcess_Exited(object sender, EventArgs e)
        {
            try
            {
                int returncode = _oProcess.ExitCode;
                _bProcessIsRunning = false;
                string sMessage = "";
                // Any nonzero code, for example 3, produces "Process ended. Exit code 3" as error
                // output; zero produces the success message as normal output.
                if (returncode != 0)
                {

                    switch (1)
                    {
                        case (0):
                        default:
                            sMessage = "Process ended. Exit code " + returncode.ToString();

                            break;
                    }
                    OnProcessOutput(sMessage, true);
                }
                else
                {
                    sMessage = "Action finished successfuly.";                    
                    OnProcessOutput(sMessage, false);
                }
            }
            catch (Exception ex)
            {
                // Reading ExitCode can throw, and the failure is reported as error output with the
                // exception text instead of escaping the event handler.
                OnProcessOutput(string.Format("Could not determine if the process has exited successfuly. Error description: {0}", sxDebug.GetRecursiveException(ex)), true);
            }
        }

        void ReadOutput()
        {
            try
            {
                // Any earlier reader thread is stopped first so that only one thread reads the
                // streams at a time.
                if (_thrdReadingOutput != null)
                {
                    StopReading();
                }

                _thrdReadingOutput = new Thread(ReadProcessOutput);
                _thrdReadingOutput.Start();
            }
            catch { }

        }


        /// <summary>
        /// Runs on the reader thread. When no subscriber is attached, the buffered data is
        /// discarded and nothing is read.
        /// </summary>
        void ReadProcessOutput()
        {
            //discard buffered output if no delegates are connected
            if (evntProcessOutput == null)
            {
                _oProcess.StandardError.DiscardBufferedData();
                _oProcess.StandardOutput.DiscardBufferedData();
                return;
            }
            //sending output to delegates
            try
            {
                string sLine = "";
                // Standard output is read to its end before standard error, so error lines arrive
                // only after stdout closes or reading is aborted; a read failure silently ends
                // that loop.
                while (!_bAbortReading && (sLine = _oProcess.StandardOutput.ReadLine()) != null)
                {                    
                    OnProcessOutput(sLine, false);
                }
            }
            catch { }

            try
            {
                string sError = "";
                while (!_bAbortReading && (sError = _oProcess.StandardError.ReadLine()) != null)
                {
                    OnProcessOutput(sError, true);                    
                }
            }
            catch { }
        }

        //! Stops reading the command line output
        /*!
            call this method to stop displaying the output of the cmd
        */
        public void StopReading()
        {
            try
            {
                // Setting the flag lets both read loops leave at their next check; nothing in this
                // class clears it again, so later reads on this instance also stop at once.
                _bAbortReading = true;

                if (_thrdReadingOutput != null)
                {
                    // Polls every 20 ms for up to 2000 ms, which is about 100 checks, then aborts
                    // the thread if it still reports Running.
                    int timeout = 2000;
                    DateTime start = DateTime.Now;
                    while (_thrdReadingOutput.ThreadState == System.Threading.ThreadState.Running
                        && DateTime.Now.Subtract(start).TotalMilliseconds < timeout)
                    {
                        Thread.Sleep(20);
                    }
                    if (_thrdReadingOutput.ThreadState == System.Threading.ThreadState.Running)
                    {
                        _thrdReadingOutput.Abort();
                    }
                }
            }
            catch { }
        }
        /// <exclude />
        public void Dispose()
        {
            _oProcess.Dispose();
            this.StopReading();
        }

        /// <exclude />
        public void WaitForExit(int p)
        {
            if (_oProcess != null)
            {
                // Blocks for at most p milliseconds; whether the process exited in that time is
                // not passed on to the caller.
                bool bExited = _oProcess.WaitForExit(p);
            }
        }

        /// <exclude />
        public void Kill() {
            if (_oProcess != null)
            {
                _oProcess.Kill();
            }
        }

        /// <exclude />
        public bool HasExited
        {
            get
            {
                // With no process object, the process counts as exited.
                if (_oProcess == null)
                    return true;
                return _oProcess.HasExited;
            }
        }
        
    }
}
