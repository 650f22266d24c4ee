/*
 * Runs connection tests for a set of Linux computer records, one chain of attempts per machine,
 * and reports the results through two events. Init must run first: it builds one TestResultEntry
 * per machine from that machine's connection spec and keychain credentials, and prepares the
 * connection item whose id and account name go into every test command. TestAlternatives then
 * registers all supplied alternatives for each machine in a new LinuxConnectionTestState and in
 * the shared priority map, and starts validation with the first one. Each completion callback
 * either starts the next alternative, stops, or reports a per-machine result, and OnTestsDone
 * fires once every entry is marked done.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.LinuxDC;
using CalnoRix.Configuration;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using paConsole.UI.Hypervisors;

namespace paConsole.UI.LinuxDC
{
    public class LinuxConnectionTestmanager
    {
        public delegate void TestResultEventHandler(object source, EventArgs args);

        public delegate void TestDoneEventHandler(object source, EventArgs args);

        protected static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so it serialises the per-machine setup loop across all instances of the manager,
        /// not only this one.
        /// </summary>
        private static readonly object locker = new object();
        private TestResultEventHandler myTestResultEvent;
        private TestDoneEventHandler myTestDoneEvent;
        private cuLinuxDCConnectionTreeItem LinuxDCConnectionTestItem;
        private paConsoleEngine myEngine;
        private KeyChainItem myKeyChainItem;
        /// <summary>
        /// One entry per machine record, keyed by its oGuid; the entries' TestDone flags decide
        /// when OnTestsDone may fire.
        /// </summary>
        private Dictionary<Guid, TestResultEntry> myTestResultEntry;
        private List<cuLinuxDCConnectionTreeItem> _connections;

        /// <summary>
        /// Maps a machine id to the alternatives registered for it that have not yet completed; a
        /// completion whose machine is missing from this map is ignored.
        /// </summary>
        private Dictionary<Guid, List<HypervisorConnectionSetup>> myAltPriorities =
            new Dictionary<Guid, List<HypervisorConnectionSetup>>();

        public event TestResultEventHandler OnTestResult
        {
            // Lock-free subscribe: combine with the handler just read and publish only if the
            // field still holds that value, otherwise retry, so concurrent add and remove calls
            // never lose a subscriber.
            add
            {
                TestResultEventHandler handler;
                TestResultEventHandler value2;
                do
                {
                    handler = myTestResultEvent;
                    value2 = (TestResultEventHandler)Delegate.Combine(handler, value);
                } while (Interlocked.CompareExchange(ref myTestResultEvent, value2, handler) != handler);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove.
            remove
            {
                TestResultEventHandler handler;
                TestResultEventHandler value2;
                do
                {
                    handler = myTestResultEvent;
                    value2 = (TestResultEventHandler)Delegate.Remove(handler, value);
                } while (Interlocked.CompareExchange(ref myTestResultEvent, value2, handler) != handler);
            }
        }

        public event TestDoneEventHandler OnTestsDone
        {
            add
            {
                TestDoneEventHandler handler;
                TestDoneEventHandler value2;
                do
                {
                    handler = myTestDoneEvent;
                    value2 = (TestDoneEventHandler)Delegate.Combine(handler, value);
                } while (Interlocked.CompareExchange(ref myTestDoneEvent, value2, handler) != handler);
            }
            remove
            {
                TestDoneEventHandler handler;
                TestDoneEventHandler value2;
                do
                {
                    handler = myTestDoneEvent;
                    value2 = (TestDoneEventHandler)Delegate.Remove(handler, value);
                } while (Interlocked.CompareExchange(ref myTestDoneEvent, value2, handler) != handler);
            }
        }

        private List<cuLinuxDCConnectionTreeItem> Connections
        {
            get { return _connections; }
            set { _connections = value; }
        }

        public LinuxConnectionTestmanager()
        {
            myTestResultEntry = new Dictionary<Guid, TestResultEntry>();
        }

        /// <summary>
        /// Must precede TestAlternatives, which reads LinuxDCConnectionTestItem and myKeyChainItem.
        /// Any exception is logged and swallowed, so a failure part-way through leaves only the
        /// machines processed up to that point.
        /// </summary>
        public void Init(paConsoleEngine engine, cuLinuxDCConnectionTreeItem connectionConfig,
            HypervisorConnectionAlternativesControl hypervisorAltControl, KeyChainItem keyChainItem,
            List<paLinuxComputerRecord> allMachinesToTest)
        {
            try
            {
                myEngine = engine;
                myKeyChainItem = keyChainItem;
                foreach (paLinuxComputerRecord machine in allMachinesToTest)
                {
                    var connectionSettings =
                        CreateLinuxConnectionSetting(machine, keyChainItem);
                    // A machine without a connection spec gets no entry, so it is never tested and
                    // does not hold back OnTestsDone.
                    if (connectionSettings == null)
                    {
                        continue;
                    }

                    var recordSource = new LinuxRecordSource(connectionSettings);
                    // When an oGuid repeats, the record source of its first machine is kept.
                    if (!myTestResultEntry.ContainsKey(machine.oGuid))
                    {
                        myTestResultEntry.Add(machine.oGuid, new TestResultEntry(recordSource));
                    }
                }

                // After this the list holds exactly one item, the testable connection item.
                Connections = new List<cuLinuxDCConnectionTreeItem>();
                LinuxDCConnectionTestItem =
                    GetTestableConnectionItem(connectionConfig);
                Connections.Clear();
                //Replace the cached connection details with the one we tested
                Connections.Add(LinuxDCConnectionTestItem);
            }
            catch (Exception ex)
            {
                log.Error($"LinuxConnectionTestManager Init failed: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Puts the machine id in the connection-id slot of the payload and invokes subscribers
        /// synchronously on the calling thread, which is a task completion callback.
        /// </summary>
        private void OnTestResultEvent(Guid connectionId, eTestState result, string errorDescription)
        {
            var testEventArgs = new LinuxConnectionTestResultEventArgs(connectionId, result, errorDescription);
            if (myTestResultEvent != null)
            {
                myTestResultEvent(this, testEventArgs);
            }
        }

        /// <summary>
        /// Takes the record's connection spec and overwrites its user and password with the
        /// keychain item's values, the password in clear text, then tags it as a Linux computer.
        /// </summary>
        private LinuxConnectionSettings CreateLinuxConnectionSetting(paLinuxComputerRecord linuxComputer,
            KeyChainItem cachedKeyChain)
        {
            var c = linuxComputer.CreateConnectionSpec() as LinuxConnectionSettings;
            c.User = cachedKeyChain.UserName;
            c.Password = cachedKeyChain.getClearTextPassword();
            c.ExtensionType = ExtensionTypes.LinuxComputer;
            return c;
        }


        /// <summary>
        /// With no configuration, yields a new connection item whose only connect-via entry is the
        /// local one; otherwise returns the result of ConfigManager.CloneElement.
        /// </summary>
        private cuLinuxDCConnectionTreeItem GetTestableConnectionItem(cuLinuxDCConnectionTreeItem configuration)
        {
            if (configuration == null)
            {
                var config = new cuLinuxDCConnectionTreeItem();
                config.FolderType = LinuxDCFolderType.Connection;
                config.ConnectVia =
                    new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
                config.ConnectVia.Add(HypervisorConnectViaSettings.CreateLocal());
                return config;
            }

            //Otherwise generate a copy of the configuration
            return ConfigManager.CloneElement(configuration);
        }

        public void TestAlternatives(IEnumerable<HypervisorConnectionSetup> alts)
        {
            //We want to run the same tests for every computer in the records (when not using a custom configuration)
            TestAlternariveConnectionOnMachines(alts);
        }

        /// <summary>
        /// This function tests a connection with the supplied alternatives (providers) as selected by the user
        /// or by pa-agent when trying to connect.
        /// It is run per machine
        /// </summary>
        /// <param name="alts">Selected alternatives for testing (Providers selected by the user)</param>
        private void TestAlternariveConnectionOnMachines(IEnumerable<HypervisorConnectionSetup> alts)
        {
            // Every machine is given the same list of alternatives; completion callbacks may
            // already be writing TestDone on these entries while the loop runs.
            foreach (var kvp in myTestResultEntry)
            {
                lock (locker)
                {
                    //We create a multiple connection request with the alternatives received from the user
                    var url = myTestResultEntry[kvp.Key].LinuxRecordSource.Settings
                        .Url;
                    // Passes false, so no command from this path asks for the version-mismatch
                    // check.
                    var connectCmd = CreateTestLinuxDCVmConnectionSettings(url, false);

                    //We then Create a testState for this machine - T
                    var currentTestState = new LinuxConnectionTestState();
                    HypervisorConnectionSetup showInforamtion = null;
                    // Every alternative enters the state's running pool and the priority map, but
                    // only the first one is started here; the others wait until a failure makes
                    // GetNextAlternative pick them. Concurrent = false is what lets a single
                    // success end the round.
                    foreach (var hcs in alts)
                    {
                        if (showInforamtion == null)
                        {
                            showInforamtion = hcs;
                        }

                        currentTestState.AddAlternative(hcs);
                        currentTestState.Concurrent = false;
                        currentTestState.UserConnectionTest = true;
                        currentTestState.MachineId = kvp.Key;
                        currentTestState.FinalResultReported = false;
                        AddAltsPriority(currentTestState.MachineId, hcs);
                    }

                    InvokeTestAlternativeConnectionCommand(connectCmd, currentTestState, showInforamtion);
                }
            }
        }

        private void AddAltsPriority(Guid machineId, HypervisorConnectionSetup hypSetup)
        {
            lock (myAltPriorities)
            {
                if (!myAltPriorities.ContainsKey(machineId))
                {
                    myAltPriorities.Add(machineId, new List<HypervisorConnectionSetup>());
                }

                myAltPriorities[machineId].Add(hypSetup);
            }
        }

        /// <summary>
        /// This function takes the alternatives (laucnhed by the user) and create a command
        /// </summary>
        private TestLinuxVmConnectionSettings CreateTestLinuxDCVmConnectionSettings(string url,
            bool checkXDVersionMismatch)
        {
            //We may sometimes test configuration on connections that are not currently configured
            //An example for such is passwords - when the user changes the password, we test connectivity - in that case
            //We don't have a configured connection - but we should have a testable connection config
            string guidString;
            // Without an ObjectGuid on the test item, a new random id is made on each call, so
            // each machine's command then carries a different ConnectionId.
            if (string.IsNullOrEmpty(LinuxDCConnectionTestItem.ObjectGuid))
            {
                guidString = Guid.NewGuid().ToString();
            }
            else
            {
                guidString = LinuxDCConnectionTestItem.ObjectGuid;
            }

            // The keychain is referenced by key and shared flag; the user name comes from the
            // connection item while the password comes from the keychain item.
            var pref = new SingleKeyChainPreference();
            pref.KeyChainId = myKeyChainItem.Key;
            pref.IsShared = myKeyChainItem.IsShared;

            var connectCmd = new TestLinuxVmConnectionSettings(pref)
            {
                ConnectionId = guidString,
                ExtensionType = ExtensionTypes.LinuxComputer,
                Url = url,
                User = LinuxDCConnectionTestItem.AccountName,
                Password = myKeyChainItem.getClearTextPassword(),
                CheckXDVersionMismatch = checkXDVersionMismatch
            };
            return connectCmd;
        }

        /// <summary>
        /// This function takes a command and the alternatives and Starts all the connections while waiting for the command to complete
        /// </summary>
        private void InvokeTestAlternativeConnectionCommand(TestLinuxVmConnectionSettings cmd,
            LinuxConnectionTestState machineTestState, HypervisorConnectionSetup one)
        {
            // Marks the alternative Waiting before the request is sent; nothing here blocks on the
            // returned task.
            one.eTestState = eTestState.Waiting;
            
            var configData = one.CreateConfigurationItem();
            var informationProvider = myEngine.GetProvider<IInformationSourceEngine>();
            var t = informationProvider.ValidateHypervisorConnectionSettings(cmd, configData,
                ExtensionTypes.LinuxComputer);
            
            // Holds the machine's state lock for the whole continuation, so completions for one
            // machine never interleave; a start of the next alternative happens while the lock is
            // still held.
            t.GetAwaiter().OnCompleted(() =>
            {
                lock (machineTestState)
                {
                    // A credentials failure removes entries from this map, and a completion that
                    // then finds no entry for its machine returns without reporting anything.
                    if (!myAltPriorities.ContainsKey(machineTestState.MachineId))
                    {
                        return;
                    }

                    myAltPriorities[machineTestState.MachineId].Remove(one);
                    // Runs only while no success has been recorded. In sequential mode, a
                    // credentials error empties the running pool and drops the priority entries
                    // keyed by those alternatives' ObjectGuids; the two agent-version errors stop
                    // the chain; any other error starts the alternative at index Priority + 1.
                    Action<Exception> errorHandlerFunc = (Exception ex) =>
                    {
                        one.eTestState = eTestState.Failed;
                        one.ErrorDescription = ex.Message;

                        //When we're not doing concurent checks - we don't have the first response
                        if (!machineTestState.Concurrent)
                        {
                            ExtensionConnectionException exConnection =
                                ex as ExtensionConnectionException;
                            //if the exception reason is invalid credentials
                            if (exConnection != null &&
                                exConnection.ErrorCode == ExtensionErrorReason.Crendentials)
                            {
                                List<Guid> remainingGuids =
                                    machineTestState.GetRemainingRequestsGuid(ex);
                                foreach (Guid g in remainingGuids)
                                {
                                    if (myAltPriorities.ContainsKey(g))
                                    {
                                        myAltPriorities[g].Clear();
                                        myAltPriorities.Remove(g);
                                    }
                                }
                            }
                            //We request new alternative only if it is not a sucessfull connection with missing data
                            else if (exConnection == null ||
                                     (exConnection != null &&
                                      (exConnection.ErrorCode !=
                                       ExtensionErrorReason.AgentVersionNotSupported &&
                                       (exConnection.ErrorCode !=
                                        ExtensionErrorReason.AgentVersionSupportedPartialData))))
                            {
                                //Since we finished this connection - it is time to see if we have more alternatives to check
                                HypervisorConnectionSetup next =
                                    machineTestState.GetNextAlternative(
                                        configData.Priority + 1);
                                // GetNextAlternative accepts only indexes 1 to Count-1. With three
                                // alternatives, a failed Priority of 0 runs index 1 next, while
                                // Priority 2 gives index 3, which returns null and ends the chain.
                                // The return exits only this handler, so the finally block and the
                                // reporting check below still run.
                                if (next != null)
                                {
                                    InvokeTestAlternativeConnectionCommand(cmd, machineTestState,
                                        next);
                                    return;
                                }
                            }
                        }
                    };
                    try
                    {
                        // t.Result rethrows a faulted task's error wrapped in AggregateException,
                        // which is caught below; only the first success is kept as FirstResponse.
                        ExtensionConnectionInfo connectionInfo = t.Result;
                        one.eTestState = eTestState.Success;
                        if (machineTestState.FirstResponse == null)
                        {
                            machineTestState.FirstResponse = connectionInfo;
                        }
                    }
                    catch (AggregateException ex)
                    {
                        // Errors that arrive after a success are not handled, so they set no
                        // Failed state and start no further alternative.
                        if (machineTestState.FirstResponse == null)
                        {
                            // Each inner exception goes through the handler, and returning true
                            // marks all of them handled so that Handle does not rethrow.
                            ex.Handle((innerException) =>
                            {
                                errorHandlerFunc(innerException);
                                return true;
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        if (machineTestState.FirstResponse == null)
                        {
                            errorHandlerFunc(ex);
                        }
                    }
                    finally
                    {
                        // Removes this alternative from the running pool whatever the outcome,
                        // which is what allows HasRunningTests to become false.
                        machineTestState.OnCommandCompleted(one);
                    }

                    //Set the test state to done only when we finished testing all the alternatives (that failed)
                    if (!machineTestState.HasRunningTests)
                    {
                        //Every machine is tested exactly one time  
                        if (!machineTestState.FinalResultReported)
                        {
                            // The reported outcome is that of the alternative that finished last.
                            // The flag latches only on Success or Failed, so a Waiting state can
                            // be reported again by a later completion; TestDone copies the same
                            // flag.
                            machineTestState.FinalResultReported =
                                ((one.eTestState == eTestState.Success) || (one.eTestState == eTestState.Failed));
                            OnTestResultEvent(machineTestState.MachineId, one.eTestState,
                                one.ErrorDescription);
                            if (myTestResultEntry.ContainsKey(machineTestState.MachineId))
                            {
                                myTestResultEntry[machineTestState.MachineId].TestDone =
                                    machineTestState.FinalResultReported;
                            }
                        }

                        // Called on every completion that leaves no running tests, but the done
                        // event fires only once all entries are done.
                        FireTestDoneEvent(machineTestState.MachineId);
                    }
                }
            });
        }

        private void FireTestDoneEvent(Guid machineToRegister)
        {
            //We dont want to fire the event before all the machines are tested

            if (IsTestingEnded())
            {
                if (myTestDoneEvent != null)
                {
                    myTestDoneEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns true when every entry is TestDone, which includes the case of no entries at all.
        /// </summary>
        private bool IsTestingEnded()
        {
            foreach (var kvp in myTestResultEntry)
            {
                if (kvp.Value.TestDone == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
