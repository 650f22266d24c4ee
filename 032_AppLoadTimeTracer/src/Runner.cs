/*
 * Command-line verbs, dispatched by the CLAP parser through their Verb attributes, host the tracer
 * service, talk to a running host as a client, stop it, or drive the tracer directly for testing.
 * Each verb that starts the driver or host runs its work inside DoUnderDriverLock, which holds a
 * machine-wide named mutex so that only one process at a time uses the driver. InitService opens a
 * TracerHost and blocks on hostClosedEvent until that host closes. The client verbs reach such a
 * host through TracerServiceClient. Exceptions from the verbs end in OnError.
 */
using CLAP;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using AppLoadTimeTracer;
using Tracing.Support;

namespace AppLoadTimeTracer
{
    class Runner
    {
        /// <summary>
        /// Manual-reset, so once the host's Closed handler sets it, the WaitOne in InitService
        /// returns even if Closed fired before the wait began.
        /// </summary>
        private EventWaitHandle hostClosedEvent = new ManualResetEvent(false);
        /// <summary>
        /// The Global\ prefix makes the name shared across all sessions on the machine, so a
        /// service and a console test in different sessions still exclude each other.
        /// </summary>
        string driverMutex = @"Global\AppLoadTimeTracerDriver";

        /// <summary>
        /// Thrown by DoUnderDriverLock when the mutex isn't obtained in time; InitService catches
        /// it to record AlreadyRunning before rethrowing.
        /// </summary>
        class ServiceAlreadyRunningException : Exception
        {
            public ServiceAlreadyRunningException() : base("The tracer driver is already in use")
            {
            }
        }

        static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the driver lock for the whole life of the host, waiting at most 10 seconds to get
        /// it. When id is non-empty, the registry value named id under ServiceLoadedRegKey is set
        /// to Loaded or AlreadyRunning, so the process that launched this one can read how startup
        /// went.
        /// </summary>
        [Verb(Description = "Init the tracer driver, and start the pipe host", Aliases ="service")]
        void InitService(string id, bool keepRunning = false)
        {
            try
            {
                log.Debug("Initing tracer");
                DoUnderDriverLock(() =>
                {
                    Runner.log.Debug("Initing host");
                    var host = new TracerHost();
                    // Registered before Open so that a close happening right after opening still
                    // releases the wait below.
                    host.Closed += (o, e) =>
                    {
                        hostClosedEvent.Set();
                    }; // signal the wait handle when the service closes
                    host.Open();
                    Runner.log.Debug("Host opened");
                    Console.WriteLine("Service id: " + id);
                    if (!string.IsNullOrEmpty(id))
                        Registry.SetValue(TracerServiceInfo.ServiceLoadedRegKey, id, "Loaded");
                    Console.WriteLine("Service started, waiting for all channels to close, or a close request");
                    // With keepRunning false, a timer checks once whether any client is connected;
                    // if none is and the host is still Opened, it closes the host, which in turn
                    // sets hostClosedEvent.
                    if (!keepRunning)
                    {
                        // Close the service after 20 seconds if nobody connects
                        var whenToClose = new Timer(o =>
                        {
                            if (host.CurrentConnections == 0)
                            {
                                if (host.State == CommunicationState.Opened)
                                {
                                    Report("No connections received for 20 seconds, closing");
                                    host.Close();
                                }
                            }
                        });
                        // A due time of 20 s with a period of -1 ms (infinite) makes the callback
                        // run exactly once.
                        whenToClose.Change(TimeSpan.FromSeconds(20), TimeSpan.FromMilliseconds(-1));
                    }
                    // This thread waits here while still owning the mutex; the lock is released
                    // only after the host has closed.
                    hostClosedEvent.WaitOne();
                    Runner.log.Debug("Host closed");
                    Console.WriteLine("Closed");
                }, TimeSpan.FromSeconds(10));
            }

            catch (ServiceAlreadyRunningException)
            {
                if (string.IsNullOrEmpty(id) == false)
                    Registry.SetValue(TracerServiceInfo.ServiceLoadedRegKey, id, "AlreadyRunning");
                throw;
            }
            catch (Exception e)
            {
                // Stores the failure text under the id value, then rethrows so that OnError
                // reports it.
                Registry.SetValue(TracerServiceInfo.ServiceLoadedRegKey, id, "Error: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Subscribes to a running host and prints each load-time and timeout event raised on the
        /// callback, while the main thread waits in ReadLine until Enter is pressed.
        /// </summary>
        [Verb(Description = "Open a pipe to the tracer service and report events locally", Aliases = "l")]
        void Listen()
        {
            Console.WriteLine("Connecting to service. Press Enter at any time to close the connection");
            var callback = new Callback();
            callback.LoadTimeMeasured += (e) => Console.WriteLine($"Process {e.ProcessID} loaded, load time: {e.LoadTimeMs}");
            callback.TimeoutReached += (e) => Console.WriteLine($"Process {e.ProcessID} timed-out, timeout definition: {e.TimeoutDefinitionMs}");
            var driverClient = new TracerServiceClient(callback);
            driverClient.Suscribe();


            Console.ReadLine();
            driverClient.Close();
        }

        /// <summary>
        /// Asks the running host for its LoadTimeFullConfig and prints it as indented JSON, or the
        /// word Empty when the host returns null.
        /// </summary>
        [Verb(Description = "Displays the current config", Aliases = "c")]
        void GetCurrentConfig()
        {
            Console.WriteLine("Connecting to service");
            var callback = new Callback();
            callback.LoadTimeMeasured += (e) => Console.WriteLine($"Process {e.ProcessID} loaded, load time: {e.LoadTimeMs}");
            var driverClient = new TracerServiceClient(callback);

            Console.WriteLine("Retreiving config...");
            var config = driverClient.GetCurrentConfig();

            var configJson = config != null ? JsonConvert.SerializeObject(config, Formatting.Indented) : "Empty";
            Console.WriteLine("Current config: " + configJson);

            driverClient.Close();
        }

        /// <summary>
        /// Stops in three stages, each one wrapped so that its failure doesn't skip the next: ask
        /// the host to stop over the pipe, kill the other processes running this executable, then
        /// stop the driver directly. A CommunicationException from the remote call is reported as
        /// stopped, not as an error.
        /// </summary>
        [Verb(Description = "Stop the driver and the pipe host hosted in another process", Aliases = "stop,sr")]
        void StopRemoteService()
        {
            try
            {
                Console.WriteLine("Calling Stop on remote service");
                using (var driverClient = new TracerServiceClient(new Callback(), TimeSpan.FromSeconds(3)))
                    driverClient.StopTracing();
                // Gives the remote process a moment to shut down before the kill pass below.
                System.Threading.Thread.Sleep(1000);
                Console.WriteLine("Remote service stopped");
            }
            catch (EndpointNotFoundException)
            {
                Console.WriteLine("Remote service not running");
            }
            catch (CommunicationException)
            {
                Console.WriteLine("Remote service stopped");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            try
            {
                Console.WriteLine("Killing tracer processes");
                var processFilename = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
                // Killing the other copies also ends their ownership of the driver mutex, since a
                // mutex's ownership ends when its owning process exits.
                var otherTracerProcesses = GetOtherTracerProcesses();
                try
                {
                    otherTracerProcesses.ForEach(p =>
                    {
                        Console.WriteLine($"Killing process {p.Id}");
                        p.Kill();
                    });
                }
                catch
                {
                }
            }
            catch { }
            Console.WriteLine("Stopping driver");
            // Reached whatever the earlier stages did, so the driver is stopped whether or not a
            // host answered.
            TracerWrapper.Stop();
        }

        /// <summary>
        /// Uses WMI because it gives each process's executable path, then keeps those whose file
        /// name matches this one's, ignoring case and directory, minus the current process. A null
        /// path becomes an empty string and never matches. Each match is reopened by ID; one that
        /// has exited meanwhile makes GetProcessById throw and is dropped as null.
        /// </summary>
        private List<Process> GetOtherTracerProcesses()
        {
            var processFilename = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            var currentProcessID = Process.GetCurrentProcess().Id;

            Func<int, Process> getProcByID = id =>
            {
                try { return Process.GetProcessById(id); } catch { }
                return null;
            };
            using (var searcher = new ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process"))
            using (var objects = searcher.Get())
            {
                return objects.Cast<ManagementObject>()
                    .Select(o => new { ProcessID = (int)(uint)o["ProcessId"], Path = (string)o["ExecutablePath"] ?? "" })
                    .Where(p => Path.GetFileName(p.Path).Equals(processFilename, StringComparison.InvariantCultureIgnoreCase) && p.ProcessID != currentProcessID)
                    .Select(p => getProcByID(p.ProcessID))
                    .Where(p => p != null)
                    .ToList();
            }
        }

        /// <summary>
        /// Runs a TracerSession in this process using the default rules, Enabled set to true and a
        /// freshly constructed LocalLoadTimeConfig. The lock is taken without a timeout, so this
        /// waits as long as a running service holds it.
        /// </summary>
        [Verb(Description = "Test the tracer driver locally", Aliases = "testLocal,tr")]
        void TestLocally()
        {
            Func<int, string> getProcessName = id =>
            {
                try { return Process.GetProcessById(id)?.ProcessName; } catch { return null; }
            };
            TracerEventDelegate eventHandler = (int processID, int eventType, UIntPtr p) =>
            {
                // For Loaded and Timeout events, p carries a count of milliseconds, not an
                // address; a p of 1500 prints as 1500 ms.
                var e = (TracerEvent)eventType;
                var message = $"Process: {processID} ({getProcessName(processID)}), Event: {e}";
                if (e == TracerEvent.Loaded)
                    message += $", Load-time: {(int)(uint)p} ms";
                else if (e == TracerEvent.Timeout)
                    message += $", Timeout after: {(int)(uint)p} ms";
                Console.WriteLine(message);
            };
            TracerErrorDelegate errorHandler = (errorNumber, error) =>
            {
                Console.WriteLine($"Error {errorNumber}: {error}");
            };

            Console.WriteLine($"Initing tracing using default rules");

            DoUnderDriverLock(() =>
            {
                using (var tracer = new TracerSession(eventHandler, errorHandler))
                {
                    var config = CalnoRix.ZalriVio.AppLoadTimeMonitoringConfig.Default;
                    var fullConfig = new LoadTimeFullConfig()
                    {
                        Enabled = true,
                        AllRules = config.Rules,
                        LocalConfig = new LocalLoadTimeConfig(),
                        BrowserURLSettings = config.BrowserURLSettings
                    };
                    tracer.SetConfig(fullConfig);
                    tracer.Start(true);

                    Console.WriteLine($"Tracing started; press Enter to exit");
                    Console.ReadLine();

                    tracer.Stop();
                }
            });

            // Keeps both delegates referenced until tracing has stopped, so they cannot be
            // garbage-collected while the tracer may still call them.
            GC.KeepAlive(eventHandler);
            GC.KeepAlive(errorHandler);
        }

        /// <summary>
        /// Reads a configuration text file (by default Config.json beside the executable) and
        /// passes the text unchanged to TracerWrapper.Start. Here p in each event is read as the
        /// address of a string; any failure while reading it is swallowed, so one bad event doesn't
        /// end the output.
        /// </summary>
        [Verb(Description = "Test the tracer driver locally", Aliases = "testCore,tc")]
        void TestCoreLocally(string path = null)
        {
            if (string.IsNullOrEmpty(path))
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Config.json";

            Func<int, string> getProcessName = id =>
            {
                try { return Process.GetProcessById(id)?.ProcessName; } catch { return null; }
            };
            TracerEventDelegate eventHandler = (processID, eventType, p) =>
            {
                try
                {
                    var message = Marshal.PtrToStringAuto(new IntPtr((long)p.ToUInt64()));
                    Console.WriteLine($"Event Id {eventType}, message - {message}");

                }
                catch { }

            };
            TracerErrorDelegate errorHandler = (errorNumber, error) =>
            {
                Console.WriteLine($"Error {errorNumber}: {error}");
            };

            Console.WriteLine($"Initing tracing using default rules");

            // The file is read before the lock is taken, so a file that can't be read fails
            // without waiting on the mutex.
            string config = libSecureStream.SecureStream.ReadAllText(path);            

            DoUnderDriverLock(() =>
            {
                    // Stops any tracing already active before starting with this config.
                    TracerWrapper.Stop();
                    TracerWrapper.Start(config, eventHandler, errorHandler);

                    Console.WriteLine($"Tracing started; press Enter to exit");
                    Console.ReadLine();

                    TracerWrapper.Stop();
                
            });

            GC.KeepAlive(eventHandler);
            GC.KeepAlive(errorHandler);
        }

        /// <summary>
        /// Runs action while owning the mutex named by driverMutex. With no timeout it waits
        /// indefinitely (-1 ms); with one, such as the 10 s from InitService, it throws
        /// ServiceAlreadyRunningException if another process still owns the mutex when the time
        /// runs out. The finally releases the mutex even when action throws.
        /// </summary>
        void DoUnderDriverLock(Action action, TimeSpan? timeout = null)
        {
            using (var driverMutex = new Mutex(false, this.driverMutex))
            {
                if (!driverMutex.WaitOne(timeout ?? TimeSpan.FromMilliseconds(-1)))
                    throw new ServiceAlreadyRunningException();
                try
                {
                    action();   
                }
                finally
                {
                    driverMutex.ReleaseMutex();
                }
            }           
        }


        /// <summary>
        /// CLAP calls this with its generated help text; the Empty attribute also routes a run with
        /// no arguments here.
        /// </summary>
        [Help]
        [Empty]
        void Help(string help)
        {
            this.Report(help);
        }

        /// <summary>
        /// Receives exceptions from any verb, including those InitService rethrows, prints the full
        /// exception text and logs it as an error.
        /// </summary>
        [Error]
        void OnError(ExceptionContext ex)
        {
            string help = ex.Exception.ToString();
            this.Report(help);
            Runner.log.Error(ex.Exception);
        }

        /// <summary>
        /// Sends each message both to the console and to the log at Info level.
        /// </summary>
        void Report(string message)
        {
            Console.WriteLine(message);
            Runner.log.Info(message);
        }
    }
}
