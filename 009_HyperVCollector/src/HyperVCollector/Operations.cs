/*
 * Controls virtual machines through WMI and the cluster host through PowerShell. The power-state
 * methods and Shutdown find a VM in the root\virtualization\v2 namespace by its escaped Name,
 * using the given credentials. They then call a WMI method and turn a nonzero return code into an
 * exception named after the matching enum member. The maintenance-mode methods run cluster cmdlets
 * in a new local runspace pool and rethrow the first error reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Embedded;

namespace HyperVCollector
{
    public class Operations
    {
        /// <summary>
        /// Holds every defined enum member, so a raw WMI return code cast to the enum can be
        /// checked; an undefined code is reported as UnknownError rather than a bare number.
        /// </summary>
        private static HashSet<RequestSateChangeResult> _validRequestSateChangeResults = new HashSet<RequestSateChangeResult>((IEnumerable<RequestSateChangeResult>)Enum.GetValues(typeof(RequestSateChangeResult)).Cast<RequestSateChangeResult>());
        private static HashSet<ShutdownResult> _validShutdownResults = new HashSet<ShutdownResult>((IEnumerable<ShutdownResult>)Enum.GetValues(typeof(ShutdownResult)).Cast<ShutdownResult>());
        private static string _wmiNamespace = @"root\virtualization\v2";

        public static void PowerOff(string vmID, string userName, string password)
        {
            RequestStateChange(vmID, 3, userName, password);
        }

        public static void PowerOn(string vmID, string userName, string password)
        {
            RequestStateChange(vmID, 2, userName, password);
        }

        public static void Shutdown(string vmID, string userName, string password)
        {
            // Escaping stops a quote or backslash in the ID from ending the WQL literal early;
            // only the first match is used.
            var vm = WmiHelpers.QueryWmiAsUser(@"select * from Msvm_ComputerSystem WHERE Name = '" + EscapeWqlString(vmID) + "'", _wmiNamespace, userName, password).FirstOrDefault();
            if (vm == null) throw new Exception("VM not found");

            var shutdownComponent = vm.GetRelated("Msvm_ShutdownComponent").Cast<ManagementObject>().FirstOrDefault();
            var inParams = shutdownComponent.GetMethodParameters("InitiateShutdown");
            inParams["Force"] = true;
            inParams["Reason"] = "Initiated by a ZalriVio user";
            var outParams = shutdownComponent.InvokeMethod("InitiateShutdown", inParams, null);
            var returnResult = (uint)outParams["ReturnValue"];

            // Zero means success; any other code throws.
            if (returnResult != 0)
            {
                var returnVal = (ShutdownResult)returnResult;
                if (!_validShutdownResults.Contains(returnVal))
                    returnVal = ShutdownResult.UnknownError;

                throw new Exception("An error occurred while shutting VM down: " + returnVal.ToString());
            }
        }

        public static void Reset(string vmID, string userName, string password)
        {
            RequestStateChange(vmID, 11, userName, password);
        }

		public static void EnableHostMaintainenceMode()
		{
			InitialSessionState iss = InitialSessionState.CreateDefault();
			using (PowerShell ps = PowerShell.Create())
			{
				using (RunspacePool pool = RunspaceFactory.CreateRunspacePool(iss))
				{
					// UseCurrentThread makes Invoke run on the calling thread and block until the
					// script ends; the pool must be opened and attached before Invoke.
					pool.ThreadOptions = PSThreadOptions.UseCurrentThread;
					pool.Open();
					ps.RunspacePool = pool;

					// The cmdlet runs inside a nested PowerShell invocation of a script block,
					// draining the node before pausing it.
					PSCommand cmd = ps.Commands.AddScript("PowerShell {Suspend-ClusterNode -Drain}");

					var results = ps.Invoke();
					// Only the first error record's exception is rethrown; later errors are not
					// surfaced.
					var errorStream = ps.Streams.Error.ReadAll();
					if (errorStream.Count() > 0)
					{
						throw errorStream.First().Exception;
					}

					var progressStream = ps.Streams.Progress.ReadAll();
					pool.Close();
				}
				ps.Stop();
			}
		}

		public static void DisableHostMaintainenceMode()
		{
			InitialSessionState iss = InitialSessionState.CreateDefault();
			using (PowerShell ps = PowerShell.Create())
			{
				using(RunspacePool pool = RunspaceFactory.CreateRunspacePool(iss))
				{
					pool.ThreadOptions = PSThreadOptions.UseCurrentThread;
					pool.Open();
					ps.RunspacePool = pool;

					// Same setup and error handling as the enable path, but resumes the node with
					// immediate failback.
					PSCommand cmd = ps.Commands.AddScript("PowerShell {Resume-ClusterNode -Failback Immediate}");

					var results = ps.Invoke();
					var errorStream = ps.Streams.Error.ReadAll();
					if (errorStream.Count() > 0)
					{
						throw errorStream.First().Exception;
					}

					var progressStream = ps.Streams.Progress.ReadAll();
					pool.Close();
				}

				ps.Stop();
			}
		}

		/// <summary>
		/// A nonzero result equal to TransitionStarted is accepted like zero; any other nonzero
		/// code throws.
		/// </summary>
		private static void RequestStateChange(string vmID, UInt16 requestedState, string userName, string password)
        {
            var vm = WmiHelpers.QueryWmiAsUser(@"select * from Msvm_ComputerSystem WHERE Name = '" + EscapeWqlString(vmID) + "'", _wmiNamespace, userName, password).FirstOrDefault();
            if (vm == null) throw new Exception("VM not found");

            var inParams = vm.GetMethodParameters("RequestStateChange");
            inParams["RequestedState"] = requestedState;

            var outParams = vm.InvokeMethod("RequestStateChange", inParams, new InvokeMethodOptions());
            var returnResult = (uint)outParams["ReturnValue"];
            if (returnResult != 0)
            {
                if((RequestSateChangeResult)returnResult != RequestSateChangeResult.TransitionStarted)
                {
                    var returnVal = (RequestSateChangeResult)returnResult;
                    if (!_validRequestSateChangeResults.Contains(returnVal))
                        returnVal = RequestSateChangeResult.UnknownError;

                    throw new Exception("An error occurred while changing VM state: " + returnVal.ToString());
                }
            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; the reverse order would double the
        /// added backslash, turning a'b into a\\'b instead of a\'b. Null passes through and
        /// concatenates as an empty literal.
        /// </summary>
        private static string EscapeWqlString(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
