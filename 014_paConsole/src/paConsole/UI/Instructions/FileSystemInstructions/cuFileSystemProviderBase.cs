/*
 * Gives the console one object for file and folder work on a single record, whether a remote
 * machine or another provider type. Each operation looks up an instruction by id, builds that
 * instruction's default property bag, stores an opCode and the arguments in it, and hands it with
 * the record to the FileSystemProviderFactory. Synchronous calls wait up to ten seconds and unpack
 * the action's "response" property, while the asynchronous calls report through an
 * AsyncOperationRequest and may record the created action with the factory so later stop calls can
 * reach it. ParseResponse reads the opCode back from a returned action to turn it into a typed
 * payload or an Exception object. For machine records, a communication break raises
 * MachineUnavailable, stop calls are skipped unless the machine is Ready, and Dispose stops
 * pending work before raising Disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.FileMasterShared;
using Dashboards.Shared;
using paConsole.UI.Instructions;
using CalnoRix.ZalriVio.Instructions;
using System.DirectoryServices;
using CalnoRix.General;
using CalnoRix.NTFSPermissions;
using CalnoRix.RegMasterShared;
using System.Diagnostics;
using CalnoRix.ZalriVio;
using System.IO;
using CalnoRix.ZalriVio.Client.Controllers;

namespace paConsole.UI.Instructions.FileSystemInstructions
{
    /// <summary>
    /// Implements IFileSystemProvider, IDisposable and IDashboardProvider with public, non-virtual
    /// members; the protected fields and the protected helpers SetOpCode, StartOperation and
    /// StartBasicOperation are what a derived class can reach.
    /// </summary>
    public class cuFileSystemProviderBase : IFileSystemProvider, IDisposable, IDashboardProvider
    {
        #region Members

        /// <summary>
        /// object of type provider type
        /// </summary>
        protected ProviderType ProviderType;
        /// <summary>
        /// object of type provider description
        /// </summary>
        protected ProviderDescriptor ProviderDescriptor;
        /// <summary>
        /// object of type file system provider factory
        /// </summary>
        protected FileSystemProviderFactory factory;
        /// <summary>
        /// object of type record
        /// </summary>
        protected paRecord record;
        /// <summary>
        /// private member InstructionFactory
        /// </summary>
        private InstructionFactory _instructionFactory;
        /// <summary>
        /// Provider InstructionFactory
        /// </summary>
        public InstructionFactory oInstructionFactory
        {
            // The factory is created on first read and then reused, so every bag built by
            // GetDefaultPropertyBag comes from the same instance; the stop-folder-size methods
            // call InstructionFactory.CreateFactory directly instead of going through this
            // property.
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
        /// object of paAction 
        /// </summary>
        private paAction folderSizeRequestAction;

        /// <summary>
        /// SizeRetived event handler
        /// </summary>
        private EventHandler<FolderSizeRetrivedEventArgs> SizeRetrivedEventHandler;

        /// <summary>
        /// searching request object
        /// </summary>        
        private paAction searchRequestAction;

        /// <summary>
        /// FileSystem request for search Object
        /// </summary>
        private FileSystemSearchRequest currentRequest;

        /// <summary>
        ///  SearchResultFound Event Handler 
        /// </summary>
        private EventHandler<SearchResultFoundEventArgs> SearchResultFoundEventHandler;

        /// <summary>
        /// SerarchEnded Event Handler
        /// </summary>
        private EventHandler<SearchEndedEventArgs> SearchEndedEventHandler; 
        #endregion

        #region Events
        
        /// <summary>
        /// Disposed event handler
        /// </summary>
        private EventHandler DisposedEventHandler;
        /// <summary>
        /// Disposed event - fires when the object is belong to provider is no longer needed.
        /// </summary>
        public event EventHandler Disposed
        {
            // Adds a handler without a lock. The current delegate is read and a combined delegate
            // is built, and CompareExchange stores it only if the field still holds the value that
            // was read. If another thread changed the field in the meantime, the loop retries with
            // the newer value, so no subscription is lost.
            add
            {
                EventHandler handler = DisposedEventHandler;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    // Delegate.Combine returns a new delegate and leaves comparand unchanged,
                    // which is why a reference comparison afterwards shows whether another writer
                    // got in first.
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange returns the field's value from before the attempt; when that
                    // equals comparand, the write took effect and the loop ends.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref DisposedEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            // Removal uses the same retry loop. Delegate.Remove yields null once the last handler
            // is gone, and the null checks before the event is raised rely on this.
            remove
            {
                EventHandler handler = DisposedEventHandler;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref DisposedEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }
        /// <summary>
        /// MachineUnavailable  event handler
        /// </summary>
        private EventHandler MachineUnavailableEventHandler;
        /// <summary>
        /// MachineUnavailable event - fires when the provider is unavailable for some reason (e.g. Communication Broken)
        /// </summary>
        public event EventHandler MachineUnavailable
        {
            // Same lock-free pattern as Disposed; these handlers are raised from
            // FireMachineUnavailable when the machine record reports a communication break.
            add
            {
                EventHandler handler = MachineUnavailableEventHandler;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref MachineUnavailableEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            // Mirrors the add accessor, using Delegate.Remove inside the same compare-and-retry
            // loop.
            remove
            {
                EventHandler handler = MachineUnavailableEventHandler;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref MachineUnavailableEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }
        #endregion

        /// <summary>
        /// object of type object for guard
        /// </summary>
        private object searchingGurard = new object();
        /// <summary>
        /// Search Option Object
        /// </summary>
        private GetOptionsObject _getOption = new GetOptionsObject();

        /// <summary>
        /// isSearching sttaus
        /// </summary>
        private bool _isSearching = false;

        /// <summary>
        /// object of guadr for dispose
        /// </summary>
        private object guardDispose = new object();

        /// <summary>
        /// boolean variable for dispose
        /// </summary>
        private bool _bDisposed = false;

        #region Ctor
        
        /// <summary>
        ///  FileSystemProviderBase constructor.
        /// </summary>
        /// <param name="_factory">object of type file system provider factory.</param>
        /// <param name="_ProviderDescriptor">object of type providerdescriptor.</param>
        /// <param name="_record">object of type paRecord.</param>
        public cuFileSystemProviderBase(FileSystemProviderFactory _factory,
            ProviderDescriptor _ProviderDescriptor, paRecord _record)
        {
            // The record is kept for every later call: it is passed to each RunInstruction, and
            // when it is a paMachineRecord its eState decides whether stop requests are sent at
            // all.
            this.record = _record;
            this.factory = _factory;
            this.ProviderDescriptor = _ProviderDescriptor;
            // ProviderType is copied once from the descriptor and later chooses between the UNC
            // form and the base-path form in GetAbsoulotePathFromRelativePath. A null descriptor
            // fails here with NullReferenceException.
            this.ProviderType = _ProviderDescriptor.Type;
            // Only Machine providers listen for communication breaks. Other provider types, or a
            // Machine descriptor paired with a record that is not a paMachineRecord, get no
            // subscription and never raise MachineUnavailable from this source.
            switch (ProviderType)
            {
                case ProviderType.Machine:
                    paMachineRecord machine = _record as paMachineRecord;
                    if (machine != null)
                    {
                        // Dispose removes this handler again; while it stays subscribed, the
                        // machine record holds a reference to this provider and keeps calling it.
                        machine.CommunicationBroken += this.machine_CommunicationBroken;
                    }
                    break;
                default:
                    break;
            }           
        }

        /// <summary>
        /// machine_CommunicationBroken handler
        /// </summary>
        /// <param name="sender">object of type object</param>
        /// <param name="e">object event args</param>
        private void machine_CommunicationBroken(object sender, EventArgs e)
        {
            // Turns the record's break notification into this provider's own MachineUnavailable
            // event, with the provider as sender and empty event args.
            this.FireMachineUnavailable();
        }
        #endregion

        #region IFileSystemProvider implementation     
        #region GetAbsoulotePathFromRelativePath
        /// <summary>
        /// Fetch Absoulote path from relative path
        /// </summary>
        /// <param name="relativePath">Relative path</param>
        /// <returns>Absolute path as string</returns>
        public string GetAbsoulotePathFromRelativePath(string relativePath)
        {
            string toReturn = string.Empty;

            // Machine providers build an administrative-share UNC path from the descriptor Name,
            // and every other provider type joins the relative path onto its BasePath.
            if(this.ProviderType == Dashboards.Shared.ProviderType.Machine )
            {
                // Example: Name "host1" and relativePath "C:\Data" give "\\host1\C:\Data", and the
                // Replace below turns that into "\\host1\C$\Data".
                toReturn= string.Format("\\\\{0}\\{1}", this.ProviderDescriptor.Name, relativePath);
                // Replace acts on the whole string, so every colon in relativePath becomes '$',
                // not only the one after the drive letter.
                toReturn = toReturn.Replace(':', '$');
            }
            else
            {
                // Trailing backslashes are trimmed from BasePath so that one separator joins the
                // parts: "D:\Share\" with "docs\a.txt" gives "D:\Share\docs\a.txt". relativePath
                // itself is not trimmed, so a leading backslash on it produces two separators in a
                // row.
                toReturn =  this.ProviderDescriptor.BasePath.TrimEnd(new Char[] { '\\' }) + "\\"+relativePath;
            }      

            return toReturn;
        }
        #endregion
        #region SetOpCode
        /// <summary>
        /// Set Operation code
        /// </summary>
        /// <param name="defaultBag">object of type ActionPropertyBag</param>
        /// <param name="eCodeRequests">FileSystemProviderOperationCode</param>
        protected void SetOpCode(ActionPropertyBag defaultBag,FileSystemProviderOperationCode eCodeRequests)
        {
            // Stores the enum as an int under "opCode". ParseResponse reads this same key back and
            // casts it to FileSystemProviderOperationCode to decide how to unpack a reply, so both
            // sides must keep the key and the numeric form. The result of TrySetValue is ignored.
            defaultBag.TrySetValue("opCode", Convert.ToInt32(eCodeRequests));
        } 
        #endregion
        #region GetDefaultPropertyBag
        /// <summary>
        /// Get Default Property Bag
        /// </summary>
        /// <param name="InstructionId">Instruction Id</param>
        /// <returns>Action PropertyBag</returns>
        private ActionPropertyBag GetDefaultPropertyBag(String InstructionId)
        {
            // Resolves the instruction by id through the lazily created factory. The same id must
            // then be passed to StartOperation or RunInstruction, because the bag comes from this
            // instruction's handler.
            Instruction oInstruction = oInstructionFactory.GetInstruction(InstructionId);
            ActionEventHandler oActEvtHandler = oInstruction.GetActionEventHandler();

            // Each call returns a fresh default bag from the handler, which the operation methods
            // then fill with the opCode and their own arguments.
            return oActEvtHandler.CreateDefaultActionPropertyBag();
        } 
        #endregion
        #region FireMachineUnavailable
        /// <summary>
        /// Fires when request is not processing because machine is inavailable .
        /// </summary>
        private void FireMachineUnavailable()
        {
            // Handlers run synchronously on the thread that reported the break; with no
            // subscribers the call does nothing.
            if (this.MachineUnavailableEventHandler != null)
            {
                this.MachineUnavailableEventHandler(this, EventArgs.Empty);
            }
        } 
        #endregion

        #region RunSearchInstruction
        /// <summary>
        /// Run Search Instruction
        /// </summary>
        /// <param name="instructionId">instructionId as string</param>
        /// <param name="defaultBag">object of type ActionPropertyBag</param>
        /// <param name="oAction">out parameter of type paAction</param>
        /// <returns>paAction as out parameter</returns>
        private  paAction RunSearchInstruction(string instructionId, ActionPropertyBag defaultBag, out paAction oAction)
        {
            if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
            {
                throw new Exception(string.Format("Machine {0} is not available at this moment.", ((paMachineRecord)this.record).sName));
            }

            ZalriVioDashboardRequest request = this.factory.RunInstruction(instructionId, record, defaultBag, out oAction);
            return request.Result;
        } 
        #endregion
        #region StartOperation
        /// <summary>
        /// Start Operation
        /// </summary>
        /// <param name="instructionId">instructionId as string</param>
        /// <param name="defaultBag">object of type ActionPropertyBag</param>
        /// <returns>paaction</returns>
        protected paAction StartOperation(string instructionId, ActionPropertyBag defaultBag)
        {
            // Uses the RunInstruction overload that returns a request to wait on, unlike the
            // asynchronous paths, which pass this provider and an AsyncOperationRequest instead.
            ZalriVioDashboardRequest request = this.factory.RunInstruction(instructionId, record, defaultBag);
            // Blocks the caller for at most 10000 ms. A request that has not finished by then
            // raises a plain Exception; nothing here cancels the remote work.
            if (!request.Wait(10000))//wait for 10 seconds
            {
                throw new Exception("Request timeout.");
            }
            // The returned paAction carries eResult, sMessage and the "response" property that the
            // callers unpack.
            return request.Result;
        } 
        #endregion

        #region StartAsyncOperation
        /// <summary>
        /// Start Asyn Operation
        /// </summary>
        /// <param name="request">object type AsyncOperationRequest</param>
        /// <param name="instructionId">instructionId as string</param>
        /// <param name="defaultBag">object of type ActionPropertyBag</param>
        private void StartAsyncOperation(AsyncOperationRequest<IFileSystemProvider> request, string instructionId, ActionPropertyBag defaultBag)
        {
            // Dispatches without waiting. The factory receives this provider and the request, so
            // the outcome is delivered through the request later, not returned here.
            this.factory.RunInstruction(this,request,instructionId, record, defaultBag);
        } 
        #endregion
        #region StartBasicOperation
        /// <summary>
        /// Start Basic Operation
        /// </summary>
        /// <param name="instructionId">instructionId as string</param>
        /// <param name="defaultBag">object of type ActionPropertyBag</param>
        /// <returns>ActionResultValue</returns>
        protected ActionResultValue StartBasicOperation(string instructionId, ActionPropertyBag defaultBag)
        {
            paAction result = null;
            try
            {
                // Any exception from dispatch or from the ten-second wait, including the timeout,
                // becomes a failed ActionResultValue holding the full inner-exception text, so
                // callers of this method get a value back instead of an exception.
                result = StartOperation(instructionId, defaultBag);
            }
            catch (Exception ex)
            {
                return new ActionResultValue() { IsSuccess = false, ErrorDescription = sxDebug.GetRecursiveException(ex) };
            }

            // A completed action that reports anything other than Success becomes a failure
            // carrying the remote sMessage.
            if (result.eResult != eActionResult.Success)
            {
                return new ActionResultValue() { IsSuccess = false, ErrorDescription = result.sMessage };
            }
            try
            {
                // The "as" cast yields null when the response is missing or of another type, so a
                // successful action can still return null here. Only an exception thrown by
                // GetProperty itself reaches the catch below.
                var response = result.GetProperty("response") as ActionResultValue;
                return response;

            }
            catch (Exception ex)
            {
                // The error text names the descriptor's UniqueName so a failure can be traced to
                // the provider that answered.
                string errorDescription = string.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\nMachine: {0}\r\nError Description: {1}", this.ProviderDescriptor.UniqueName, sxDebug.GetRecursiveException(ex));
                return new ActionResultValue() { IsSuccess = false, ErrorDescription = errorDescription };
            }
        } 
        #endregion
        #region StartBasicAsyncOperation
        /// <summary>
        /// Start Basic Async Operation
        /// </summary>
        /// <param name="request">object type AsyncOperationRequest</param>
        /// <param name="instructionId">instructionId as string</param>
        /// <param name="defaultBag">object of type ActionPropertyBag</param>
        private void StartBasicAsyncOperation(AsyncOperationRequest<IFileSystemProvider> request, string instructionId, ActionPropertyBag defaultBag)
        {
            try
            {
                // Exceptions are written to Trace and rethrown unchanged. Every public ...Async
                // caller catches them and passes them to request.SetProviderResponse, so they
                // never escape to that method's caller.
                this.StartAsyncOperation(request, instructionId, defaultBag);
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Async Operation failed with the exception message : {0} ", e.Message));
                throw;
            }
        } 
        #endregion
        #region Description
        /// <summary>
        /// Provider Description
        /// </summary>
        public Dashboards.Shared.ProviderDescriptor Description
        {
            // Returns the descriptor given to the constructor; UniqueName below reads through this
            // property.
            get { return this.ProviderDescriptor; }
        }
        #endregion
        #region GetFolders
        /// <summary>
        /// Get Folders
        /// </summary>
        /// <param name="req">object of type RequestFilesOrFolders</param>
        /// <returns>array of type ProviderFolderInfo</returns>
        public ProviderFolderInfo[] GetFolders(RequestFilesOrFolders req)
        {
            paAction response = null;
            // Builds the bag for the folder-listing instruction. The same id is repeated in
            // StartOperation below and in GetFoldersAsync, and all of them must match.
            var defaultBag = this.GetDefaultPropertyBag("51f95a92-0f12-4546-9cde-03c43a3f0447");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetFolders);
            defaultBag.TrySetValue("foldersRequest", req);
            try
            {
                // Unlike the methods that go through StartBasicOperation, this one lets exceptions
                // from dispatch, including the ten-second timeout, reach the caller.
                response = this.StartOperation("51f95a92-0f12-4546-9cde-03c43a3f0447", defaultBag);
            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                // eResult is not checked here. A failed action without a response gives null
                // through the "as" cast, and only a GetProperty that throws ends in the wrapped
                // exception below.
                var value = response.GetProperty("response") as ProviderFolderInfo[];
                return value;
            }
            catch (Exception ex)
            {
                // The new exception keeps the original one as InnerException and adds the
                // descriptor's UniqueName to the message.
                string errorMessage = String.Format("Failed to GetFolders.\r\nParemeters:\r\nProviderDescriptor: {0}", this.ProviderDescriptor.UniqueName);
                throw new Exception(errorMessage, ex);
            }
        } 
        #endregion
        #region CreateFolder
        /// <summary>
        /// Create Folder
        /// </summary>
        /// <param name="path">folder path</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue CreateFolder(string path)
        {
            // The bag carries the CreateFolder opCode and the path. StartBasicOperation turns
            // timeouts, remote failures and unreadable replies into an ActionResultValue with
            // IsSuccess false instead of throwing.
            var defaultBag = this.GetDefaultPropertyBag("d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.CreateFolder);
            defaultBag.TrySetValue("path", path);
            var actionResults = StartBasicOperation("d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975", defaultBag);


            return actionResults;

        } 
        #endregion
        #region DeleteFolder
        /// <summary>
        /// Delete Folder
        /// </summary>
        /// <param name="folderName">folder name</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue DeleteFolder(string folderName)
        {
            // Same pattern as CreateFolder, except that the argument is stored under the
            // "folderName" key rather than "path".
            var defaultBag = this.GetDefaultPropertyBag("ddddb869-4e81-465f-b5ae-898420d06292");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.DeleteFolder);
            defaultBag.TrySetValue("folderName", folderName);
            var actionResults = StartBasicOperation("ddddb869-4e81-465f-b5ae-898420d06292", defaultBag);

            return actionResults;

        } 
        #endregion
        #region CopyFolder
        /// <summary>
        /// Copy Folder
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">object of type FileSystemCopyInfo</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue CopyFolder(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            var defaultBag = this.GetDefaultPropertyBag("c9539ecc-b03a-4b11-801a-bac3741f3cd9");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.CopyFolder);
            defaultBag.TrySetValue("sourcePath", sourcePath);
            defaultBag.TrySetValue("targetPath", targetPath);
            defaultBag.TrySetValue("copyInfo", copyInfo);
            // The copy info is registered with the factory before the request is sent, so the
            // registration exists even when the operation then fails or times out.
            this.factory.AddCopyInfo(copyInfo);
            var actionResults = StartBasicOperation("c9539ecc-b03a-4b11-801a-bac3741f3cd9", defaultBag);
            return actionResults;

        } 
        #endregion
        #region MoveFolder
        /// <summary>
        /// Move Folder
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">object type FileSystemCopyInfo</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue MoveFolder(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            // Uses the same keys as CopyFolder with the MoveFolder opCode and its own instruction
            // id; the copy info is registered with the factory before dispatch here too.
            var defaultBag = this.GetDefaultPropertyBag("99f8fc09-c814-4a20-9919-fd88bd377f86");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.MoveFolder);
            defaultBag.TrySetValue("sourcePath", sourcePath);
            defaultBag.TrySetValue("targetPath", targetPath);
            defaultBag.TrySetValue("copyInfo", copyInfo);
            this.factory.AddCopyInfo(copyInfo);
            var actionResults = StartBasicOperation("99f8fc09-c814-4a20-9919-fd88bd377f86", defaultBag);
            return actionResults;

        } 
        #endregion
        #region RenameFolder

        /// <summary>
        /// Rename Folder
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue RenameFolder(string sourcePath, string targetPath)
        {
            // Sends only the opCode and the two paths. Renames register no copy info with the
            // factory.
            var defaultBag = this.GetDefaultPropertyBag("1106fad4-6aa4-4500-8217-c2a45ad89780");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.RenameFolder);
            defaultBag.TrySetValue("sourcePath", sourcePath);
            defaultBag.TrySetValue("targetPath", targetPath);
            var actionResults = StartBasicOperation("1106fad4-6aa4-4500-8217-c2a45ad89780", defaultBag);
            return actionResults;
        } 
        #endregion
        #region RenameFile
        /// <summary>
        /// Rename File
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue RenameFile(string sourcePath, string targetPath)
        {
            // Same shape as RenameFolder, with the RenameFile opCode and its own instruction id.
            var defaultBag = this.GetDefaultPropertyBag("bae6519b-6fc4-4187-849e-24c0fb2bd972");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.RenameFile);
            defaultBag.TrySetValue("sourcePath", sourcePath);
            defaultBag.TrySetValue("targetPath", targetPath);
            var actionResults = StartBasicOperation("bae6519b-6fc4-4187-849e-24c0fb2bd972", defaultBag);
            return actionResults;

        } 
        #endregion
        #region GetFiles
        /// <summary>
        /// Get Files
        /// </summary>
        /// <param name="req">object of type RequestFilesOrFolders</param>
        /// <returns>array of type ProviderFileInfo</returns>
        public ProviderFileInfo[] GetFiles(RequestFilesOrFolders req)
        {
            // Mirrors GetFolders using the "filesRequest" key. Dispatch errors and timeouts
            // propagate, a missing or mistyped response returns null, and a throwing GetProperty
            // is wrapped with UniqueName.
            paAction response = null;
            var defaultBag = this.GetDefaultPropertyBag("b4f07b3f-7a6e-4dbb-8c52-7366a13b583f");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetFiles);
            defaultBag.TrySetValue("filesRequest", req);
            try
            {
                response = this.StartOperation("b4f07b3f-7a6e-4dbb-8c52-7366a13b583f", defaultBag);
            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                ProviderFileInfo[] value = response.GetProperty("response") as ProviderFileInfo[];
                return value;
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format("Failed to GetFilesData.\r\nParemeters:\r\nProviderDescriptor: {0}", this.ProviderDescriptor.UniqueName);
                throw new Exception(errorMessage, ex);
            }
        } 
        #endregion
        #region  CopyFile
        /// <summary>
        /// Copy File
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo"> object type FileSystemCopyInfo</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue CopyFile(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            // The copy info goes both into the bag and into the factory's registry before
            // StartBasicOperation runs.
            var defaultBag = this.GetDefaultPropertyBag("2e3666f9-f8b5-4968-ba00-1ececa835f9e");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.CopyFile);
            defaultBag.TrySetValue("sourcePath", sourcePath);
            defaultBag.TrySetValue("targetPath", targetPath);
            defaultBag.TrySetValue("copyInfo", copyInfo);
            this.factory.AddCopyInfo(copyInfo);
            var actionResults = StartBasicOperation("2e3666f9-f8b5-4968-ba00-1ececa835f9e", defaultBag);
            return actionResults;

        } 
        #endregion
        #region DeleteFile
        /// <summary>
        /// Delete File
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue DeleteFile(string path)
        {
            // Sends only the opCode and "path"; any failure comes back inside the returned
            // ActionResultValue rather than as an exception.
            var defaultBag = this.GetDefaultPropertyBag("a2135496-ec76-4c84-929c-e3123bde4cf9");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.DeleteFile);
            defaultBag.TrySetValue("path", path);
            var actionResults = StartBasicOperation("a2135496-ec76-4c84-929c-e3123bde4cf9", defaultBag);

            return actionResults;

        } 
        #endregion
        #region MoveFile
        /// <summary>
        /// Move File
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">object file system copyinfo</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue MoveFile(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            // Same keys as CopyFile with the MoveFile opCode; the copy info is registered before
            // the request is sent.
            var defaultBag = this.GetDefaultPropertyBag("54a27380-3f4c-4a9e-8254-9783d8ba6e13");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.MoveFile);
            defaultBag.TrySetValue("sourcePath", sourcePath);
            defaultBag.TrySetValue("targetPath", targetPath);
            defaultBag.TrySetValue("copyInfo", copyInfo);
            this.factory.AddCopyInfo(copyInfo);
            var actionResults = StartBasicOperation("54a27380-3f4c-4a9e-8254-9783d8ba6e13", defaultBag);
            return actionResults;
        } 
        #endregion
        #region SetAttributes
        /// <summary>
        /// Set Attributes
        /// </summary>
        /// <param name="path">file path</param>
        /// <param name="attributes">file attributes</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue SetAttributes(string path, System.IO.FileAttributes[] attributes)
        {
            // The attribute array is passed on unchanged under "attributes"; this method does not
            // check it for null or empty.
            var defaultBag = this.GetDefaultPropertyBag("3e7ba294-4dfd-4940-a670-f3c9ec2d0363");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.SetAttributes);
            defaultBag.TrySetValue("path", path);
            defaultBag.TrySetValue("attributes", attributes);
            var actionResults = StartBasicOperation("3e7ba294-4dfd-4940-a670-f3c9ec2d0363", defaultBag);
            return actionResults;
        } 
        #endregion

        #region ShowProperties
        /// <summary>
        /// Show Properties
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue ShowProperties(string path)
        {
            // Sent like the other single-path operations. Only the ActionResultValue comes back;
            // this method reads no property data out of it.
            var defaultBag = this.GetDefaultPropertyBag("9c69e436-7e7c-4ec6-8975-9ad381206b6a");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.ShowProperties);
            defaultBag.TrySetValue("path", path);
            var actionResults = StartBasicOperation("9c69e436-7e7c-4ec6-8975-9ad381206b6a", defaultBag);
            return actionResults;
        } 
        #endregion
        #region GetSecurityInfo
        /// <summary>
        /// Get Security Info
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>FileSystemSecurityDescriptor</returns>
        public FileSystemSecurityDescriptor GetSecurityInfo(string path)
        {
            // Reads the reply directly, as GetFolders does. Timeouts and dispatch errors
            // propagate, a missing or mistyped response returns null, and a throwing GetProperty
            // is wrapped with the operation name and UniqueName.
            var defaultBag = this.GetDefaultPropertyBag("ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetSecurityInfo);
            defaultBag.TrySetValue("path", path);
            paAction response = null;
            try
            {
                response = this.StartOperation("ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5", defaultBag);
            }
            catch (Exception)
            {
                throw;
            }


            try
            {
                var value = response.GetProperty("response") as FileSystemSecurityDescriptor;
                return value;
            }
            catch (Exception ex)
            {
                string errorDescription = string.Format("Failed to GetSecurityInfo.\r\nParemeters:\r\nOperation: {0}\r\nProviderDescriptor: {1}", FileSystemProviderOperationCode.GetSecurityInfo.ToString(), this.ProviderDescriptor.UniqueName);
                throw new Exception(errorDescription, ex);
            }

        } 
        #endregion
        #region Distribute
        /// <summary>
        /// Distribute
        /// </summary>
        /// <param name="absoluteSourcePath">absolute source path</param>
        /// <param name="relativeTargetPath">relative target path</param>
        /// <param name="copyInfo">file system copy info</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue Distribute(string absoluteSourcePath, string relativeTargetPath, FileSystemCopyInfo copyInfo)
        {

            // The source is given as an absolute path and the target as a relative one, matching
            // the two bag keys set below.
            var defaultBag = this.GetDefaultPropertyBag("ffa495f5-2d70-4f1f-be84-3984d3d1acc1");

            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.Distribute);
            defaultBag.TrySetValue("absoluteSourcePath", absoluteSourcePath);
            defaultBag.TrySetValue("relativeTargetPath", relativeTargetPath);
            defaultBag.TrySetValue("copyInfo", copyInfo);
            this.factory.AddCopyInfo(copyInfo);
            // Adds the factory's impersonation settings to the bag. Distribute and Gather, in both
            // their synchronous and asynchronous forms, are the only operations here that do this.
            this.SetImpersonationObjectForAction(this.factory.GetProviderFactoryImpersonationObject(), defaultBag);


            var actionResults = StartBasicOperation("ffa495f5-2d70-4f1f-be84-3984d3d1acc1", defaultBag);

            return actionResults;
        } 
        #endregion
        #region Gather
        /// <summary>
        /// Gather
        /// </summary>
        /// <param name="gatherRequest">FileSystem gather request</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue Gather(GatherRequest gatherRequest)
        {
            // The copy info is taken from gatherRequest.Info, both for the bag and for the factory
            // registry. A null gatherRequest raises NullReferenceException here, before anything
            // is sent.
            var defaultBag = this.GetDefaultPropertyBag("17d46dc7-2af7-4f08-b004-cba6b03c248a");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.Gather);
            defaultBag.TrySetValue("gatherRequest", gatherRequest);
            defaultBag.TrySetValue("copyInfo", gatherRequest.Info);
            this.factory.AddCopyInfo(gatherRequest.Info);
            this.SetImpersonationObjectForAction(this.factory.GetProviderFactoryImpersonationObject(), defaultBag);

            var actionResults = StartBasicOperation("17d46dc7-2af7-4f08-b004-cba6b03c248a", defaultBag);

            return actionResults;
        }

        /// <summary>
        /// Set Impersonation Object For Action
        /// </summary>
        /// <param name="obj">Object of type ImpersonationObject</param>
        /// <param name="bag">object of type ActionPropertyBag</param>
        private void SetImpersonationObjectForAction(ImpersonationObject obj, ActionPropertyBag bag)
        {
            // User name, password and domain are copied into the bag only when the factory
            // supplies an impersonation object.
            if (obj != null)
            {
                bag.TrySetValue("altUser", obj.UserName);
                bag.TrySetValue("altPassword", obj.Password);
                bag.TrySetValue("altDomain", obj.Domain);
            }

            // The flag is set on every call, whether or not credentials were copied above.
            bag.TrySetValue("useAltCredentials", true);
        } 
        #endregion
        #region GetFolderSize
        /// <summary>
        /// Get Folder Size
        /// </summary>
        /// <param name="request">folder size request</param>
        /// <returns>ActionResultValueEx</returns>
        public ActionResultValueEx GetFolderSize(FolderSizeRequest request)
        {
            // Sends the request object under "sizeRequestString" and this provider's hash code
            // under "providerhash", the same two keys GetFolderSizeAsync uses.
            var defaultBag = this.GetDefaultPropertyBag("111905e3-0678-47b5-b0fa-ee7174477908");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetFolderSize);
            defaultBag.TrySetValue("sizeRequestString", request);
            defaultBag.TrySetValue("providerhash", this.GetHashCode());
            // The explicit cast throws InvalidCastException for any result that is not an
            // ActionResultValueEx, such as the plain failure values StartBasicOperation builds; a
            // null result passes through as null.
            ActionResultValueEx actionResults = (ActionResultValueEx)this.StartBasicOperation("111905e3-0678-47b5-b0fa-ee7174477908", defaultBag);
            return actionResults;

        } 
        #endregion

        #region SetPermission
        /// <summary>
        /// Set permission
        /// </summary>
        /// <param name="permission">permisson</param>
        /// <returns>ActionResultValueEx</returns>
        public ActionResultValueEx SetPermission(NTFSPermissionSet permission)
        {
            // The path, the recursion flag, and the source account name and SID are sent as
            // separate keys alongside the whole permission set.
            var defaultBag = this.GetDefaultPropertyBag("dbbcae11-a770-4b72-9e00-a3330e01f565");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.SetPermission);
            defaultBag.TrySetValue("path", permission.Path);
            defaultBag.TrySetValue("permission", permission);
            defaultBag.TrySetValue("recursive", permission.Recursive);
            defaultBag.TrySetValue("account", permission.SourceAccount);
            defaultBag.TrySetValue("accountSid", permission.SourceAccountSid);
            // The permission set is registered with the factory before the request is dispatched.
            this.factory.AddMigratePermission(permission);
            ActionResultValueEx actionResultValue = this.StartBasicOperation("dbbcae11-a770-4b72-9e00-a3330e01f565", defaultBag) as ActionResultValueEx;
            // Value is replaced with a ResultsMultiMigrate built locally from
            // permission.MigrationCollection, so any value the remote side placed there is not
            // kept.
            actionResultValue.Value = new ResultsMultiMigrate(permission.MigrationCollection);
            return actionResultValue;
        } 
        #endregion
        #region SetOwner
        /// <summary>
        /// Set Owner
        /// </summary>
        /// <param name="path">file path</param>
        /// <param name="isFile">status for file</param>
        /// <param name="sid">sid</param>
        /// <returns>ActionResultValue</returns>
        public ActionResultValue SetOwner(string path, bool isFile, string sid)
        {
            // The sid argument is stored under the "account" key, the key SetPermission uses for
            // the source account name.
            var defaultBag = this.GetDefaultPropertyBag("95423449-3b08-4fd3-bedd-1bb0af5db5e8");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.SetOwner);
            defaultBag.TrySetValue("path", path);
            defaultBag.TrySetValue("isFile", isFile);
            defaultBag.TrySetValue("account", sid);
            var actionResults = StartBasicOperation("95423449-3b08-4fd3-bedd-1bb0af5db5e8", defaultBag);
            return actionResults;

        } 
        #endregion
        #endregion


        #region Asynchronized methods

        #region GetFoldersAsync
        /// <summary>
        /// Get Folders Asynchronized methods
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="req">object of type RequestFilesOrFolders</param>
        public void GetFoldersAsync(AsyncOperationRequest<IFileSystemProvider> request, RequestFilesOrFolders req)
        {
            // Errors while building the bag or dispatching are not thrown. They are reported
            // through request.SetProviderResponse with this provider as the source, so the caller
            // learns every outcome from the request.
            try
            {
                // Same instruction id and keys as GetFolders, so the reply carries the GetFolders
                // opCode that ParseResponse switches on.
                var defaultBag = this.GetDefaultPropertyBag("51f95a92-0f12-4546-9cde-03c43a3f0447");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetFolders);
                defaultBag.TrySetValue("foldersRequest", req);
                this.StartBasicAsyncOperation(request, "51f95a92-0f12-4546-9cde-03c43a3f0447", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region CreateFolderAsync
        /// <summary>
        /// Create Folder Asynchronized methods
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="path">file path</param>
        public void CreateFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                // Same bag as CreateFolder; failures before or during dispatch are delivered on
                // the request.
                var defaultBag = this.GetDefaultPropertyBag("d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.CreateFolder);
                defaultBag.TrySetValue("path", path);
                this.StartBasicAsyncOperation(request, "d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region DeleteFolderAsync
        /// <summary>
        /// Delete Folder Asynchronized methods
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="folderName">folder name</param>
        public void DeleteFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string folderName)
        {
            try
            {
                // Same bag as DeleteFolder, with the argument under "folderName".
                var defaultBag = this.GetDefaultPropertyBag("ddddb869-4e81-465f-b5ae-898420d06292");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.DeleteFolder);
                defaultBag.TrySetValue("folderName", folderName);
                this.StartBasicAsyncOperation(request, "ddddb869-4e81-465f-b5ae-898420d06292", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region CopyFolderAsync
        /// <summary>
        /// Copy Folder Asynchronized methods
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">FileSystemCopyInfo</param>
        public void CopyFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                var defaultBag = this.GetDefaultPropertyBag("c9539ecc-b03a-4b11-801a-bac3741f3cd9");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.CopyFolder);
                defaultBag.TrySetValue("sourcePath", sourcePath);
                defaultBag.TrySetValue("targetPath", targetPath);
                defaultBag.TrySetValue("copyInfo", copyInfo);
                this.factory.AddCopyInfo(copyInfo);
                paAction oAction;
                // This overload also returns the created action, which is recorded with the
                // factory against copyInfo.OperationId, the same id that StopCopyOperation takes.
                this.factory.RunInstruction(this, request, "c9539ecc-b03a-4b11-801a-bac3741f3cd9", record, defaultBag, out oAction);
                this.factory.AddActionCopyOperation(oAction, copyInfo.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region StopCopyOperation
/// <summary>
/// Stop Copy Operation Asynchronized methods
/// </summary>
/// <param name="operationId">int type operationid</param>
        public void StopCopyOperation(int operationId)
        {
            // Returns silently when the record is a machine that is not Ready; for any other
            // record the stop request is always forwarded to the factory.
            if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
            {
                return;
            }
            factory.SendStopCopyOperationRequest(operationId);
        } 
        #endregion
        #region StopThisProviderCopyOperation
        /// <summary>
        /// Get StopThisProviderCopyOperation Asynchronized methods
        /// </summary>
        public void StopThisProviderCopyOperation()
        {
            // Asks the factory to abort copies that belong to this provider instance. Dispose
            // calls this, and the same Ready check turns it into a no-op for an unavailable
            // machine.
            if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
            {
                return;
            }
            this.factory.AbortCopyOnSpecificProvider(this);
        } 
        #endregion


        #region MoveFolderAsync
        /// <summary>
        /// MoveFolder async
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">object of type FileSystemCopyInfo </param>
        public void MoveFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                // Built with the MoveFolder opCode; the action returned by RunInstruction is
                // recorded against copyInfo.OperationId, as in the copy operations.
                var defaultBag = this.GetDefaultPropertyBag("99f8fc09-c814-4a20-9919-fd88bd377f86");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.MoveFolder);
                defaultBag.TrySetValue("sourcePath", sourcePath);
                defaultBag.TrySetValue("targetPath", targetPath);
                defaultBag.TrySetValue("copyInfo", copyInfo);
                this.factory.AddCopyInfo(copyInfo);
                paAction oAction;
                this.factory.RunInstruction(this, request, "c9539ecc-b03a-4b11-801a-bac3741f3cd9", record, defaultBag, out oAction);
                this.factory.AddActionCopyOperation(oAction, copyInfo.OperationId);


            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region RenameFolderAsync
        /// <summary>
        /// Rename folder async
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        public void RenameFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath)
        {
            try
            {
                // Same bag as RenameFolder; the result arrives through the request.
                var defaultBag = this.GetDefaultPropertyBag("1106fad4-6aa4-4500-8217-c2a45ad89780");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.RenameFolder);
                defaultBag.TrySetValue("sourcePath", sourcePath);
                defaultBag.TrySetValue("targetPath", targetPath);
                this.StartBasicAsyncOperation(request, "1106fad4-6aa4-4500-8217-c2a45ad89780", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region RenameFileAsync
        /// <summary>
        /// Rename file async
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        public void RenameFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath)
        {
            try
            {
                // Same bag as RenameFile; the result arrives through the request.
                var defaultBag = this.GetDefaultPropertyBag("bae6519b-6fc4-4187-849e-24c0fb2bd972");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.RenameFile);
                defaultBag.TrySetValue("sourcePath", sourcePath);
                defaultBag.TrySetValue("targetPath", targetPath);
                this.StartBasicAsyncOperation(request, "bae6519b-6fc4-4187-849e-24c0fb2bd972", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region GetFolderSizeAsync
        /// <summary>
        /// Get Folder Size Async
        /// </summary>
        /// <param name="request">AsyncOperationRequest</param>
        /// <param name="sizeRequest">FolderSizeRequest </param>
        public void GetFolderSizeAsync(AsyncOperationRequest<IFileSystemProvider> request, FolderSizeRequest sizeRequest)
        {
            try
            {
                // Uses the same keys and hash code as GetFolderSize.
                var defaultBag = this.GetDefaultPropertyBag("111905e3-0678-47b5-b0fa-ee7174477908");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetFolderSize);
                defaultBag.TrySetValue("sizeRequestString", sizeRequest);
                defaultBag.TrySetValue("providerhash", this.GetHashCode());
                // The created action is stored in folderSizeRequestAction and replaces any earlier
                // one, so only the most recent size request can be aborted by the stop-folder-size
                // methods.
                this.factory.RunInstruction(this, request, "111905e3-0678-47b5-b0fa-ee7174477908", record, defaultBag, out this.folderSizeRequestAction);

            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion


        #region FireSizeRetrived
        /// <summary>
        /// SizeRetrived event - fires when the provider sends a retrieve size response.
        /// </summary>
        public event EventHandler<FolderSizeRetrivedEventArgs> SizeRetrived
        {
            // Same lock-free add loop as the other events; FireSizeRetrived raises these handlers.
            add
            {
                EventHandler<FolderSizeRetrivedEventArgs> handler = SizeRetrivedEventHandler;
                EventHandler<FolderSizeRetrivedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<FolderSizeRetrivedEventArgs> value2 = (EventHandler<FolderSizeRetrivedEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<FolderSizeRetrivedEventArgs>>(ref SizeRetrivedEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            // Same compare-and-retry removal loop as the other events.
            remove
            {
                EventHandler<FolderSizeRetrivedEventArgs> handler = SizeRetrivedEventHandler;
                EventHandler<FolderSizeRetrivedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<FolderSizeRetrivedEventArgs> value2 = (EventHandler<FolderSizeRetrivedEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<FolderSizeRetrivedEventArgs>>(ref SizeRetrivedEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }
        /// <summary>
        /// size retrived event fire sizeretrived event handler
        /// </summary>
        /// <param name="e">FolderSizeRetrivedEventArgs</param>
        public void FireSizeRetrived(FolderSizeRetrivedEventArgs e)
        {
            // Public so that the code delivering size responses can raise the event on this
            // provider; with no subscribers the call does nothing.
            if (this.SizeRetrivedEventHandler != null)
            {
                SizeRetrivedEventHandler(this, e);
            }
        } 
        #endregion

        #region StopAllRetrivedFolderSize
        /// <summary>
        /// Stop all retrived folder size
        /// </summary>
        public void StopAllRetrivedFolderSize()
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("Function: StopRetrivedFile at cuFileSystemProvider");
                // When no size request was ever started, there is nothing to abort and the method
                // returns.
                if (this.folderSizeRequestAction == null) return;
                System.Diagnostics.Trace.WriteLine("Function: StopSearch at paRegisterProvider. PostMessage");
                // The abort code is written onto the original action, which is then posted back as
                // a message. The property is set even when the machine check below returns early.
                this.folderSizeRequestAction.SetProperty("messageCode", "abortfoldersize");
                if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
                {
                    return;
                }
                // A fresh InstructionFactory is created to post the message instead of using
                // oInstructionFactory.
                InstructionFactory.CreateFactory().PostActionMessage(this.folderSizeRequestAction);
            }
            catch (Exception ex)
            {
                // Failures are logged as trace errors and not rethrown, so Dispose can call this
                // without being interrupted.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error has occurred during stop all retrieved folder size on file system controller.\r\n" + sxEventLog.GetExceptionDescription(ex));
            }
        } 
        #endregion
        #region StopRetrivedFolderSize
        /// <summary>
        /// Stop retriverd folder size
        /// </summary>
        /// <param name="path"></param>
        public void StopRetrivedFolderSize(string path)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("Function: StopRetrivedFile at cuFileSystemProvider");
                if (this.folderSizeRequestAction == null) return;
                System.Diagnostics.Trace.WriteLine("Function: StopSearch at paRegisterProvider. PostMessage");
                this.folderSizeRequestAction.SetProperty("messageCode", "abortfoldersizespecific");
                // A bare drive such as "C:" is sent as "C:\", and other paths are sent as given. A
                // null path throws here, and the catch below logs it.
                this.folderSizeRequestAction.SetProperty("relativepath", path.EndsWith(":") ? path + "\\" : path);
                if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
                {
                    return;
                }
                InstructionFactory.CreateFactory().PostActionMessage(this.folderSizeRequestAction);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error has occurred during stop retrieved folder size on file system controller.\r\n" + sxEventLog.GetExceptionDescription(ex));
            }
        }
        #endregion

        #region GetSecurityInfoAsync
        /// <summary>
        /// Get security info Async
        /// </summary>
        /// <param name="request">asyncoperationrequest</param>
        /// <param name="path">relative path</param>
        public void GetSecurityInfoAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                // Same bag as GetSecurityInfo; the descriptor arrives through the request, not as
                // a return value.
                var defaultBag = this.GetDefaultPropertyBag("ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetSecurityInfo);
                defaultBag.TrySetValue("path", path);
                this.StartBasicAsyncOperation(request, "ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5", defaultBag);

            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region GetFilesAsync
        /// <summary>
        /// Getfiles asynapi
        /// </summary>
        /// <param name="request">object of aync request</param>
        /// <param name="req">object of requestfilesorfolders</param>
        public void GetFilesAsync(AsyncOperationRequest<IFileSystemProvider> request, RequestFilesOrFolders req)
        {
            try
            {
                // Same bag as GetFiles under the "filesRequest" key.
                var defaultBag = this.GetDefaultPropertyBag("b4f07b3f-7a6e-4dbb-8c52-7366a13b583f");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetFiles);
                defaultBag.TrySetValue("filesRequest", req);
                this.StartBasicAsyncOperation(request, "b4f07b3f-7a6e-4dbb-8c52-7366a13b583f", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region CopyFileAsync
        /// <summary>
        /// Copy file async
        /// </summary>
        /// <param name="request">object of AsyncRequest</param>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">file copy info</param>
        public void CopyFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                // Built with the CopyFile opCode; the copy info is registered first, and the
                // returned action is recorded against copyInfo.OperationId.
                var defaultBag = this.GetDefaultPropertyBag("c9539ecc-b03a-4b11-801a-bac3741f3cd9");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.CopyFile);
                defaultBag.TrySetValue("sourcePath", sourcePath);
                defaultBag.TrySetValue("targetPath", targetPath);
                defaultBag.TrySetValue("copyInfo", copyInfo);
                this.factory.AddCopyInfo(copyInfo);
                paAction oAction;
                this.factory.RunInstruction(this, request, "c9539ecc-b03a-4b11-801a-bac3741f3cd9", record, defaultBag, out oAction);
                this.factory.AddActionCopyOperation(oAction, copyInfo.OperationId);

            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region DeleteFileAsync
        /// <summary>
        /// Delete file  asyncapi
        /// </summary>
        /// <param name="request">object of aync request</param>
        /// <param name="path">file path</param>
        public void DeleteFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                // Same bag as DeleteFile; errors go to the request.
                var defaultBag = this.GetDefaultPropertyBag("a2135496-ec76-4c84-929c-e3123bde4cf9");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.DeleteFile);
                defaultBag.TrySetValue("path", path);
                this.StartBasicAsyncOperation(request, "a2135496-ec76-4c84-929c-e3123bde4cf9", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region MoveFileAsync
        /// <summary>
        /// Move file async
        /// </summary>
        /// <param name="request">object of AsyncOperationRequest</param>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target path</param>
        /// <param name="copyInfo">file copy info</param>
        public void MoveFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                // Same keys as MoveFile; the returned action is recorded against the copy
                // OperationId so it can be stopped later.
                var defaultBag = this.GetDefaultPropertyBag("54a27380-3f4c-4a9e-8254-9783d8ba6e13");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.MoveFile);
                defaultBag.TrySetValue("sourcePath", sourcePath);
                defaultBag.TrySetValue("targetPath", targetPath);
                defaultBag.TrySetValue("copyInfo", copyInfo);
                this.factory.AddCopyInfo(copyInfo);
                paAction oAction;
                this.factory.RunInstruction(this, request, "54a27380-3f4c-4a9e-8254-9783d8ba6e13", record, defaultBag, out oAction);
                this.factory.AddActionCopyOperation(oAction, copyInfo.OperationId);

            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region DistributeAsync
        /// <summary>
        /// Distribute async
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="absoluteSourcePath">absolute source</param>
        /// <param name="relativeTargetPath">relative source</param>
        /// <param name="copyInfo">object of type FileSystemCopyInfo</param>
        public void DistributeAsync(AsyncOperationRequest<IFileSystemProvider> request, string absoluteSourcePath, string relativeTargetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                // Adds impersonation settings as Distribute does, then records the returned action
                // against the copy OperationId.
                var defaultBag = GetDefaultPropertyBag("ffa495f5-2d70-4f1f-be84-3984d3d1acc1");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.Distribute);
                defaultBag.TrySetValue("absoluteSourcePath", absoluteSourcePath);
                defaultBag.TrySetValue("relativeTargetPath", relativeTargetPath);
                defaultBag.TrySetValue("copyInfo", copyInfo);
                this.factory.AddCopyInfo(copyInfo);
                this.SetImpersonationObjectForAction(this.factory.GetProviderFactoryImpersonationObject(), defaultBag);


                paAction oAction;
                this.factory.RunInstruction(this, request, "ffa495f5-2d70-4f1f-be84-3984d3d1acc1", record, defaultBag, out oAction);

                this.factory.AddActionCopyOperation(oAction, copyInfo.OperationId);

            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region GatherAsync
        /// <summary>
        /// Gather async
        /// </summary>
        /// <param name="request">object of type AsyncOperationRequest</param>
        /// <param name="gatherRequest">Get gather request</param>
        public void GatherAsync(AsyncOperationRequest<IFileSystemProvider> request, GatherRequest gatherRequest)
        {
            try
            {
                // Takes the copy info and the operation id from gatherRequest.Info. A null
                // gatherRequest throws at the first key and is reported on the request instead of
                // propagating.
                var defaultBag = GetDefaultPropertyBag("17d46dc7-2af7-4f08-b004-cba6b03c248a");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.Gather);
                defaultBag.TrySetValue("gatherRequest", gatherRequest);
                defaultBag.TrySetValue("copyInfo", gatherRequest.Info);
                this.factory.AddCopyInfo(gatherRequest.Info);
                this.SetImpersonationObjectForAction(this.factory.GetProviderFactoryImpersonationObject(), defaultBag);


                paAction oAction;
                this.factory.RunInstruction(this, request, "17d46dc7-2af7-4f08-b004-cba6b03c248a", record, defaultBag, out oAction);
                this.factory.AddActionCopyOperation(oAction, gatherRequest.Info.OperationId);

            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }

        } 
        #endregion
        #region SetAttributesAsync
        /// <summary>
        /// set attribute async
        /// </summary>
        /// <param name="request">object asyncrequest</param>
        /// <param name="path">file path</param>
        /// <param name="attributes">file attributes</param>
        public void SetAttributesAsync(AsyncOperationRequest<IFileSystemProvider> request, string path, System.IO.FileAttributes[] attributes)
        {
            try
            {
                // Same bag as SetAttributes, with the array passed on unchanged.
                var defaultBag = this.GetDefaultPropertyBag("3e7ba294-4dfd-4940-a670-f3c9ec2d0363");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.SetAttributes);
                defaultBag.TrySetValue("path", path);
                defaultBag.TrySetValue("attributes", attributes);

                this.StartBasicAsyncOperation(request, "3e7ba294-4dfd-4940-a670-f3c9ec2d0363", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion

        #region ShowPropertiesAsync
        /// <summary>
        /// Show properties async
        /// </summary>
        /// <param name="request">object of AsynOperationRequest</param>
        /// <param name="path">file path</param>
        public void ShowPropertiesAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                // Same bag as ShowProperties.
                var defaultBag = this.GetDefaultPropertyBag("9c69e436-7e7c-4ec6-8975-9ad381206b6a");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.ShowProperties);
                defaultBag.TrySetValue("path", path);
                this.StartBasicAsyncOperation(request, "9c69e436-7e7c-4ec6-8975-9ad381206b6a", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region SetPermissionAsync
        /// <summary>
        /// Set permission Async
        /// </summary>
        /// <param name="request">object of type asyncoperationrequest</param>
        /// <param name="permission">permission settings</param>
        public void SetPermissionAsync(AsyncOperationRequest<IFileSystemProvider> request, NTFSPermissionSet permission)
        {
            try
            {
                // Uses the same keys as SetPermission and registers the permission set with the
                // factory before dispatch.
                var defaultBag = this.GetDefaultPropertyBag("dbbcae11-a770-4b72-9e00-a3330e01f565");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.SetPermission);
                defaultBag.TrySetValue("path", permission.Path);
                defaultBag.TrySetValue("permission", permission);
                defaultBag.TrySetValue("recursive", permission.Recursive);
                defaultBag.TrySetValue("account", permission.SourceAccount);
                defaultBag.TrySetValue("accountSid", permission.SourceAccountSid);

                this.factory.AddMigratePermission(permission);
                paAction oAction = null;
                this.factory.RunInstruction(this, request, "dbbcae11-a770-4b72-9e00-a3330e01f565", record, defaultBag, out oAction);
                // The returned action is recorded against permission.Path rather than an operation
                // id; that path is the key StopMigrateOperation takes.
                this.factory.AddActionMigrateOperation(oAction, permission.Path);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion
        #region StopMigrateOperation
        /// <summary>
        /// stop migrate operataion
        /// </summary>
        /// <param name="path">file path</param>
        public void StopMigrateOperation(string path)
        {
            // Sends nothing when the record is a machine that is not Ready; otherwise it asks the
            // factory to stop the migration registered for this path.
            if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
            {
                return;
            }
            this.factory.SendStopMigrateOperationRequest(path);
        }
        #endregion
        #region StopAllMigrateOperation
        /// <summary>
        /// stop all migration operation
        /// </summary>
        public void StopAllMigrateOperation()
        {
            // Forwards one stop-all request to the factory; as with the other stop methods,
            // nothing is sent for a machine that is not Ready.
            if (this.record is paMachineRecord && ((paMachineRecord)this.record).eState != CalnoRix.ZalriVio.eClientState.Ready)
            {
                return;
            }
            this.factory.SendRequestToStopAllMigrateOperation();
        }
        #endregion
        #region SetOwnerAsync
        /// <summary>
        /// set  owner async
        /// </summary>
        /// <param name="request">object of type async operation request</param>
        /// <param name="path">file path</param>
        /// <param name="isFile">status of fiel</param>
        /// <param name="sid">sid</param>
        public void SetOwnerAsync(AsyncOperationRequest<IFileSystemProvider> request, string path, bool isFile, string sid)
        {
            try
            {
                // Same bag as SetOwner, with the sid under "account".
                var defaultBag = this.GetDefaultPropertyBag("95423449-3b08-4fd3-bedd-1bb0af5db5e8");
                this.SetOpCode(defaultBag, FileSystemProviderOperationCode.SetOwner);
                defaultBag.TrySetValue("path", path);
                defaultBag.TrySetValue("isFile", isFile);
                defaultBag.TrySetValue("account", sid);
                this.StartBasicAsyncOperation(request, "95423449-3b08-4fd3-bedd-1bb0af5db5e8", defaultBag);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        } 
        #endregion



        #region StartSearch
        /// <summary>
        /// start search
        /// </summary>
        /// <param name="request">object of type filesystem search request</param>
        public void StartSearch(FileSystemSearchRequest request)
        { } 
        #endregion
        #region FindNext
        /// <summary>
        /// find next
        /// </summary>
        public void FindNext()
        { } 
        #endregion
        #region StopSearch
        /// <summary>
        /// stop serach provider
        /// </summary>
        public void StopSearch()
        {
        } 
        #endregion
        #region SearchResultFound
        /// <summary>
        /// SearchResultFound event - fires when result found.
        /// </summary>
        public event EventHandler<SearchResultFoundEventArgs> SearchResultFound
        {
            // Same lock-free add loop as the other events; FireSearchResultFound raises these
            // handlers.
            add
            {
                EventHandler<SearchResultFoundEventArgs> handler = SearchResultFoundEventHandler;
                EventHandler<SearchResultFoundEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<SearchResultFoundEventArgs> value2 = (EventHandler<SearchResultFoundEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<SearchResultFoundEventArgs>>(ref SearchResultFoundEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler<SearchResultFoundEventArgs> handler = SearchResultFoundEventHandler;
                EventHandler<SearchResultFoundEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<SearchResultFoundEventArgs> value2 = (EventHandler<SearchResultFoundEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<SearchResultFoundEventArgs>>(ref SearchResultFoundEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }
        #endregion
        #region SearchEnded
        /// <summary>
        /// SearchEnded event - fires when search ended.
        /// </summary>
        public event EventHandler<SearchEndedEventArgs> SearchEnded
        {
            // Same lock-free pattern; FireSearchEnded raises these handlers.
            add
            {
                EventHandler<SearchEndedEventArgs> handler = SearchEndedEventHandler;
                EventHandler<SearchEndedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<SearchEndedEventArgs> value2 = (EventHandler<SearchEndedEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<SearchEndedEventArgs>>(ref SearchEndedEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler<SearchEndedEventArgs> handler = SearchEndedEventHandler;
                EventHandler<SearchEndedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<SearchEndedEventArgs> value2 = (EventHandler<SearchEndedEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<SearchEndedEventArgs>>(ref SearchEndedEventHandler, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        } 
        #endregion
        #region FireSearchResultFound
        /// <summary>
        /// SearchResultFound event - fires when result found.
        /// </summary>
        public void FireSearchResultFound(SearchResultFoundEventArgs e)
        {
            // Results are passed on only while a request is current, its SearchSessionId matches
            // the one in the event args, and it has not been aborted. Results from an older or
            // aborted session are dropped.
            if (currentRequest != null && currentRequest.SearchSessionId == e.SearchSessionId && !currentRequest.Aborted)
            {
                if (SearchResultFoundEventHandler != null)
                {
                    SearchResultFoundEventHandler(this, e);
                }
            }
        } 
        #endregion
        #region FireSearchEnded
        /// <summary>
        /// Search Ended event - fires when search ended.
        /// </summary>
        public void FireSearchEnded()
        {
            // The searching flag is cleared under searchingGurard before subscribers are told the
            // search has ended.
            lock (this.searchingGurard)
            {
                this._isSearching = false;
            }

            // The stored search action is released, so the provider no longer holds an action for
            // the finished search.
            this.searchRequestAction = null;

            if (SearchEndedEventHandler != null)
            {
                // The event args carry currentRequest, which is null when no request was set.
                SearchEndedEventHandler(this, new SearchEndedEventArgs(currentRequest));
            }
        } 
        #endregion
        #endregion

        #region additional properties
        #region IsSearching
        /// <summary>
        /// IsSearching property accessor
        /// </summary>
        public bool IsSearching
        {
            get { return _isSearching; }
            set { _isSearching = value; }
        } 
        #endregion
        #region GetOption
        /// <summary>
        /// IFileSystemProvider member.
        /// </summary>
        public GetOptionsObject GetOption
        {
            // The field starts as a new GetOptionsObject, so the value is non-null unless a caller
            // assigns null.
            get { return this._getOption; }
            set { this._getOption = value; }
        } 
        #endregion
        #endregion

        #region ParseResponse
        /// <summary>
        /// Parse Response
        /// </summary>
        /// <param name="result">object of type paaction</param>
        /// <returns>object</returns>
        internal object ParseResponse(paAction result)
        {
            // For every handled case the method returns either the unpacked payload or an
            // Exception object and never throws, so callers must test the result's type. A missing
            // opCode gives the same Exception text as an unknown one.
            object opCode = result.GetProperty("opCode");
            if (opCode == null)
            {
                return new Exception("Operation code is unrecognizable");
            }

            // Convert.ToInt32 accepts the boxed int that SetOpCode stored. The enum cast does not
            // validate the number, so a value outside the enum ends in the default branch.
            int operationCode = Convert.ToInt32(opCode);
            FileSystemProviderOperationCode operationCodeEnum = (FileSystemProviderOperationCode)operationCode;

            // Prefers the action's full ExceptionDescription and otherwise falls back to sMessage
            // with a prefix; for example, sMessage "Access denied" gives "Error Description:
            // Access denied".
            string errorDescription = !string.IsNullOrEmpty(result.ExceptionDescription) ? result.ExceptionDescription : "Error Description: " + result.sMessage;
            switch (operationCodeEnum)
            {

                #region GetFolders
                case FileSystemProviderOperationCode.GetFolders:
                    try
                    {
                        // For the listing operations, a failed action and a null or mistyped
                        // response both come back as Exception objects.
                        if (result.eResult != eActionResult.Success)
                        {
                            return new Exception(errorDescription);
                        }
                        ProviderFolderInfo[] folderInfo = result.GetProperty("response") as ProviderFolderInfo[];

                        if (folderInfo == null)
                        {
                            return new Exception("Response is null.\r\nError Description: " + result.sMessage);
                        }

                        return folderInfo;
                    }
                    catch (Exception e)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + e.Message);
                    }
                #endregion

                #region FoldersSize
                case FileSystemProviderOperationCode.GetFolderSize:
                    try
                    {
                        // Returns the ActionResultValueEx as the remote side sent it, leaving its
                        // Value untouched.
                        if (result.eResult != eActionResult.Success)
                        {
                            return new Exception(errorDescription);
                        }
                        ActionResultValueEx actionResultValue = result.GetProperty("response") as ActionResultValueEx;

                        if (actionResultValue == null)
                        {
                            return new Exception("Response is null.\r\nError Description: " + result.sMessage);
                        }
                        return actionResultValue;
                    }
                    catch (Exception e)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + e.Message);
                    }
                #endregion

                #region GetFiles
                case FileSystemProviderOperationCode.GetFiles:
                    try
                    {

                        // Same rule as GetFolders, applied to a ProviderFileInfo array.
                        if (result.eResult != eActionResult.Success)
                        {
                            return new Exception(errorDescription);
                        }
                        ProviderFileInfo[] fileInfo = result.GetProperty("response") as ProviderFileInfo[];
                        if (fileInfo == null)
                        {
                            return new Exception("Response is null.\r\nError Description: " + result.sMessage);
                        }
                        return fileInfo;
                    }
                    catch (Exception e)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + e.Message);
                    }
                #endregion

                #region   File operations
                // All of these operations share one rule. Success with a readable
                // ActionResultValue returns it, success without one returns an Exception, and a
                // non-success action returns an ActionResultValue with IsSuccess false rather than
                // an Exception.
                case FileSystemProviderOperationCode.CopyFile:
                case FileSystemProviderOperationCode.DeleteFile:
                case FileSystemProviderOperationCode.MoveFile:
                case FileSystemProviderOperationCode.RenameFile:
                case FileSystemProviderOperationCode.Distribute:
                case FileSystemProviderOperationCode.Gather:
                case FileSystemProviderOperationCode.SetAttributes:
                case FileSystemProviderOperationCode.ShowProperties:
                case FileSystemProviderOperationCode.SetOwner:
                case FileSystemProviderOperationCode.CreateFolder:
                case FileSystemProviderOperationCode.DeleteFolder:
                case FileSystemProviderOperationCode.CopyFolder:
                case FileSystemProviderOperationCode.MoveFolder:
                case FileSystemProviderOperationCode.RenameFolder:
                    try
                    {
                        if (result.eResult == eActionResult.Success)
                        {
                            ActionResultValue actionResults = result.GetProperty("response") as ActionResultValue;
                            if (actionResults == null)
                            {
                                return new Exception(errorDescription);
                            }
                            return actionResults;
                        }
                        return new ActionResultValue() { IsSuccess = false, ErrorDescription = result.sMessage };
                    }
                    catch (Exception e)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + e.Message);
                    }
                #endregion

                #region SetPermissionMulti
                case FileSystemProviderOperationCode.SetPermission:
                    try
                    {
                        if (result.eResult == eActionResult.Success)
                        {
                            // Convert.ToBoolean turns a missing property (null) into false, in
                            // which case no multi results are read.
                            bool isMulti = Convert.ToBoolean(result.GetProperty("isMulti"));
                            ResultsMultiMigrate multiMigrate = null;
                            string multiResultsMigrateError = string.Empty;
                            if (isMulti)
                            {
                                try
                                {
                                    multiMigrate = result.GetProperty("resultsmultimigrate") as ResultsMultiMigrate;
                                }
                                catch (Exception e)
                                {
                                    // A failure while reading the multi results does not end the
                                    // parse; its message is kept and appended to the error
                                    // description below.
                                    multiResultsMigrateError = e.Message;
                                }
                            }

                            ActionResultValueEx actionResults = result.GetProperty("response") as ActionResultValueEx;
                            if (actionResults == null)
                            {
                                return new Exception(errorDescription);
                            }
                            // Value is set even when multiMigrate stayed null, which replaces any
                            // Value the remote side sent.
                            actionResults.Value = multiMigrate;
                            // Example: an ErrorDescription of "x" and a read error "y" give
                            // "x\r\ny"; with no read error nothing is added, although a null
                            // description becomes "" through the concatenation.
                            actionResults.ErrorDescription += String.IsNullOrEmpty(multiResultsMigrateError) ? "" : "\r\n" + multiResultsMigrateError;
                            return actionResults;
                        }
                        return new ActionResultValue() { IsSuccess = false, ErrorDescription = result.sMessage };
                    }
                    catch (Exception e)
                    {
                        // Unlike the other branches, an exception here yields a failed
                        // ActionResultValue instead of an Exception object.
                        return new ActionResultValue() { ErrorDescription = e.Message, IsSuccess = false };
                    }
                #endregion 

                #region  LoadedUserInfo
                case FileSystemProviderOperationCode.GetLoadedUsers:
                    try
                    {
                        if (result.eResult != eActionResult.Success)
                        {
                            return new Exception(errorDescription);
                        }
                        // A response of another type gives null, which is returned as it is.
                        return result.GetProperty("response") as System.Collections.Generic.List<LoadedUserInfo>;
                    }
                    catch (Exception e)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + e.Message);
                    }
                #endregion

                default:
                    // Any opCode without a branch, including a number outside the enum, gets the
                    // same Exception as a missing opCode.
                    return new Exception("Operation code is unrecognizable");
            }
        } 
        #endregion

        #region GetLoadedUsers
        /// <summary>
        /// Get Loaded Users
        /// </summary>
        /// <returns>list of type LoadedUserInfo</returns>
        public List<LoadedUserInfo> GetLoadedUsers()
        {
            var defaultBag = this.GetDefaultPropertyBag("2532da7a-aad6-45ed-868b-92a00015ced2");
            this.SetOpCode(defaultBag, FileSystemProviderOperationCode.GetLoadedUsers);
            // Called outside the try, so a timeout or dispatch error propagates to the caller.
            var result = this.StartOperation("2532da7a-aad6-45ed-868b-92a00015ced2", defaultBag);
            try
            {
                // A failed action or a throwing GetProperty yields an empty list, while a response
                // that is missing or not a List<LoadedUserInfo> yields null.
                if (result.eResult != eActionResult.Success)
                {
                    return new List<LoadedUserInfo>();
                }
                return result.GetProperty("response") as List<LoadedUserInfo>;
            }
            catch
            {
                return new List<LoadedUserInfo>();
            }
        } 
        #endregion
        #region Dispose
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            try
            {
                paMachineRecord machine
                    = this.record as paMachineRecord;

                // Only paMachineRecord records are torn down; for any other record Dispose does
                // nothing and Disposed is never raised.
                if (machine != null)
                {
                    // guardDispose makes repeated or concurrent calls run the teardown once.
                    lock (this.guardDispose)
                    {
                        if (this._bDisposed)
                        {
                            return;
                        }
                        // Pending work is stopped before the break handler is removed and Disposed
                        // is raised. Each of these stop methods returns early when the machine is
                        // not Ready.
                        this.StopSearch();
                        this.StopAllRetrivedFolderSize();
                        this.StopThisProviderCopyOperation();

                        machine.CommunicationBroken -= machine_CommunicationBroken;
                        if (DisposedEventHandler != null)
                        {
                            // Disposed handlers run while guardDispose is held, on the thread that
                            // called Dispose.
                            DisposedEventHandler(this, EventArgs.Empty);
                        }
                        // The flag is set last. If an earlier step throws, the empty catch leaves
                        // it false, and a later Dispose runs the whole teardown again.
                        this._bDisposed = true;
                    }
                }
            }
            catch
            {
            }
        } 
        #endregion

        #region UniqueName

        /// <summary>
        /// Returns an empty string when Description is null. The constructor already reads the
        /// descriptor's Type, so null here can arise only if a derived class clears the protected
        /// field.
        /// </summary>
        public string UniqueName
        {
            get 
            {
                if (this.Description != null)
                {
                    return this.Description.UniqueName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion



    }
}
