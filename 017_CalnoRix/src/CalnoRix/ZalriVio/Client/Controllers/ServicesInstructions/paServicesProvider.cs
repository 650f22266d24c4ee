/*
 * Sends Windows-style service operations (start, stop, pause, restart, remove, edit properties,
 * list, log level, GC server mode) to one remote machine through a ServicesProviderFactory. The
 * synchronous path builds a default parameter bag from the instruction factory, adds the service
 * name and an integer opCode, then blocks in PerformOperation until the factory's request
 * completes or its wait limit expires. PerformSyncOperation then turns the returned paAction into
 * an ActionResultValue. The asynchronous path builds a bag the same way and hands it, the caller's
 * request and this provider to the factory without waiting; ResolveActionResult is the internal
 * routine that converts such a returned action by reading back its stored opCode. Every send first
 * checks the machine's IsReady flag. The machine's CommunicationBroken event, subscribed in the
 * constructor and removed in Dispose, is forwarded as MachineUnavailable.
 */
using Dashboards.Shared;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Core.Actions;
using CalnoRix.General;
using CalnoRix.ServicesDashboardShared;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions
{
    public class paServicesProvider : IServicesProvider, IDisposable, IDashboardProvider
    {
        /// <summary>
        /// Not readonly because it is assigned lazily by oInstructionFactory on first use and
        /// reused afterwards.
        /// </summary>
        private InstructionFactory m_oInstructionFactory;
        /// <summary>
        /// Target of every request; its IsReady flag is checked before each send, and its OS
        /// caption is stamped onto listed services.
        /// </summary>
        private readonly paMachineRecord m_oMachineRecord;
        private readonly ServicesProviderFactory m_oServicesProviderFactory;
        /// <summary>
        /// Supplies Name for error texts and UniqueName for each returned ServiceData; also exposed
        /// as ProviderDescriptor.
        /// </summary>
        private readonly ProviderDescriptor m_oMachineDescriptor;
        public event EventHandler Disposed;
        /// <summary>
        /// Raised only by CloseBecauseOfMachineUnavailability when the machine reports a broken
        /// connection.
        /// </summary>
        public event EventHandler MachineUnavailable = null;
        /// <summary>
        /// Set only after Disposed has been raised, so repeated Dispose calls do nothing.
        /// </summary>
        private bool m_hasBeenDisposed = false;
        /// <summary>
        /// Serializes Dispose so concurrent callers see a consistent m_hasBeenDisposed value.
        /// </summary>
        private object m_disposalLocker = new object();

        #region Construcion
        
        public paServicesProvider(ServicesProviderFactory factory, paMachineRecord machine, ProviderDescriptor machineDescriptor)
        {
            m_oServicesProviderFactory = factory;
            m_oMachineRecord = machine;
            m_oMachineDescriptor = machineDescriptor;
            // Keeps this provider referenced by the machine record until Dispose removes the
            // handler.
            machine.CommunicationBroken += Machine_CommunicationBroken;
        }

        public InstructionFactory oInstructionFactory
        {
            get
            {
                // Created on first access and then shared by every CreateDefaultParameters call.
                if (m_oInstructionFactory == null)
                {
                    m_oInstructionFactory = InstructionFactory.CreateFactory();
                }
                return m_oInstructionFactory;
            }
        }
        #endregion

        #region Private Methods

        private void Machine_CommunicationBroken(object sender, EventArgs e)
        {
            CloseBecauseOfMachineUnavailability();
        }

        private void CheckMachineAvailability(paMachineRecord machine)
        {
            // Throws a plain Exception whose message is the machine name followed by " is not
            // available."; PerformSyncOperation turns it into a failed result, the async public
            // methods report it through SetProviderResponse, and GetAllServices lets it propagate.
            if (!machine.IsReady)
                throw new Exception(machine.sName + " is not available.");
        }

        private void ExecuteAsync(AsyncOperationRequest<IServicesProvider> request, string instructionGuid, ServiceProviderOperationCode opCode, ActionPropertyBag parameters, AuditingInformationBag auditingInformationWrapper)
        {
            CheckMachineAvailability(m_oMachineRecord);

            // Stored as an int so it can be read back with Convert.ToInt32 and cast to the enum,
            // as ResolveActionResult does.
            parameters.TrySetValue("opCode", Convert.ToInt32(opCode));
            
            // Does not wait; this provider, the request and the instruction identifier go to the
            // factory, which handles the response.
            m_oServicesProviderFactory.RemoteRequest(this, request, instructionGuid, m_oMachineRecord, parameters, auditingInformationWrapper);
        }

        /// <param name="serviceName">parameters[0]</param>
        private paAction PerformOperation(ServiceProviderOperationCode opCode, ActionPropertyBag parameters, AuditingInformationBag auditingInformationWrapper)
        {
            CheckMachineAvailability(m_oMachineRecord);

            parameters.TrySetValue("opCode", Convert.ToInt32(opCode));

            // The synchronous path always sends the same fixed instruction identifier; the
            // operation is distinguished only by the opCode value in the bag.
            ZalriVioDashboardRequest oRequest = m_oServicesProviderFactory.RemoteRequest("f520b8e2-31ff-4ab5-b74e-d0487af64cf5", m_oMachineRecord, parameters, auditingInformationWrapper);

            // Waits with a limit of 10000; on expiry throws "Request timeout.", which
            // PerformSyncOperation reports as a failed result and GetAllServices rethrows.
            if (!oRequest.Wait(10000))
                throw new Exception("Request timeout.");

            // The raw remote action; its eResult, sMessage and "response" property are interpreted
            // by the callers.
            return oRequest.Result;
        }

        private void ExecuteAndHandleErrorsAsync(AsyncOperationRequest<IServicesProvider> request, string instructionGuid, ServiceProviderOperationCode opCode, ActionPropertyBag parameters, string serviceName)
        {
            CheckMachineAvailability(m_oMachineRecord);

            // Written into the bag so ResolveActionResult can read the name back from the returned
            // action and set ServiceName.
            parameters.TrySetValue("serviceName", serviceName);

            // Only the "servicedisplayname" entry of the request's auditing data is forwarded; if
            // that key is absent the bag is sent empty.
            AuditingInformationBag auditingInformation = new AuditingInformationBag();
            if (request.AuditingData.ContainsKey("servicedisplayname"))
                auditingInformation.Add("servicedisplayname", request.AuditingData["servicedisplayname"]);

            ExecuteAndHandleErrorsAsync(request, instructionGuid, opCode, parameters, auditingInformation);
        }

        private void ExecuteAndHandleErrorsAsync(AsyncOperationRequest<IServicesProvider> request, string instructionGuid, ServiceProviderOperationCode opCode, ActionPropertyBag parameters, AuditingInformationBag auditingInformationWrapper)
        {
            try
            {
                ExecuteAsync(request, instructionGuid, opCode, parameters, auditingInformationWrapper);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The name is written into the bag before sending and onto the result afterwards, so
        /// failed results built by the other overload also carry it.
        /// </summary>
        private ActionResultValue PerformSyncOperation(ServiceProviderOperationCode opCode, ActionPropertyBag parameters, string serviceName)
        {
            CheckMachineAvailability(m_oMachineRecord);

            parameters.TrySetValue("serviceName", serviceName);

            ActionResultValue result = PerformSyncOperation(opCode, parameters, new AuditingInformationBag());
            result.ServiceName = serviceName;

            return result;
        }

        private ActionResultValue PerformSyncOperation(ServiceProviderOperationCode opCode, ActionPropertyBag parameters, AuditingInformationBag auditingInformationWrapper)
        {
            // Three outcomes: a thrown error (unavailable machine, timeout) becomes a failed
            // result with the recursive exception text; a non-Success remote result uses the
            // remote message; otherwise the "response" property is returned.
            paAction oRemoteAction;
            try
            {
                oRemoteAction = PerformOperation(opCode, parameters, auditingInformationWrapper);
            }
            catch (Exception e)
            {
                return new ActionResultValue { IsSuccess = false, ErrorDescription = sxDebug.GetRecursiveException(e) };
            }

            if (oRemoteAction.eResult != eActionResult.Success)
                return new ActionResultValue { IsSuccess = false, ErrorDescription = oRemoteAction.sMessage };

            try
            {
                return oRemoteAction.GetProperty("response") as ActionResultValue;
            }
            catch (Exception e)
            {
                // Multi-line description naming the operation and machine, e.g. "Operation: Stop"
                // followed by "Machine: " and the descriptor's Name, then the nested exception
                // text.
                string faultMessage = "Failed to resolve result from remote machine." + "\r\n" +
                                      "Paremeters:" + "\r\n" +
                                      "Operation: " + opCode + "\r\n" +
                                      "Machine: " + m_oMachineDescriptor.Name + "\r\n" +
                                      "Error Description: " + sxDebug.GetRecursiveException(e);

                return new ActionResultValue
                {
                    IsSuccess = false,
                    ErrorDescription = faultMessage
                };
            }
        }

        private ActionPropertyBag CreateDefaultParameters(string instructionGuid)
        {
            // Each call builds a fresh bag from the instruction's handler defaults, so values set
            // for one request do not carry into another.
            return oInstructionFactory.GetInstruction(instructionGuid).GetActionEventHandler().CreateDefaultActionPropertyBag();
        }

        #endregion

        #region IServicesProvider Members

        public ActionResultValue Start(string serviceName)
        {
            // Uses the same instruction identifier as StartAsync; each sync operation and its
            // async variant share an identifier.
            ActionPropertyBag parameters = CreateDefaultParameters("c6347494-b062-4558-912b-55cf24416a03");
            return PerformSyncOperation(ServiceProviderOperationCode.Start, parameters, serviceName);
        }

        public ActionResultValue Stop(string serviceName)
        {
            ActionPropertyBag parameters = CreateDefaultParameters("bf14c67b-10a6-48ea-b450-1f9d22cd5796");
            return PerformSyncOperation(ServiceProviderOperationCode.Stop, parameters, serviceName);

        }

        public ActionResultValue Pause(string serviceName)
        {
            ActionPropertyBag parameters = CreateDefaultParameters("17323c62-6075-458c-97d8-01d1a40d8f4b");
            return PerformSyncOperation(ServiceProviderOperationCode.Pause, parameters, serviceName);
        }

        public ActionResultValue Remove(string serviceName)
        {
            ActionPropertyBag parameters = CreateDefaultParameters("39ccd0bb-64d7-4128-8d71-ac21ad990461");
            return PerformSyncOperation(ServiceProviderOperationCode.Remove, parameters, serviceName);
        }

        public ActionResultValue Restart(string serviceName)
        {
            ActionPropertyBag parameters = CreateDefaultParameters("6215c133-7b4d-4ca0-bd5d-88011accf658");
            return PerformSyncOperation(ServiceProviderOperationCode.Restart, parameters, serviceName);
        }

        public ActionResultValue EditProperties(string serviceName, ServiceProperties oServiceProperties)
        {
            ActionPropertyBag parameters = CreateDefaultParameters("fc72826f-0436-4474-ae37-023a871776fc");

            // Sets serviceName itself and calls the auditing overload directly with an empty
            // auditing bag; the availability check still happens inside PerformOperation.
            parameters.TrySetValue("serviceName", serviceName);
            parameters.TrySetValue("serviceProperties", oServiceProperties);

            ActionResultValue result = PerformSyncOperation(ServiceProviderOperationCode.EditProperties, parameters, new AuditingInformationBag());
            // Set after the call so the name is present on both success and failure results.
            result.ServiceName = serviceName;
            return result;
        }



        /// <summary>
        /// Blocking listing that throws on failure instead of returning a failed result, and sends
        /// no auditing bag.
        /// </summary>
        public ServiceData[] GetAllServices()
        {
            paAction oRemoteAction = null;
            ActionPropertyBag parameters = CreateDefaultParameters("89c2dfba-e915-4aad-b78a-5942fcf000dc");
            ServiceProviderOperationCode opCode = ServiceProviderOperationCode.GetAllServices;

            try
            {
                oRemoteAction = PerformOperation(opCode, parameters, null);
            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                ServiceData[] result = oRemoteAction.GetProperty("response") as ServiceData[];
                // Each entry gets the machine's OS caption and unique name; GetOSCaption is
                // evaluated again for every entry.
                foreach (ServiceData service in result)
                {
                    service.OsName = GetOSCaption();
                    service.MachineUniqueName = m_oMachineDescriptor.UniqueName;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Keeps the original error as the inner exception while naming the operation and
                // machine in the message.
                throw new Exception(String.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\nOperation: {0}\r\nMachine: {1}", opCode, m_oMachineDescriptor.Name), ex);
            }

        }

        /// <summary>
        /// Returns an empty string when the machine is not ready or has no data, so callers always
        /// receive a non-null caption.
        /// </summary>
        public string GetOSCaption()
        {
            paMachineRecordData data = null;
            if (m_oMachineRecord.IsReady)
            {
                data = m_oMachineRecord.GetData();
                if (data != null)
                    return data.sOSCaption;
            }
            return string.Empty;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The first successful call unsubscribes from the machine, raises Disposed while still
        /// holding the lock, then sets the flag. If a Disposed handler throws, the error is caught
        /// and the flag stays false, so a later call runs the body again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                lock (m_disposalLocker)
                {
                    if (m_hasBeenDisposed)
                        return;
                    m_oMachineRecord.CommunicationBroken -= Machine_CommunicationBroken;
                    if (Disposed != null)
                        Disposed(this, EventArgs.Empty);

                    m_hasBeenDisposed = true;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IMachineGetProvider
        /// <summary>
        /// Only notifies listeners; it neither disposes this provider nor unsubscribes from the
        /// machine.
        /// </summary>
        private void CloseBecauseOfMachineUnavailability()
        {
            if (MachineUnavailable != null)
            {
                MachineUnavailable(this,EventArgs.Empty);
            }
        }

        public string UniqueName
        {
            // Empty string when no descriptor was supplied; otherwise the descriptor's Name.
            get { return ProviderDescriptor != null ? ProviderDescriptor.Name : string.Empty; }
        }

        public void StartAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("c6347494-b062-4558-912b-55cf24416a03");
                // "isRead" is false for the changing operations; only GetAllServicesAsync sets it
                // to true.
                parameters.TrySetValue("isRead", false);
                ExecuteAndHandleErrorsAsync(request, "c6347494-b062-4558-912b-55cf24416a03", ServiceProviderOperationCode.Start, parameters, serviceName);
            }
            catch (Exception e)
            {
                // Errors raised before the send, such as an unavailable machine, are delivered to
                // the request rather than thrown to the caller.
                request.SetProviderResponse(this, e);
            }
        }

        public void StopAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("bf14c67b-10a6-48ea-b450-1f9d22cd5796");
                parameters.TrySetValue("isRead", false);
                ExecuteAndHandleErrorsAsync(request, "bf14c67b-10a6-48ea-b450-1f9d22cd5796", ServiceProviderOperationCode.Stop, parameters, serviceName);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void ChangeLogLevel(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("0d9698ee-bafc-4322-9439-b0c9f078eb07");
                parameters.TrySetValue("isRead", false);

                // Every SharedData entry is first added as a property so TrySetValue has something
                // to set, then copied; any keys the caller supplies reach the remote side.
                foreach (var parameter in request.SharedData)
                {
                    parameters.AddOrEdit(new ActionProperty(parameter.Key));
                    parameters.TrySetValue(parameter.Key, parameter.Value);
                }

                ExecuteAndHandleErrorsAsync(request, "0d9698ee-bafc-4322-9439-b0c9f078eb07", ServiceProviderOperationCode.ChangeLogLevel, parameters, serviceName);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void SetMonitorGcServerMode(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("3e9fda9a-30d3-4dc5-b336-52cd6c337813");
                parameters.TrySetValue("isRead", false);
                // The property is created before its value is set, and the value is taken from the
                // request's "GcServer" entry.
                parameters.AddOrEdit(new ActionProperty("GcServer"));
                parameters.TrySetValue("GcServer", request.SharedData["GcServer"]);
                ExecuteAndHandleErrorsAsync(request, "3e9fda9a-30d3-4dc5-b336-52cd6c337813", ServiceProviderOperationCode.SetGcServerMode, parameters, serviceName);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void PauseAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("17323c62-6075-458c-97d8-01d1a40d8f4b");
                parameters.TrySetValue("isRead", false);
                ExecuteAndHandleErrorsAsync(request, "17323c62-6075-458c-97d8-01d1a40d8f4b", ServiceProviderOperationCode.Pause, parameters, serviceName);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void EditPropertiesAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName, ServiceProperties oServiceProperties)
        {
            try
            {

                ActionPropertyBag parameters = CreateDefaultParameters("fc72826f-0436-4474-ae37-023a871776fc");
                parameters.TrySetValue("serviceName", serviceName);
                parameters.TrySetValue("serviceProperties", oServiceProperties);
                parameters.TrySetValue("isRead", false);

                // Passes the request's whole auditing data, unlike Start, Stop and Pause, which
                // forward only "servicedisplayname"; serviceName is set above because this
                // overload does not add it.
                ExecuteAndHandleErrorsAsync(request, "fc72826f-0436-4474-ae37-023a871776fc", ServiceProviderOperationCode.EditProperties, parameters, request.AuditingData);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void RemoveAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("39ccd0bb-64d7-4128-8d71-ac21ad990461");
                
                parameters.TrySetValue("isRead", false);
                parameters.TrySetValue("serviceName", serviceName);
                // Like EditPropertiesAsync, sets serviceName itself and sends the full auditing
                // data.
                ExecuteAndHandleErrorsAsync(request, "39ccd0bb-64d7-4128-8d71-ac21ad990461", ServiceProviderOperationCode.Remove, parameters, request.AuditingData);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void RestartAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("6215c133-7b4d-4ca0-bd5d-88011accf658");
                parameters.TrySetValue("isRead", false);

                parameters.TrySetValue("serviceName", serviceName);
                // Same pattern as RemoveAsync: name set explicitly, full auditing data forwarded.
                ExecuteAndHandleErrorsAsync(request, "6215c133-7b4d-4ca0-bd5d-88011accf658", ServiceProviderOperationCode.Restart, parameters, request.AuditingData);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        public void GetAllServicesAsync(AsyncOperationRequest<IServicesProvider> request)
        {
            try
            {
                ActionPropertyBag parameters = CreateDefaultParameters("89c2dfba-e915-4aad-b78a-5942fcf000dc");
                parameters.TrySetValue("isRead", true);

                // Calls ExecuteAsync directly with no service name and no auditing bag, so an
                // unavailable machine reaches the catch below and is reported through
                // SetProviderResponse.
                ExecuteAsync(request, "89c2dfba-e915-4aad-b78a-5942fcf000dc", ServiceProviderOperationCode.GetAllServices, parameters, null);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }
        #endregion

        #region Internal

        /// <summary>
        /// Returns an object whose type depends on the stored opCode: an ActionResultValue for
        /// single-service operations, a ServiceData[] for a successful listing, or an Exception
        /// instance (returned, not thrown) for a failed listing or an unmatched code; callers must
        /// check the type.
        /// </summary>
        internal object ResolveActionResult(paAction oRemoteAction)
        {
            // Reverses the int conversion done before sending; e.g. a value stored from
            // ServiceProviderOperationCode.Stop casts back to Stop.
            ServiceProviderOperationCode proccessedOpCode = (ServiceProviderOperationCode)Convert.ToInt32(oRemoteAction.GetProperty("opCode"));

            switch (proccessedOpCode)
            {
                case ServiceProviderOperationCode.Start:
                case ServiceProviderOperationCode.Stop:
                case ServiceProviderOperationCode.Pause:
                case ServiceProviderOperationCode.EditProperties:
                case ServiceProviderOperationCode.Remove:
                case ServiceProviderOperationCode.Restart:
                case ServiceProviderOperationCode.SetGcServerMode:
                {
                    // The service name is taken from the action's own "serviceName" property, so
                    // each result, even a failed one, can be matched to its service.
                    if (oRemoteAction.eResult != eActionResult.Success)
                        return new ActionResultValue { IsSuccess = false, ErrorDescription = oRemoteAction.sMessage,ServiceName = oRemoteAction.GetProperty("serviceName") as string};

                    try
                    {
                        ActionResultValue result = oRemoteAction.GetProperty("response") as ActionResultValue;
                        result.ServiceName = oRemoteAction.GetProperty("serviceName") as string;
                        return result;
                    }
                    catch (Exception e)
                    {
                        // Same layout as in PerformSyncOperation, with an extra line naming the
                        // service taken from the action.
                        string faultMessage = "Failed to resolve result from remote machine." + "\r\n" +
                                              "Paremeters:" + "\r\n" +
                                              "Operation: " + proccessedOpCode + "\r\n" +
                                              "Machine: " + m_oMachineDescriptor.Name + "\r\n" +
                                              "Service: " + (oRemoteAction.GetProperty("serviceName") as string) + "\r\n" +
                                              "Error Description: " + sxDebug.GetRecursiveException(e);

                        return new ActionResultValue
                        {
                            IsSuccess = false,
                            ErrorDescription = faultMessage,
                            ServiceName = oRemoteAction.GetProperty("serviceName") as string
                        };
                    }
                }

                case ServiceProviderOperationCode.GetAllServices:
                {
                    if (oRemoteAction.eResult != eActionResult.Success)
                        return new Exception(oRemoteAction.sMessage);

                    try
                    {
                        ServiceData[] result = oRemoteAction.GetProperty("response") as ServiceData[];
                        // Same stamping as in GetAllServices: OS caption and machine unique name
                        // on every entry.
                        foreach (ServiceData service in result)
                        {
                            service.OsName = GetOSCaption();
                            service.MachineUniqueName = m_oMachineDescriptor.UniqueName;
                        }
                        return result;
                    }
                    catch (Exception e)
                    {
                        return new Exception( "Failed to resolve result from remote machine." + "\r\n" +
                            "Paremeters:" + "\r\n" +
                            "Operation: " + proccessedOpCode + "\r\n" +
                            "Machine: " + m_oMachineDescriptor.Name, e);
                    }
                }

                default:
                    // Codes that are not listed in the cases above end up here and also yield a
                    // returned Exception.
                    return new Exception("Operation code is unrecognizable");
            }
        }
      
        #endregion

        #region Dashboard Provider
        /// <summary>
        /// The descriptor passed to the constructor; UniqueName reads its Name.
        /// </summary>
        public ProviderDescriptor ProviderDescriptor { get { return m_oMachineDescriptor; } }
        #endregion
    }

}
