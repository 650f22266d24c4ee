/*
 * Runs installed-software queries against a record by turning each request into an instruction run
 * through the provider factory, and turns the finished action back into a result object. Each
 * query builds a default property bag from the instruction's action handler, adds an "isMachine"
 * flag, an "isPrograms" flag, the caller's descriptor and an "opCode", and passes the bag to the
 * factory. ParseResponse reads that "opCode" back from the action to choose how to read
 * "response". For machine records the provider listens for a broken connection and raises
 * MachineUnavailable. Dispose removes that listener once, under a lock.
 */
using System;
using System.Linq;
using CalnoRix;
using CalnoRix.General;
using Dashboards;
using Dashboards.Shared;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

using CalnoRix.InstalledSoftwareControllerShared ;


namespace paConsole.UI.Instructions.InstalledSoftwareInstructions
{
    public class InstalledSoftwareProvider : IInstalledSoftwareProvider
    {
        /// <summary>
        /// Factory that actually executes instructions; every query started here is handed to it
        /// together with this provider and the record.
        /// </summary>
        InstalledSoftwareProviderFactory _providerFactory;
        

        private ProviderType ProviderType;

        public ProviderDescriptor ProviderDescription { get; private set; }
        
        /// <summary>
        /// Target of every instruction; when it is a paMachineRecord, this provider is subscribed
        /// to its CommunicationBroken event until Dispose.
        /// </summary>
        paRecord record;

        private InstructionFactory _instructionFactory = null;
        /// <summary>
        /// Created on first read and reused afterwards; GetDefaultPropertyBag looks instructions up
        /// through it.
        /// </summary>
        public InstructionFactory oInstructionFactory
        {
            get
            {
                if (_instructionFactory == null)
                {
                    _instructionFactory = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory();
                }
                return _instructionFactory;
            }
        }

        public event EventHandler Disposed;
        /// <summary>
        /// Raises Disposed only when a handler is attached, so an empty event never throws.
        /// </summary>
        private void FireDisposed()
        {
            if (Disposed != null)
            {
                Disposed(this, EventArgs.Empty);
            }
        }

        public event EventHandler MachineUnavailable;
        /// <summary>
        /// Forwards a machine connection loss to this provider's own listeners, without arguments.
        /// </summary>
        private void FireMachineUnavailble()
        {
            if (MachineUnavailable != null)
            {
                MachineUnavailable(this, EventArgs.Empty);
            }
        }

        public InstalledSoftwareProvider(InstalledSoftwareProviderFactory factory, ProviderDescriptor _providerDescription, paRecord _record)
        {
            _providerFactory = factory;
            record = _record;
            this.ProviderDescription = _providerDescription;
            ProviderType = _providerDescription.Type;
                
            // Only Machine providers subscribe to CommunicationBroken; any other provider type, or
            // a Machine descriptor whose record is not a paMachineRecord, never raises
            // MachineUnavailable.
            switch (ProviderType)
            {
                case ProviderType.Machine:
                    paMachineRecord machine = _record as paMachineRecord;
                    if (machine != null)
                    {
                        machine.CommunicationBroken += new EventHandler(machine_CommunicationBroken);
                    }
                    break;
                
            }
        }

        void machine_CommunicationBroken(object sender, EventArgs e)
        {
            FireMachineUnavailble();
        }

        /// <summary>
        /// Common last step of each query: it tags the bag with the operation and hands the request
        /// to the factory, which runs the instruction on the record.
        /// </summary>
        private void StartAsyncOperation(AsyncOperationRequest<IInstalledSoftwareProvider> request,string instructionId, InstalledSoftwareProviderOperationCode code, ActionPropertyBag defaultBag)
        {
            

            // The operation is stored as an int; ParseResponse converts it back with
            // Convert.ToInt32 and a cast, so both sides must agree on the enum values.
            defaultBag.TrySetValue("opCode", Convert.ToInt32(code));

            _providerFactory.RunInstruction(this,request,instructionId,record, defaultBag);
        }


        /// <summary>
        /// Builds the bag from the instruction's own defaults, so every key the action expects
        /// exists before the caller sets its own values with TrySetValue.
        /// </summary>
        private ActionPropertyBag GetDefaultPropertyBag(string InstructionId)
        {
            Instruction instruction = this.oInstructionFactory.GetInstruction(InstructionId);
            CalnoRix.ZalriVio.Instructions.ActionEventHandler actionEventHandler = instruction.GetActionEventHandler();
            ActionPropertyBag defaultBag = actionEventHandler.CreateDefaultActionPropertyBag();

            defaultBag.TrySetValue("isMachine", this.ProviderDescription.Type == ProviderType.Machine);

            return defaultBag;
        }

        /// <summary>
        /// Starts the installed programs query. Any exception while building or starting it is not
        /// thrown to the caller but stored on the request through SetProviderResponse.
        /// </summary>
        public void GetInstalledSoftwareAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request)
        {
            try
            {
                
                InstalledSoftwareProviderOperationCode operationCode = InstalledSoftwareProviderOperationCode.GetInstalledSoftware;

                ActionPropertyBag defaultBag = GetDefaultPropertyBag("bc4da607-22ff-44aa-b3bd-ab9f6dcfb6f6");

                // Copies the descriptor from the request's state; the indexer lookup happens
                // inside the try, so a failing lookup is reported on the request.
                defaultBag.TrySetValue("ProviderDescriptor", request.ProviderState["ProviderDescriptor"]);
                // "isPrograms" set to true is the only value that tells this run apart from the
                // updates query, which sets it to false.
                defaultBag.TrySetValue("isPrograms", true);



                StartAsyncOperation(request,"bc4da607-22ff-44aa-b3bd-ab9f6dcfb6f6", operationCode, defaultBag);
            }
                catch(Exception ex)
            {
                       request.SetProviderResponse(this,ex);
            }
        }

        /// <summary>
        /// Starts the updates query; errors are reported on the request in the same way as for the
        /// programs query.
        /// </summary>
        public void GetInstalledUpdatesAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request)
        {
            try
            {
                
                InstalledSoftwareProviderOperationCode operationCode = InstalledSoftwareProviderOperationCode.GetInstalledUpdates;

                ActionPropertyBag defaultBag = GetDefaultPropertyBag("38e3eafa-39a3-4e41-a3c4-00b5bba93b25");


                defaultBag.TrySetValue("ProviderDescriptor", request.ProviderState["ProviderDescriptor"]);
                defaultBag.TrySetValue("isPrograms", false);

                StartAsyncOperation(request,"bc4da607-22ff-44aa-b3bd-ab9f6dcfb6f6", operationCode, defaultBag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        public void UninstallSoftwreAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request, InstalledSoftwareOperationInfo operationInfo)
        {
            throw new NotImplementedException();
        }

        public void ModifySoftwreAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request, InstalledSoftwareOperationInfo operationInfo)
        {
            throw new NotImplementedException();
        }

        public void RepairSoftwreAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request, InstalledSoftwareOperationInfo operationInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lock object for Dispose, so concurrent calls cannot both unsubscribe and raise Disposed.
        /// </summary>
        object guardDispose = new object();

        private bool _bDisposed = false;

        /// <summary>
        /// Idempotent teardown: once _bDisposed is true, later calls return at once. Any exception
        /// inside is swallowed, so Dispose itself never throws.
        /// </summary>
        public void Dispose()
        {
					
	        try
	        {
		        lock (guardDispose)
		        {
			        if (_bDisposed)
				        return;

			        paMachineRecord machineRecord = record as paMachineRecord;

			        if (machineRecord != null)
			        {
				        // Removing a new delegate works because delegates are compared by target
				        // and method, so it matches the one added in the constructor.
				        machineRecord.CommunicationBroken -= new EventHandler(machine_CommunicationBroken);
			        }

			        if (Disposed != null) { Disposed(this, EventArgs.Empty); }

			        _bDisposed = true;
		        }
	        }
	        catch{}
        }

        #region IInstalledSoftwareProvider Members
        
        /// <summary>
        /// Falls back to an empty string when no descriptor is set, so callers never get null.
        /// </summary>
        public string UniqueName
        {
            get
            {
                if (ProviderDescription != null)
                    return ProviderDescription.Name;
                return string.Empty;
            }
        }


        
        #endregion


        /// <summary>
        /// Parses the action's response and computes the control operation's results
        /// </summary>
        internal object ParseResponse(paAction oAction)
        {
            // Reads the opCode stored by StartAsyncOperation; a missing or unconvertible property
            // throws here, since this line is outside any try.
            int intOperationCode=Convert.ToInt32(oAction.GetProperty("opCode"));
            InstalledSoftwareProviderOperationCode operationCode = (InstalledSoftwareProviderOperationCode)intOperationCode;
            switch(operationCode)
            {
                case InstalledSoftwareProviderOperationCode.GetInstalledSoftware:
                case InstalledSoftwareProviderOperationCode.GetInstalledUpdates:
                    // Failures are returned, not thrown: the caller receives an Exception object
                    // carrying the action's message and must check the result's type.
                    if(oAction.eResult != eActionResult.Success)
                    {
                        return new Exception(oAction.sMessage);
                        
                    }
                    else
                    {
                        
                        InstalledSoftwareInfo[] val =null;
                        string errorDescription = null;
                        try
                        {
                            // If "response" is not an InstalledSoftwareInfo array, the cast gives
                            // null and the loop throws a NullReferenceException, which the catch
                            // below wraps.
                            val=oAction.GetProperty("response") as InstalledSoftwareInfo[];
                            foreach (InstalledSoftwareInfo installedSoftwareInfo in val)
                            {
                                // Each item gets its own copy of the descriptor, so changing one
                                // item's Machine does not affect the others or this provider.
                                installedSoftwareInfo.Machine = this.ProviderDescription.Clone() as ProviderDescriptor;
                            }
                            return val;
                        }
                        catch (Exception ex)
                        {
                            
                            // Builds a multi-line message naming the operation and the machine;
                            // the original error is kept as InnerException.
                            errorDescription = string.Format("Failed to resolve result from remote machine." + Environment.NewLine + "Paremeters:" + Environment.NewLine + "Operation: {0}" + Environment.NewLine + "Machine: {1}",
                                operationCode.ToString(),
                                this.ProviderDescription.Name);

                            return new Exception(errorDescription, ex);
                        }
                        
                    }
                case InstalledSoftwareProviderOperationCode.UninstallSoftwre:
                case InstalledSoftwareProviderOperationCode.ModifySoftwre:
                case InstalledSoftwareProviderOperationCode.RepairSoftwre:
                    // Uninstall, modify and repair report failure as an ActionResultValue with
                    // IsSuccess false instead of an Exception, still carrying the software name.
                    if (oAction.eResult != eActionResult.Success)
                    {
                        return new ActionResultValue()
                        {
                            IsSuccess = false,
                            ErrorDescription = oAction.sMessage,
                            SoftwareName=oAction.GetProperty("SoftwareName") as string

                        };                        
                    }
                    else
                    {
                        ActionResultValue val = null;

                        try
                        {
                            // A null or mistyped response makes the next line throw, and the catch
                            // turns it into a failed ActionResultValue whose description includes
                            // the full exception chain.
                            val = oAction.GetProperty("response") as ActionResultValue;
                            val.SoftwareName = oAction.GetProperty("SoftwareName") as string;
                        }
                        catch (Exception ex)
                        {
                            string errorDescription = string.Format("Failed to resolve result from remote machine." + Environment.NewLine + "Paremeters:" + Environment.NewLine + "Operation: {0}" + Environment.NewLine + "Machine: {1}" + Environment.NewLine + "Error Description: {2}",
                                                                                   operationCode.ToString(),
                                                                                   this.ProviderDescription.Name,
                                                                                   sxDebug.GetRecursiveException(ex));

                            return new ActionResultValue()
                            {
                                IsSuccess = false,
                                ErrorDescription = errorDescription,
                                SoftwareName=oAction.GetProperty("SoftwareName") as string
                            };
                        }
                        return val;

                    }
                    
                
            }
            // Any opCode outside the handled enum values ends here, again returned as an Exception
            // object rather than thrown.
            return new Exception("Operation code is unrecognizable");
                        
        }

                
    }
}
