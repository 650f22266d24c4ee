/*
 * Checks whether a remote machine can host the agent, writing each step's outcome, progress and
 * message into a shared machine-setup item. TestPreRequisites drives the sequence. It first looks
 * for an agent already answering on the configured port; if one answers, it marks every test
 * skipped and the machine ready. Otherwise it runs ping, RPC, WMI and .NET Framework 4.8 checks in
 * that order, stopping at the first failure. Every probe goes through one tester built in the
 * constructor for the process control's remote machine and user context, and each protected
 * virtual step can be overridden on its own.
 */
using System;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CommonTypes;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A class for running the prerequisites test on remote machines.
    /// the test includes pining the remote machine, testing RPC and WMI availability and testing the .net environment on the machine
    /// </summary>
    public class AgentPrerequisiteTester
    {
        /// <summary>
        /// Supplies the remote machine name and user context, and the WMI query used to read the OS
        /// version after a failed .NET check.
        /// </summary>
        protected paProcessControl oProcessControl;
        /// <summary>
        /// Shared setup item that every step reads its flags from and writes test states, progress
        /// and description into; callers see the detailed results only through it.
        /// </summary>
        protected paMachineSetupItem oState;
        /// <summary>
        /// Performs the ping, RPC, WMI and .NET probes.
        /// </summary>
        protected paPreRequisitesTester oTester;
        /// <summary>
        /// Used only to detect an agent already reachable at the machine and port.
        /// </summary>
        protected IAgentChannelFactory channelFactory;

        public AgentPrerequisiteTester(paProcessControl processControl, paMachineSetupItem oState, IAgentChannelFactory channelFactory)
        {
            oProcessControl = processControl;
            this.oState = oState;
            oTester = new paPreRequisitesTester(processControl.sRemoteMachine, processControl.oUserContext);
            // Each probe made through the tester gets a five-second timeout.
            oTester.oTimeout = new TimeSpan(0, 0, 5);
            this.channelFactory = channelFactory;
        }

        /// <summary>
        /// Returns true when the machine is usable or the phase is skipped, and false at the first
        /// failed step. Progress phases 1 to 4 mark ping, RPC, WMI and .NET as each one passes. An
        /// OldVersionException rethrown by InitializePrerequisits is not caught here and reaches
        /// the caller.
        /// </summary>
        public virtual bool TestPreRequisites()
        {
            // Both conditions are needed to skip everything. With SkipPreRequisites set but Ping
            // not Skip, the ping still runs, while the RPC, WMI and .NET steps return true without
            // probing.
            if (oState.SkipPreRequisites && oState.Ping == eTestState.Skip)
            {
                oState.SetProgressByPhase(4);
                oState.Description = "Pre-requisites phase was skipped..";
                return true;
            }

            if (!InitializePrerequisits())
            {
                //when prerequisits fail, we cannot continue
                return false;
            }

            //version was ok (no exception was thrown last time)
            if (oState.bReady && oState.Success == eTestState.Success)
            {
                // The ready flag and the success state are set together when a running agent
                // answered, so none of the four tests probe a machine whose agent is already up.
                return true;
            }

            //first test : Ping
            if (!PrerequisitsPingTest())
            {
                return false;
            }

            oState.SetProgressByPhase(1);

            //second test : RPC
            if (!(PrerequisitsRPCTest()))
            {
                return false;
            }

            oState.SetProgressByPhase(2);

            //third test : WMI
            if (!(PrerequisitsWMITest()))
            {
                return false;
            }

            oState.SetProgressByPhase(3);

            //fourth test : DotNet Framework
            try
            {
                // Any exception thrown during the .NET check becomes a plain false instead of
                // leaving this method.
                if (!(PrerequisitsDotNetFrameworkTest()))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            oState.SetProgressByPhase(4);
            return true;
        }

        /// <summary>
        /// Returns true without probing when prerequisites are skipped, Version4 is already
        /// recorded, or the DotNet state is Skip. On a failed probe it also records the remote OS
        /// version. An empty tester message is read as the framework being absent and flags a .NET
        /// deployment, while a non-empty message is appended to the description. Success records
        /// Version4, so a later call returns at the second check.
        /// </summary>
        public virtual bool PrerequisitsDotNetFrameworkTest()
        {
            string msg = String.Empty;

            if (oState.SkipPreRequisites)
            {
                return true;
            }

            //framework 4 is already known to be present
            if (oState.FrameworkVersion == FrameworkVersion.Version4)
            {
                return true;
            }

            oState.Description = "Validating .Net Framework 4.8";
            if (oState.DotNet != eTestState.Skip)
            {
                if (!oTester.TestDotNet48(out msg))
                {
                    oState.DotNet = eTestState.Failed;
                    oState.OSVersion = GetOSVersion();
                    if (string.IsNullOrEmpty(msg))
                    {
                        oState.Description = "Missing .Net Framework 4.8.";
                        oState.Description += "\r\nZalriVio requires .Net Framework 4.8 in order to run.";
                        oState.IsDotNetDeployRequired = true;
                    }
                    else
                    {
                        oState.Description += "\r\n" + msg;
                    }

                    return false;
                }

                oState.FrameworkVersion = FrameworkVersion.Version4;
                oState.DotNet = eTestState.Success;
            }

            return true;
        }

        /// <summary>
        /// Records WMI as Failed with the tester's message, or as Success; the probe is bypassed
        /// entirely under SkipPreRequisites.
        /// </summary>
        protected virtual bool PrerequisitsWMITest()
        {
            if (oState.SkipPreRequisites)
            {
                return true;
            }

            string msg = null;
            oState.Description = "Validating WMI availability";
            if (!oTester.TestWMI(out msg))
            {
                oState.WMI = eTestState.Failed;
                oState.Description += "Error from WMI: " + msg;
                return false;
            }

            oState.WMI = eTestState.Success;

            return true;
        }

        /// <summary>
        /// Same pattern as the WMI step: Failed with the tester's message appended, or Success, and
        /// no probe under SkipPreRequisites.
        /// </summary>
        protected virtual bool PrerequisitsRPCTest()
        {
            if (oState.SkipPreRequisites)
            {
                return true;
            }

            string msg = null;
            oState.Description = "Validating RPC availability";
            if (!oTester.TestRPC(out msg))
            {
                oState.RPC = eTestState.Failed;
                oState.Description += ": " + msg;
                return false;
            }

            oState.RPC = eTestState.Success;
            return true;
        }

        /// <summary>
        /// Unlike the other steps it ignores SkipPreRequisites and is bypassed only when Ping is
        /// already Skip, as it is after a running agent is found.
        /// </summary>
        protected virtual bool PrerequisitsPingTest()
        {
            string msg = null;

            if (oState.Ping != eTestState.Skip)
            {
                oState.Description = "Ping test";
                //verify that we can ping the remote machine
                if (!oTester.TestPing(out msg))
                {
                    oState.Ping = eTestState.Failed;
                    oState.Description += ": " + msg;
                    return false;
                }

                oState.Ping = eTestState.Success;
            }

            return true;
        }

        /// <summary>
        /// Looks for an agent already listening on the configured port. Returns false only for a
        /// different-organization or DNS-resolve error, each recorded as an overall failure. Any
        /// other exception except OldVersionException is swallowed, and the method returns true so
        /// the normal tests follow.
        /// </summary>
        protected virtual bool InitializePrerequisits()
        {
            try
            {
                oState.CheckAborted();
                oState.Progress = 1;
                oState.Description = "Checking for existing ZalriVio agent";

                if (channelFactory.TryGetExistingConnectivity(oProcessControl.sRemoteMachine, oState.Port, out cuAgentInfo agentInfo))
                {
                    // Example: an agent reporting runtime 4 records Version4. Any value other than
                    // 2 or 4 throws, and that exception falls to the final empty catch, so the
                    // full tests run instead.
                    switch (agentInfo.RuntimeVersion)
                    {
                        case 2:
                            oState.FrameworkVersion = FrameworkVersion.Version2;
                            break;
                        case 4:
                            oState.FrameworkVersion = FrameworkVersion.Version4;
                            break;
                        default:
                            throw new NoDotNetException("Failed to query running agent .Net runtime is");
                    }

                    // The agent's framework value is cast to the flags enum and then stored as a
                    // short in FrameworkFlags.
                    eFrameworkVersionFlags frameworkflags = (eFrameworkVersionFlags) agentInfo.FrameWork;

                    // Setting these to Skip keeps later ping and .NET steps from probing this
                    // machine again.
                    oState.Ping = eTestState.Skip;
                    oState.Resolve = eTestState.Skip;
                    oState.RPC = eTestState.Skip;
                    oState.WMI = eTestState.Skip;
                    oState.DotNet = eTestState.Skip;
                    oState.SetProgressByPhase(5);


                    oState.FrameworkReleaseNumber = agentInfo.ReleaseNumber;
                    oState.FrameworkFlags = (short)frameworkflags;
                    oState.Description = "ZalriVio agent is already running";
                    oState.Success = eTestState.Success;
                    oState.SetProgressByPhase(7);
                    oState.bReady = true;
                    return true;
                }
            }
            catch (DifferentOrganizationException e)
            {
                oState.Description = e.Message;
                oState.Success = eTestState.Failed;
                return false;
            }
            catch (DnsResolveException e)
            {
                oState.Description = e.Message;
                oState.Success = eTestState.Failed;
                return false;
            }
            catch (OldVersionException e)
            {
                oState.Description = "Version mismatch (found " + e.VersionFound + ")";

                // Even with an outdated agent, RPC and WMI are probed directly, so the description
                // lists which of them are unavailable before the exception is rethrown past
                // TestPreRequisites.
                oState.RPC = eTestState.Waiting;
                oState.WMI = eTestState.Waiting;

                string msg;
                if (oTester.TestRPC(out msg))
                {
                    oState.RPC = eTestState.Success;
                }
                else
                {
                    oState.Description += ", No RPC";
                }

                if (oTester.TestWMI(out msg))
                {
                    oState.WMI = eTestState.Success;
                }
                else
                {
                    oState.Description += ", No WMI";
                }

                throw e;
            }
            catch (Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// Reads the remote OS version over WMI and discards the query's message. Any exception
        /// yields version 1.0, so the caller always gets a value.
        /// </summary>
        private Version GetOSVersion()
        {
            try
            {
                return oProcessControl.GetOSVersionUsingWMI(out var msg);
            }
            catch (Exception)
            {
                return new Version(1, 0);
            }
        }
    }
}
