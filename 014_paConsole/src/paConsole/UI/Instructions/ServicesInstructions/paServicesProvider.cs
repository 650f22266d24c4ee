/*
 * Carries out service control on one remote machine (start, stop, pause, remove, restart, edit
 * properties and listing all services) by running ZalriVio instructions through a
 * ServicesProviderFactory against a paMachineRecord. Each operation takes the instruction's
 * default property bag and adds "opCode" and usually "serviceName". The synchronous path waits up
 * to ten seconds and unpacks the action's "response" property into an ActionResultValue or
 * ServiceData[]. The asynchronous path hands an AsyncOperationRequest to the factory without
 * waiting, and ParseResponse later turns a completed action into a result by reading its stored
 * opCode back. Communication breaks on the machine are re-raised as MachineUnavailable, and
 * Dispose unsubscribes and raises Disposed once.
 */
namespace paConsole.UI.Instructions.ServicesInstructions
{
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Instructions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using CalnoRix.ServicesDashboardShared;
    using Dashboards.Shared;
    using CalnoRix.ZalriVio.Client.Controllers;

    public class paServicesProvider : IServicesProvider, IDisposable, IDashboardProvider
    {
        /// <summary>
        /// Created on first read of oInstructionFactory and reused by every GetDefaultPropertyBag
        /// call.
        /// </summary>
        private InstructionFactory _instructionFactory;
        private paMachineRecord machine;
        private ServicesProviderFactory factory;
        private ProviderDescriptor machineDescriptor;
        /// <summary>
        /// Backing delegate for the Disposed event, updated only through the CompareExchange loops
        /// below.
        /// </summary>
        private EventHandler Disposed_;
        private EventHandler MachineUnavailable_;

        /// <summary>
        ///  The ZalriVio instruction handler
        /// </summary>     
	    public InstructionFactory oInstructionFactory
        {
            get
            {
                if (_instructionFactory == null)
                {
                    _instructionFactory = InstructionFactory.CreateFactory();
                }
                return _instructionFactory;
            }
        }
        /// <summary>
        /// Fires when object is disposed.
        /// </summary>
        public event EventHandler Disposed
        {
            add
            {

                // Lock-free add: read the current delegate, build the combined one, and swap it in
                // only if the field still holds what was read. If another thread changed it in
                // between, the loop retries with the new value, so no subscription is lost.
                for (; ; )
                {
                    var original = Disposed_;
                    var value2 = (EventHandler)Delegate.Combine(original, value);
                    if (System.Threading.Interlocked.CompareExchange(ref Disposed_, value2, original) == original)
                    {
                        break;
                    }
                }
            }
            remove
            {

                // Same retry loop for removal; removing a handler that is not subscribed leaves
                // the delegate as it was.
                for (; ; )
                {
                    var original = Disposed_;
                    var value2 = (EventHandler)Delegate.Remove(original, value);
                    if (System.Threading.Interlocked.CompareExchange(ref Disposed_, value2, original) == original)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Occurs when remote machine is unavailable
        /// </summary>
        public event EventHandler MachineUnavailable
        {
            add
            {

                // Same lock-free pattern as Disposed, applied to the MachineUnavailable delegate.
                for (; ; )
                {
                    var original = MachineUnavailable_;
                    var value2 = (EventHandler)Delegate.Combine(original, value);
                    if (System.Threading.Interlocked.CompareExchange(ref MachineUnavailable_, value2, original) == original)
                    {
                        break;
                    }
                }
            }
            remove
            {

                for (; ; )
                {
                    var original = MachineUnavailable_;
                    var value2 = (EventHandler)Delegate.Remove(original, value);
                    if (System.Threading.Interlocked.CompareExchange(ref MachineUnavailable_, value2, original) == original)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Serialises Dispose calls so the flag check and the Disposed notification happen once.
        /// </summary>
        object guardDispose = new object();

        public paServicesProvider(ServicesProviderFactory factory, paMachineRecord machine, ProviderDescriptor machineDescriptor)
        {
            this.factory = factory;
            this.machine = machine;
            this.machineDescriptor = machineDescriptor;
            // The machine's event now references this provider; Dispose removes the handler again.
            machine.CommunicationBroken += machine_CommunicationBroken;

        }

        void machine_CommunicationBroken(object sender, EventArgs e)
        {

            // Re-raised with this provider as sender, so listeners see the provider rather than
            // the machine record.
            FireMachineUnavailable();
        }

        //This function is only used for async operation updates.
        private void StartAsyncOperation(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string instructionId, ServiceProviderOperationCode code, ActionPropertyBag defaultBag)
        {
            // Stored as an int; ParseResponse converts the action's "opCode" back to the enum to
            // choose how to unpack the response.
            defaultBag.TrySetValue("opCode", Convert.ToInt32(code));
            // Returns without waiting; completion is tied to the request passed here.
            factory.RunInstruction(this, request, instructionId, machine, defaultBag);

        }


        private void StartAsyncOperation(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string instructionId, ServiceProviderOperationCode code, ActionPropertyBag defaultBag, string serviceName)
        {
            defaultBag.TrySetValue("serviceName", serviceName);
            StartAsyncOperation(request, instructionId, code, defaultBag);
        }

        private paAction StartOperation(string instructionId, ServiceProviderOperationCode code, ActionPropertyBag defaultBag)
        {
            defaultBag.TrySetValue("opCode", Convert.ToInt32(code));
            ZalriVioDashboardRequest request = factory.RunInstruction("f520b8e2-31ff-4ab5-b74e-d0487af64cf5", machine, defaultBag);
            // Blocks up to 10000 ms. On timeout the exception is turned into a failed
            // ActionResultValue by StartBasicOperation, but GetAllServices rethrows it.
            if (request.Wait(10000) == false)
            {
                throw new Exception("Request timeout.");
            }
            return request.Result;
        }

        private paAction StartOperation(string instructionId, ServiceProviderOperationCode code, ActionPropertyBag defaultBag, string serviceName)
        {
            defaultBag.TrySetValue("serviceName", serviceName);
            return StartOperation(instructionId, code, defaultBag);
        }

        /// <summary>
        /// Start an async operation that isn't triggered by a control method
        /// </summary>
        /// <param name="request"></param>
        /// <param name="instructionId"></param>
        /// <param name="code"></param>
        /// <param name="defaultBag"></param>
        /// <param name="serviceName"></param>
        private void StartBasicAsyncOperation(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string instructionId,
            ServiceProviderOperationCode code, ActionPropertyBag defaultBag, string serviceName)
        {
            defaultBag.TrySetValue("serviceName", serviceName);
            // The service name goes into the bag first, so the remote side and ParseResponse can
            // read it back from the action.
            StartBasicAsyncOperation(request, instructionId, code, defaultBag);
        }

        private void StartBasicAsyncOperation(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string instructionId,
            ServiceProviderOperationCode code, ActionPropertyBag defaultBag)
        {
            try
            {
                //Start a job directive with the respective operation code.
                StartAsyncOperation(request, instructionId, code, defaultBag);
            }
            catch (Exception ex)
            {
                // Exceptions raised while starting are only traced, not rethrown. The catch blocks
                // in the public *Async methods therefore see only exceptions thrown before this
                // point, such as those from building the property bag.
                Trace.WriteLine(string.Format("Async Operation with operation code {0} failed with the exception message : {1} ", code.ToString(), ex.Message));
            }
        }


        //Used for synchronous calls. Two parameters will set the service name if provided. The call simply waits for a data return
        private ActionResultValue StartBasicOperation(string instructionId, ServiceProviderOperationCode code, ActionPropertyBag defaultBag, string serviceName)
        {
            defaultBag.TrySetValue("serviceName", serviceName);
            ActionResultValue results = StartBasicOperation(instructionId, code, defaultBag);
            // Stamped after the call so that failure results also name the service they concern.
            results.ServiceName = serviceName;
            return results;

        }

        /// <summary>
        /// Has three failure paths, each returning IsSuccess = false rather than throwing: a start
        /// exception or timeout (recursive message), an action whose eResult is not Success (its
        /// sMessage), and an exception while reading "response".
        /// </summary>
        private ActionResultValue StartBasicOperation(string instructionId, ServiceProviderOperationCode code, ActionPropertyBag defaultBag)
        {
            paAction oAction = null;
            try
            {
                oAction = StartOperation(instructionId, code, defaultBag);
            }
            catch (Exception ex)
            {
                return new ActionResultValue() { IsSuccess = false, ErrorDescription = CalnoRix.General.sxDebug.GetRecursiveException(ex) };
            }
            if (oAction.eResult != eActionResult.Success)
            {
                return new ActionResultValue() { IsSuccess = false, ErrorDescription = oAction.sMessage };
            }
            ActionResultValue results;
            try
            {
                // The `as` cast yields null instead of throwing when "response" holds another
                // type; only exceptions from GetProperty itself reach the catch.
                results = oAction.GetProperty("response") as ActionResultValue;

                return results;
            }
            catch (Exception ex)
            {
                string error = string.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\n" +
                       "Operation: {0}\r\nMachine: {1}\r\nError Description: {2}",
                       code.ToString(),
                       machineDescriptor.Name,
                       CalnoRix.General.sxDebug.GetRecursiveException(ex)
                       );
                
                return new ActionResultValue() { IsSuccess = false, ErrorDescription = error };
            }

        }

        /// <summary>
        /// Gets the default action property bag for a given instruction
        /// </summary>
        /// <param name="InstructionId"></param>
        /// <returns></returns>
        private ActionPropertyBag GetDefaultPropertyBag(string InstructionId)
        {
            // Each operation starts from the bag its instruction's action handler creates, before
            // opCode and serviceName are added.
            Instruction oInstruction = oInstructionFactory.GetInstruction(InstructionId);
            ActionEventHandler oHandler = oInstruction.GetActionEventHandler();
            return oHandler.CreateDefaultActionPropertyBag();
        }


        #region IServicesProvider Members

        public ActionResultValue Start(string serviceName)
        {
            // Start and StartAsync use the same instruction id and op code; a change to one should
            // be matched in the other, as with each sync/async pair below.
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("c6347494-b062-4558-912b-55cf24416a03");
            return StartBasicOperation("c6347494-b062-4558-912b-55cf24416a03", ServiceProviderOperationCode.StartService, defaultBag, serviceName);
        }

        public ActionResultValue Stop(string serviceName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("bf14c67b-10a6-48ea-b450-1f9d22cd5796");
            return StartBasicOperation("bf14c67b-10a6-48ea-b450-1f9d22cd5796", ServiceProviderOperationCode.StopService, defaultBag, serviceName);
        }

        public ActionResultValue Pause(string serviceName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("17323c62-6075-458c-97d8-01d1a40d8f4b");
            return StartBasicOperation("17323c62-6075-458c-97d8-01d1a40d8f4b", ServiceProviderOperationCode.PauseService, defaultBag, serviceName);
        }

        public ActionResultValue Remove(string serviceName)
        {
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("39ccd0bb-64d7-4128-8d71-ac21ad990461");
            return StartBasicOperation("39ccd0bb-64d7-4128-8d71-ac21ad990461", ServiceProviderOperationCode.RemoveService, defaultBag, serviceName);
        }

        public ActionResultValue Restart(string serviceName)
        {

            //Just use the default property bag
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("6215c133-7b4d-4ca0-bd5d-88011accf658");
            return StartBasicOperation("6215c133-7b4d-4ca0-bd5d-88011accf658", ServiceProviderOperationCode.RestartService, defaultBag, serviceName);
        }

        public ActionResultValue EditProperties(string serviceName, ServiceProperties oServiceProperties)
        {


            ActionPropertyBag defaultBag = GetDefaultPropertyBag("fc72826f-0436-4474-ae37-023a871776fc");
            // The name is set here and the overload without a name is called, so ServiceName is
            // stamped on the result manually below.
            defaultBag.TrySetValue("serviceName", serviceName);
            defaultBag.TrySetValue("serviceProperties", oServiceProperties);
            //This is a synchronous operation
            ActionResultValue result = StartBasicOperation("fc72826f-0436-4474-ae37-023a871776fc", ServiceProviderOperationCode.EditServiceProperties, defaultBag);
            result.ServiceName = serviceName;
            return result;
        }

        /// <summary>
        /// Unlike the other synchronous calls, this one throws on failure instead of returning a
        /// failed result.
        /// </summary>
        public ServiceData[] GetAllServices()
        {
            paAction oAction = null;
            ActionPropertyBag defaultBag = GetDefaultPropertyBag("89c2dfba-e915-4aad-b78a-5942fcf000dc");
            ServiceProviderOperationCode eOpCode = ServiceProviderOperationCode.GetAllServices;
            try
            {
                oAction = StartOperation("89c2dfba-e915-4aad-b78a-5942fcf000dc", eOpCode, defaultBag);
            }
            catch (Exception)
            {
                // A timeout or start failure propagates to the caller unchanged.
                throw;
            }

            ServiceData[] results;
            try
            {

                // If "response" is not a ServiceData[], results is null, foreach throws, and the
                // catch wraps that error with the operation and machine name.
                results = oAction.GetProperty("response") as ServiceData[];
                foreach (var item in results)
                {
                    // Each service is tagged with the machine's OS caption, or with an empty
                    // string when the machine is not ready, and with the descriptor's UniqueName.
                    item.OsName = GetOSCaption();
                    item.MachineUniqueName = machineDescriptor.UniqueName;

                }
                return results;
            }
            catch (Exception ex)
            {
                string error = string.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\n" +
                       "Operation: {0}\r\nMachine: {1}",
                       eOpCode.ToString(),
                       machineDescriptor.Name);
                throw new Exception(error, ex);
            }
        }


        public string GetOSCaption()
        {


            paMachineRecordData data = null;
            // GetData is called only when the machine reports ready; the assignment inside the
            // condition keeps the fetched data for the return.
            if (machine.IsReady && (data = machine.GetData()) != null)
            {
                return data.sOSCaption;
            }
            return string.Empty;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // A second Dispose, concurrent or later, finds the flag set and returns. Disposed
                // handlers run while the lock is held.
                lock (guardDispose)
                {
                    if (_bDisposed)
                        return;
                    // Unsubscribed first, so communication breaks stop being forwarded as
                    // MachineUnavailable once disposal begins.
                    machine.CommunicationBroken -= machine_CommunicationBroken;
                    if (Disposed_ != null)
                    {
                        Disposed_(this, EventArgs.Empty);
                    }
                    // Set only after the handlers return; an exception from unsubscribing or from
                    // a handler lands in the empty catch and leaves the flag false.
                    _bDisposed = true;
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion
        private bool _bDisposed = false;


        private void FireMachineUnavailable()
        {
            // Raised only when at least one handler is subscribed; it runs on whatever thread the
            // machine raised CommunicationBroken on.
            if (MachineUnavailable_ != null)
            {
                MachineUnavailable_(this, EventArgs.Empty);
            }
        }


        public string UniqueName
        {
            get
            {
                if (ProviderDescriptor != null)
                {
                    // Returns the descriptor's Name, not its UniqueName, which is the value
                    // GetAllServices stamps on each ServiceData.
                    return ProviderDescriptor.Name;
                }
                return string.Empty;
            }
        }


        public void StartAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string serviceName)
        {

            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("c6347494-b062-4558-912b-55cf24416a03");
                // State-changing operations mark the bag with "isRead" false; only
                // GetAllServicesAsync sets it true.
                defaultBag.TrySetValue("isRead", false);
                StartBasicAsyncOperation(request, "c6347494-b062-4558-912b-55cf24416a03", ServiceProviderOperationCode.StartService, defaultBag, serviceName);
            }
            catch (Exception ex)
            {
                // Failures are reported through the request with this provider as the source
                // instead of being thrown.
                request.SetProviderResponse(this, ex);
            }
        }


        public void StopAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("bf14c67b-10a6-48ea-b450-1f9d22cd5796");
                defaultBag.TrySetValue("isRead", false);
                StartBasicAsyncOperation(request, "bf14c67b-10a6-48ea-b450-1f9d22cd5796", ServiceProviderOperationCode.StopService, defaultBag, serviceName);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }

        }


        public void PauseAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string serviceName)
        {
            try
            {

                ActionPropertyBag defaultBag = GetDefaultPropertyBag("17323c62-6075-458c-97d8-01d1a40d8f4b");
                defaultBag.TrySetValue("isRead", false);
                StartBasicAsyncOperation(request, "17323c62-6075-458c-97d8-01d1a40d8f4b", ServiceProviderOperationCode.PauseService, defaultBag, serviceName);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }

        }


        public void EditPropertiesAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string serviceName, ServiceProperties oServiceProperties)
        {

            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("fc72826f-0436-4474-ae37-023a871776fc");
                defaultBag.TrySetValue("serviceName", serviceName);
                defaultBag.TrySetValue("serviceProperties", oServiceProperties);
                // Service name and properties are set directly, so the overload without a name is
                // used below.
                defaultBag.TrySetValue("isRead", false);
                StartBasicAsyncOperation(request, "fc72826f-0436-4474-ae37-023a871776fc", ServiceProviderOperationCode.EditServiceProperties, defaultBag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }

        }


        public void RemoveAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("39ccd0bb-64d7-4128-8d71-ac21ad990461");
                defaultBag.TrySetValue("isRead", false);
                StartBasicAsyncOperation(request, "39ccd0bb-64d7-4128-8d71-ac21ad990461", ServiceProviderOperationCode.RemoveService, defaultBag, serviceName);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }

        }


        public void RestartAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request, string serviceName)
        {
            try
            {
                //Just use the default property bag
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("6215c133-7b4d-4ca0-bd5d-88011accf658");
                defaultBag.TrySetValue("isRead", false);
                StartBasicAsyncOperation(request, "6215c133-7b4d-4ca0-bd5d-88011accf658", ServiceProviderOperationCode.RestartService, defaultBag, serviceName);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }


        public void GetAllServicesAsync(AsyncOperationRequest<CalnoRix.ServicesDashboardShared.IServicesProvider> request)
        {

            try
            {
                ServiceProviderOperationCode eOpCode = ServiceProviderOperationCode.GetAllServices;
                ActionPropertyBag defaultBag = GetDefaultPropertyBag("89c2dfba-e915-4aad-b78a-5942fcf000dc");
                defaultBag.TrySetValue("isRead", true);
                // Calls StartAsyncOperation directly rather than StartBasicAsyncOperation, so a
                // failure while starting is not traced away but reaches the catch and is passed to
                // SetProviderResponse.
                StartAsyncOperation(request, "89c2dfba-e915-4aad-b78a-5942fcf000dc", eOpCode, defaultBag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Parses the response of the paAction including results and/or errors
        /// </summary>
        /// <param name="oAction"></param>
        /// <returns></returns>
        internal object ParseResponse(paAction oAction)
        {

            // Relies on the "opCode" that StartAsyncOperation or StartOperation put in the bag
            // being readable from the completed action.
            int opCode = Convert.ToInt32(oAction.GetProperty("opCode"));
            ServiceProviderOperationCode eOperationCode = (ServiceProviderOperationCode)opCode;
            // The return type depends on the code. The six service-changing codes yield an
            // ActionResultValue. GetAllServices yields a ServiceData[] or an Exception object, and
            // an unknown code yields an Exception. Exceptions are returned as values, so callers
            // must type-check the result.
            switch (eOperationCode)
            {
                case ServiceProviderOperationCode.StartService:
                case ServiceProviderOperationCode.StopService:
                case ServiceProviderOperationCode.PauseService:
                case ServiceProviderOperationCode.EditServiceProperties:
                case ServiceProviderOperationCode.RemoveService:
                case ServiceProviderOperationCode.RestartService:
                    if (oAction.eResult != eActionResult.Success)
                    {
                        // The failure still names the service, read back from the action's
                        // "serviceName".
                        return new ActionResultValue()
                        {
                            IsSuccess = false,
                            ErrorDescription = oAction.sMessage,
                            ServiceName = oAction.GetProperty("serviceName") as string
                        };
                    }
                    try
                    {

                        // `as` yields null for a mismatched type, and setting ServiceName on null
                        // then throws into the catch below, which reports the operation, machine
                        // and service.
                        ActionResultValue results = oAction.GetProperty("response") as ActionResultValue;
                        results.ServiceName = oAction.GetProperty("serviceName") as string;
                        return results;
                    }
                    catch (Exception ex)
                    {
                        string error = string.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\n" +
                            "Operation: {0}\r\nMachine: {1}\r\nService: {2}\r\nError Description: {3}",
                            eOperationCode.ToString(),
                            machineDescriptor.Name,
                            oAction.GetProperty("serviceName") as string,
                            CalnoRix.General.sxDebug.GetRecursiveException(ex)
                            );
                        return new ActionResultValue()
                        {
                            IsSuccess = false,
                            ErrorDescription = error,
                            ServiceName = oAction.GetProperty("serviceName") as string
                        };

                    }

                case ServiceProviderOperationCode.GetAllServices:
                    if (oAction.eResult != eActionResult.Success)
                    {
                        // Returned rather than thrown, matching the value-based contract of this
                        // method.
                        return new Exception(oAction.sMessage);
                    }
                    try
                    {

                        ServiceData[] results = oAction.GetProperty("response") as ServiceData[];
                        foreach (var item in results)
                        {
                            // Same tagging as the synchronous GetAllServices: OS caption and
                            // machine unique name on every item.
                            item.OsName = GetOSCaption();
                            item.MachineUniqueName = machineDescriptor.UniqueName;

                        }
                        return results;
                    }
                    catch (Exception ex)
                    {
                        string error = string.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\n" +
                               "Operation: {0}\r\nMachine: {1}",
                               eOperationCode.ToString(),
                               machineDescriptor.Name);
                        // The original exception is kept as the inner exception of the returned
                        // error.
                        return new Exception(error, ex);
                    }

                default:
                    return new Exception("Operation code is unrecognizable");
            }
        }

        /// <summary>
        /// Gets the descriptor of the node that is displayed in the dashboard tree.
        /// </summary>
        public ProviderDescriptor ProviderDescriptor
        {
            // The descriptor passed to the constructor, never replaced afterwards.
            get { return this.machineDescriptor; }
        }
    }
}
