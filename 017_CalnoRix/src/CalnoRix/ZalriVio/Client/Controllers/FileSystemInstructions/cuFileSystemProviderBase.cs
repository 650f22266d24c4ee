/*
 * Turns each file and folder request into a remote instruction and sends it for one record. For
 * every call it fetches the default property bag for an instruction id, writes an operation code
 * and the call's arguments into it, and hands it to the FileSystemProviderFactory, which builds
 * and sends the request. Synchronous methods block for up to ten seconds in StartOperation and
 * then read the action's "response" property. The Async variants return at once and report through
 * the AsyncOperationRequest, and ParseActionResult maps a completed action to a typed result or an
 * Exception object chosen by its stored opCode. Copy, move, gather, distribute and permission
 * calls also register tracking data with the factory for the Stop methods, and a machine record's
 * CommunicationBroken event is relayed as MachineUnavailable until Dispose unhooks it.
 */
using Dashboards.Shared;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.FileMasterShared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalnoRix.General;
using CalnoRix.NTFSPermissions;
using CalnoRix.ZalriVio.Client.Contoller;

namespace CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions
{
    /// <summary>
    /// Each instance is bound at construction to one descriptor, one record and one factory, and
    /// every request it sends targets that record. The folder-size action field and the search
    /// fields below are per instance, so one provider tracks only its most recent folder-size
    /// action and a single current search request.
    /// </summary>
    public class cuFileSystemProviderBase : IFileSystemProvider, IDisposable, IDashboardProvider
    {
        /// <summary>
        /// Copied from the descriptor's Type in the constructor. It decides between the UNC form
        /// and the base-path form in GetAbsoulotePathFromRelativePath, and whether the record's
        /// CommunicationBroken event is subscribed.
        /// </summary>
        protected ProviderType ProviderType;
        /// <summary>
        /// Supplies the Name used for UNC paths, the BasePath used for non-machine paths, and the
        /// UniqueName used in error messages and in the UniqueName property.
        /// </summary>
        protected ProviderDescriptor ProviderDescriptor;

        /// <summary>
        /// Every request is built and sent through this factory. It also holds the copy and migrate
        /// registrations that AddCopyInfo, AddActionCopyOperation and AddActionMigrateOperation
        /// feed and that the Stop methods act on.
        /// </summary>
        protected FileSystemProviderFactory factory;

        private InstructionFactory _factory;
        /// <summary>
        /// Created on first access and reused for every default bag lookup after that. The two
        /// folder-size stop methods call InstructionFactory.CreateFactory directly and do not use
        /// this property.
        /// </summary>
        public InstructionFactory oInstructionFactory { get { if (_factory == null) { _factory = InstructionFactory.CreateFactory(); } return _factory; } }

        /// <summary>
        /// The target passed to every CreateRequest call. When it is a paMachineRecord, its eState
        /// gates the stop messages and its CommunicationBroken event drives MachineUnavailable.
        /// Other record types skip both.
        /// </summary>
        protected paRecord record;

        /// <summary>
        /// Raised from Dispose just before the instance marks itself disposed, and only when the
        /// record is a paMachineRecord.
        /// </summary>
        public event EventHandler Disposed;
        /// <summary>
        /// Raised, through FireMachineUnavailable, each time the machine record reports
        /// CommunicationBroken while this instance is still subscribed.
        /// </summary>
        public event EventHandler MachineUnavailable;

        public cuFileSystemProviderBase(FileSystemProviderFactory _factory, ProviderDescriptor _ProviderDescriptor, paRecord _record)
        {
            record = _record;
            factory = _factory;
            ProviderDescriptor = _ProviderDescriptor;
            ProviderType = _ProviderDescriptor.Type;
            // Only machine providers subscribe. If the record is not a paMachineRecord the as-cast
            // yields null and nothing is hooked, so MachineUnavailable can never fire for that
            // instance.
            if (ProviderType == ProviderType.Machine)
            {
                paMachineRecord machineRecord = _record as paMachineRecord;
                if(machineRecord != null) machineRecord.CommunicationBroken += new EventHandler(PaMachineRecord_CommunicationBroken);
            }
        }

        #region Event

        /// <summary>
        /// Relays the record's broken-communication notice to this provider's own
        /// MachineUnavailable subscribers, with this provider as sender instead of the record.
        /// </summary>
        private void PaMachineRecord_CommunicationBroken(object sender, EventArgs e)
        {
            FireMachineUnavailable();
        }

        #endregion Event

        #region Protected Methods

        /// <summary>
        /// Builds a full path from a provider-relative one. For a machine provider it forms
        /// "\\name\relative" and then replaces every ':' in the whole string with '$'. For example,
        /// name "SRV01" and "C:\Data" become "\\SRV01\C$\Data". For any other provider, trailing
        /// backslashes on BasePath are trimmed and exactly one is added: BasePath "D:\Share\" and
        /// "docs" give "D:\Share\docs".
        /// </summary>
        public string GetAbsoulotePathFromRelativePath(string relativePath)
        {
            string absolutePath = string.Empty;
            if (ProviderType == ProviderType.Machine)
            {
                absolutePath = string.Format("\\\\{0}\\{1}", ProviderDescriptor.Name, relativePath).Replace(':', '$');
            }
            else
            {
                absolutePath = ProviderDescriptor.BasePath.TrimEnd('\\') + "\\" + relativePath;
            }
            return absolutePath;
        }

        /// <summary>
        /// Stores the enum as an Int32 under "opCode". ParseActionResult later reads this same key
        /// back with Convert.ToInt32 to choose how to interpret a completed action, so the key name
        /// and the numeric form must stay in step with it.
        /// </summary>
        protected void SetOpCode(ActionPropertyBag defaultBag, FileSystemProviderOperationCode eCodeRequests)
        {
            bool bRet = defaultBag.TrySetValue("opCode", Convert.ToInt32(eCodeRequests));
        }

        /// <summary>
        /// Asks the instruction registered under the id for its default bag. Each public method
        /// then fills in the keys the remote side reads, and passes the same id again when it
        /// starts the operation.
        /// </summary>
        private ActionPropertyBag GetDefaultActionPropertyBag(string instructionId)
        {
            return oInstructionFactory.GetInstruction(instructionId).GetActionEventHandler().CreateDefaultActionPropertyBag();
        }

        /// <summary>
        /// Raises the event only when at least one handler is attached. EventArgs.Empty is passed
        /// because the event carries no data of its own.
        /// </summary>
        private void FireMachineUnavailable()
        {
            if (MachineUnavailable != null) MachineUnavailable(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends the request and blocks the calling thread until it completes or ten seconds pass.
        /// On timeout a plain Exception with "Request timeout." is thrown. Otherwise the completed
        /// paAction is returned without checking its eResult, so callers must inspect it
        /// themselves.
        /// </summary>
        protected paAction StartOperation(string instructionId, ActionPropertyBag defaultBag)
        {
            ZalriVioDashboardRequest request = factory.CreateRequest(instructionId, record, defaultBag);

            if (!request.Wait(TimeSpan.FromSeconds(10)))
            {
                throw new Exception("Request timeout.");
            }
            return request.Result;
        }

        /// <summary>
        /// Sends without waiting. The provider and the AsyncOperationRequest travel with the
        /// request so the outcome can be delivered to that request later, and the return value of
        /// CreateRequest is not kept.
        /// </summary>
        private void StartAsyncActionOperation(AsyncOperationRequest<IFileSystemProvider> extended, string instructionId, ActionPropertyBag actionPropertyBag)
        {
            factory.CreateRequest(this, extended, instructionId, record, actionPropertyBag);
        }

        /// <summary>
        /// Starts a basic operation and waits for the result.
        /// </summary>
        /// <returns>Returns the action result. If failed, returns a result that is not successful and holds the error description.</returns>
        protected ActionResultValue StartBasicOperation(string instructionId, ActionPropertyBag defaultBag)
        {
            // There are three failure routes, and each becomes an ActionResultValue with IsSuccess
            // false instead of an exception. A send failure or timeout carries the recursive
            // exception text. A non-success action carries its sMessage. A failure while reading
            // the response carries a message naming the provider's UniqueName.
            paAction pa = null;
            try
            {
                pa = StartOperation(instructionId, defaultBag);
            }
            catch (Exception e)
            {
                ActionResultValue temp = new ActionResultValue();
                temp.IsSuccess = false;
                temp.ErrorDescription = sxDebug.GetRecursiveException(e);
                return temp;
            }
            // pa is non-null here because StartOperation either returned an action or threw, and
            // the throw was already turned into a failure result above.
            if (pa.eResult != eActionResult.Success)
            {
                ActionResultValue temp = new ActionResultValue();
                temp.IsSuccess = false;
                temp.ErrorDescription = pa.sMessage;
                return temp;
            }
            try
            {
                // If the response property holds some other type, the as-cast yields null and that
                // null is returned as the result.
                return pa.GetProperty("response") as ActionResultValue;
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to resolve result from remote machine.\r\nParemeters:\r\nMachine: {0}\r\nError Description: {1}",
                         ProviderDescriptor.UniqueName, sxDebug.GetRecursiveException(e));
                ActionResultValue temp = new ActionResultValue();
                temp.IsSuccess = false;
                temp.ErrorDescription = message;
                return temp;
            }
        }
       
        /// <summary>
        /// Writes groupId into the bag before sending, because the bag must carry it when the
        /// request is created. Any exception is rethrown to the calling Async method, whose own
        /// catch reports it through SetProviderResponse.
        /// </summary>
        private void SetAsyncActionEventHandler(AsyncOperationRequest<IFileSystemProvider> extended, string instructionId, ActionPropertyBag actionPropertyBag)
        {
            try
            {
                SetGroupId(extended, actionPropertyBag);
                StartAsyncActionOperation(extended, instructionId, actionPropertyBag);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Protected Methods

        #region IFileMaster

        /// <summary>
        /// Exposes the same descriptor object passed to the constructor. UniqueName at the end of
        /// the class reads through this property.
        /// </summary>
        public ProviderDescriptor Description { get { return ProviderDescriptor; } }

        #region Folders

        /// <summary>
        /// Unlike the basic operations, failures propagate to the caller. A send failure or timeout
        /// from StartOperation is rethrown as is, and a failure reading the response is wrapped
        /// with the provider's UniqueName. The action's eResult is not checked, so a missing or
        /// differently typed response returns null.
        /// </summary>
        public ProviderFolderInfo[] GetFolders(RequestFilesOrFolders req)
        {
            paAction pa = null;
            ActionPropertyBag bag = GetDefaultActionPropertyBag("51f95a92-0f12-4546-9cde-03c43a3f0447");
            SetOpCode(bag, FileSystemProviderOperationCode.GetFolders);
            bool bRet = bag.TrySetValue("foldersRequest", req);

            try
            {
                pa = StartOperation("51f95a92-0f12-4546-9cde-03c43a3f0447", bag);
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                return pa.GetProperty("response") as ProviderFolderInfo[];
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to GetFolders.\r\nParemeters:\r\nProviderDescriptor: {0}", ProviderDescriptor.UniqueName), e);
            }
        }

        /// <summary>
        /// Follows the common synchronous pattern: default bag, opCode, arguments under the key
        /// names the remote side reads, then StartBasicOperation with the same instruction id.
        /// Errors come back inside the returned value and are not thrown.
        /// </summary>
        public ActionResultValue CreateFolder(string path)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975");
            SetOpCode(bag, FileSystemProviderOperationCode.CreateFolder);
            bool bRet = bag.TrySetValue("path", path);
            return StartBasicOperation("d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975", bag);
        }

        /// <summary>
        /// The folder to delete travels under the key "folderName", while the other single-path
        /// operations use "path".
        /// </summary>
        public ActionResultValue DeleteFolder(string folderName)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("ddddb869-4e81-465f-b5ae-898420d06292");
            SetOpCode(bag, FileSystemProviderOperationCode.DeleteFolder);
            bool bRet = bag.TrySetValue("folderName", folderName);

            return StartBasicOperation("ddddb869-4e81-465f-b5ae-898420d06292", bag);
        }

        /// <summary>
        /// Registers copyInfo with the factory before the request is sent. Unlike CopyFolderAsync,
        /// the synchronous variant does not pair a paAction with copyInfo.OperationId.
        /// </summary>
        public ActionResultValue CopyFolder(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("c9539ecc-b03a-4b11-801a-bac3741f3cd9");
            SetOpCode(bag, FileSystemProviderOperationCode.CopyFolder);
            bool bRet = bag.TrySetValue("sourcePath", sourcePath);
            bRet = bag.TrySetValue("targetPath", targetPath);
            bag.TrySetValue("copyInfo", copyInfo);
            factory.AddCopyInfo(copyInfo);
            return StartBasicOperation("c9539ecc-b03a-4b11-801a-bac3741f3cd9", bag);
        }

        /// <summary>
        /// Same shape as CopyFolder: source, target and copyInfo go into the bag, and copyInfo is
        /// registered with the factory before StartBasicOperation blocks.
        /// </summary>
        public ActionResultValue MoveFolder(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("99f8fc09-c814-4a20-9919-fd88bd377f86");
            SetOpCode(bag, FileSystemProviderOperationCode.MoveFolder);
            bool bRet = bag.TrySetValue("sourcePath", sourcePath);
            bag.TrySetValue("targetPath", targetPath);
            bRet = bag.TrySetValue("copyInfo", copyInfo);
            factory.AddCopyInfo(copyInfo);
            return StartBasicOperation("99f8fc09-c814-4a20-9919-fd88bd377f86", bag);
        }

        /// <summary>
        /// Only the two paths are sent. No copy info is registered, so a rename is not tracked by
        /// the factory's copy bookkeeping.
        /// </summary>
        public ActionResultValue RenameFolder(string sourcePath, string targetPath)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("1106fad4-6aa4-4500-8217-c2a45ad89780");
            SetOpCode(bag, FileSystemProviderOperationCode.RenameFolder);
            bool bRet = bag.TrySetValue("sourcePath", sourcePath);
            bRet = bag.TrySetValue("targetPath", targetPath);
            return StartBasicOperation("1106fad4-6aa4-4500-8217-c2a45ad89780", bag);
        }

        /// <summary>
        /// Mirrors RenameFolder with its own instruction id and the RenameFile opCode.
        /// </summary>
        public ActionResultValue RenameFile(string sourcePath, string targetPath)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("bae6519b-6fc4-4187-849e-24c0fb2bd972");
            SetOpCode(bag, FileSystemProviderOperationCode.RenameFile);
            bool bRet = bag.TrySetValue("sourcePath", sourcePath);
            bRet = bag.TrySetValue("targetPath", targetPath);

            return StartBasicOperation("bae6519b-6fc4-4187-849e-24c0fb2bd972", bag);
        }

        #region Async
        /// <summary>
        /// Returns at once. Any exception while building or sending the bag is reported through
        /// request.SetProviderResponse instead of being thrown. The folder list itself is delivered
        /// to the request later, not returned here.
        /// </summary>
        public void GetFoldersAsync(AsyncOperationRequest<IFileSystemProvider> request, RequestFilesOrFolders req)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("51f95a92-0f12-4546-9cde-03c43a3f0447");
                SetOpCode(bag, FileSystemProviderOperationCode.GetFolders);
                bool bRet = bag.TrySetValue("foldersRequest", req);
                SetAsyncActionEventHandler(request, "51f95a92-0f12-4546-9cde-03c43a3f0447", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Same async pattern as GetFoldersAsync. The path goes under "path", and
        /// SetAsyncActionEventHandler adds the groupId before sending.
        /// </summary>
        public void CreateFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975");
                SetOpCode(bag, FileSystemProviderOperationCode.CreateFolder);
                bag.TrySetValue("path", path);
                SetAsyncActionEventHandler(request, "d9d0f1c4-f96c-4fdb-8cc2-48d7b14ba975", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Uses the "folderName" key like the synchronous DeleteFolder, so both variants send the
        /// same bag shape apart from groupId.
        /// </summary>
        public void DeleteFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string folderName)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("ddddb869-4e81-465f-b5ae-898420d06292");
                SetOpCode(bag, FileSystemProviderOperationCode.DeleteFolder);
                bag.TrySetValue("folderName", folderName);
                SetAsyncActionEventHandler(request, "ddddb869-4e81-465f-b5ae-898420d06292", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Does not go through SetAsyncActionEventHandler, so no groupId is written here. It uses
        /// CreateRequestWithAction to obtain the paAction, and then records that action against
        /// copyInfo.OperationId with the factory.
        /// </summary>
        public void CopyFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("c9539ecc-b03a-4b11-801a-bac3741f3cd9");
                SetOpCode(bag, FileSystemProviderOperationCode.CopyFolder);
                bool bRet = bag.TrySetValue("sourcePath", sourcePath);
                bRet = bag.TrySetValue("targetPath", targetPath);
                bRet = bag.TrySetValue("copyInfo", copyInfo);
                // AuditingData is cast to Dictionary<string, string>. Dictionary.Add throws if
                // "fromFolder" is already present, and the cast throws if it is another type.
                // Either exception lands in the catch below and is reported to the request.
                factory.AddCopyInfo(copyInfo);
                ((Dictionary<string, string>)request.AuditingData).Add("fromFolder", sourcePath);
                // Filled by the out parameter of CreateRequestWithAction. It is only used to
                // register the copy operation.
                paAction pa;
                ZalriVioDashboardRequest request_ = factory.CreateRequestWithAction(this, request, "c9539ecc-b03a-4b11-801a-bac3741f3cd9", record, bag, out pa);
                factory.AddActionCopyOperation(pa, copyInfo.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        /// <summary>
        /// Non-machine records always send. A machine record sends only in the Ready or
        /// Different_Agent_Console_Version state, and in any other state the call returns silently
        /// with nothing sent.
        /// </summary>
        public void StopCopyOperation(int operationId)
        {
            paMachineRecord machineRecord = this.record as paMachineRecord;
            if (machineRecord != null)
            {
                if (machineRecord.eState != eClientState.Ready && machineRecord.eState != eClientState.Different_Agent_Console_Version) return;
            }
            this.factory.SendStopCopyOperationRequest(operationId);

        }

        /// <summary>
        /// Applies the same state gate as StopCopyOperation, then asks the factory to abort the
        /// copies associated with this instance. Dispose calls this as part of teardown.
        /// </summary>
        public void StopThisProviderCopyOperation()
        {
            paMachineRecord machineRecord = this.record as paMachineRecord;
            if (machineRecord != null)
            {
                if (machineRecord.eState != eClientState.Ready && machineRecord.eState != eClientState.Different_Agent_Console_Version) return;
            }
            this.factory.AbortCopyOnSpecificProvider(this);
        }

        /// <summary>
        /// Unlike CopyFolderAsync, this writes groupId through SetGroupId before registering
        /// copyInfo. It then adds the "fromFolder" audit entry and pairs the resulting action with
        /// copyInfo.OperationId.
        /// </summary>
        public void MoveFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("99f8fc09-c814-4a20-9919-fd88bd377f86");
                SetOpCode(bag, FileSystemProviderOperationCode.MoveFolder);
                bool bRet = bag.TrySetValue("sourcePath", sourcePath);
                bRet = bag.TrySetValue("targetPath", targetPath);
                bRet = bag.TrySetValue("copyInfo", copyInfo);
                SetGroupId(request, bag);
                factory.AddCopyInfo(copyInfo);
                ((Dictionary<string, string>)request.AuditingData).Add("fromFolder", sourcePath);
                paAction pa;
                ZalriVioDashboardRequest request_ = factory.CreateRequestWithAction(this, request, "99f8fc09-c814-4a20-9919-fd88bd377f86", record, bag, out pa);
                factory.AddActionCopyOperation(pa, copyInfo.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        /// <summary>
        /// AddOrEdit makes sure a "groupId" property exists before TrySetValue writes into it. The
        /// value is the OperationID of the request, so every action started for the same request
        /// carries the same group id.
        /// </summary>
        private void SetGroupId(AsyncOperationRequest<IFileSystemProvider> extended, ActionPropertyBag bag)
        {
            bag.AddOrEdit(new ActionProperty("groupId"));
            bag.TrySetValue("groupId", extended.OperationRequest.OperationID);
        }

        /// <summary>
        /// Standard async pattern. The two paths are set, then SetAsyncActionEventHandler adds
        /// groupId and sends, and failures are reported to the request.
        /// </summary>
        public void RenameFolderAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("1106fad4-6aa4-4500-8217-c2a45ad89780");
                SetOpCode(bag, FileSystemProviderOperationCode.RenameFolder);
                bool bRet = bag.TrySetValue("sourcePath", sourcePath);
                bRet = bag.TrySetValue("targetPath", targetPath);
                SetAsyncActionEventHandler(request, "1106fad4-6aa4-4500-8217-c2a45ad89780", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Same as RenameFolderAsync but with the RenameFile opCode and its own instruction id.
        /// </summary>
        public void RenameFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("bae6519b-6fc4-4187-849e-24c0fb2bd972");
                SetOpCode(bag, FileSystemProviderOperationCode.RenameFile);
                bool bRet = bag.TrySetValue("sourcePath", sourcePath);
                bRet = bag.TrySetValue("targetPath", targetPath);
                SetAsyncActionEventHandler(request, "bae6519b-6fc4-4187-849e-24c0fb2bd972", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        #region FolderSize
        /// <summary>
        /// Holds the paAction from the latest GetFolderSizeAsync call, and each call overwrites it.
        /// It is null until the first call, and in that case both stop methods return without
        /// sending anything.
        /// </summary>
        private paAction folderSizeActionOp;

        /// <summary>
        /// The request object is stored under the key "sizeRequestString", and this instance's
        /// GetHashCode under "providerhash". The out parameter writes the created action straight
        /// into folderSizeActionOp.
        /// </summary>
        public void GetFolderSizeAsync(AsyncOperationRequest<IFileSystemProvider> request, FolderSizeRequest sizeRequest)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("111905e3-0678-47b5-b0fa-ee7174477908");
                SetOpCode(bag, FileSystemProviderOperationCode.FolderSize);
                bool bRet = bag.TrySetValue("sizeRequestString", sizeRequest);
                bRet = bag.TrySetValue("providerhash", GetHashCode());
                ZalriVioDashboardRequest request_ = factory.CreateRequestWithAction(this, request, "111905e3-0678-47b5-b0fa-ee7174477908", record, bag, out folderSizeActionOp);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        /// <summary>
        /// Raised only through FireSizeRetrived, which is public, so the size results are pushed in
        /// from outside this class.
        /// </summary>
        public event EventHandler<FolderSizeRetrivedEventArgs> SizeRetrived;

        /// <summary>
        /// Raises the event only when a handler is attached, with this provider as sender.
        /// </summary>
        public void FireSizeRetrived(FolderSizeRetrivedEventArgs e)
        {
            if (SizeRetrived != null)
            {
                SizeRetrived(this, e);
            }
        }

        ///// <summary>
        ///// Message will be sent according by client version(only Ready and Different_Agent_Console_Version will send the message).
        ///// </summary>
        public void StopAllRetrivedFolderSize()
        {
            // Marks the stored action with messageCode "abortfoldersize" and posts it as a
            // message. The property is set before the state check, so when the gate returns early
            // the action still keeps that messageCode. Errors are written to the trace and never
            // thrown.
            try
            {
                if (folderSizeActionOp == null)
                {
                    return;
                }
                folderSizeActionOp.SetProperty("messageCode", "abortfoldersize");
                paMachineRecord machineRecord = this.record as paMachineRecord;
                if (machineRecord != null)
                {
                    if (machineRecord.eState != eClientState.Ready && machineRecord.eState != eClientState.Different_Agent_Console_Version) return;
                }
                InstructionFactory.CreateFactory().PostActionMessage(folderSizeActionOp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during stop all retrieved folder size on file system controller.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        ///// <summary>
        ///// Message will be sent according by client version(only Ready and Different_Agent_Console_Version will send the message).
        ///// </summary>
        public void StopRetrivedFolderSize(string path)
        {
            // Like StopAllRetrivedFolderSize, but it targets one path. A null path throws inside
            // the try and is only traced.
            try
            {
                if (folderSizeActionOp == null)
                {
                    return;
                }
                folderSizeActionOp.SetProperty("messageCode", "abortfoldersizespecific");
                // A bare drive reference gets a trailing backslash, so "C:" is sent as "C:\".
                // "C:\Temp" does not end with ':' and is sent unchanged.
                folderSizeActionOp.SetProperty("relativepath", path.EndsWith(":") ? path + "\\" : path);
                paMachineRecord machineRecord = this.record as paMachineRecord;
                if (machineRecord != null)
                {
                    if (machineRecord.eState != eClientState.Ready && machineRecord.eState != eClientState.Different_Agent_Console_Version) return;
                }
                InstructionFactory.CreateFactory().PostActionMessage(folderSizeActionOp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during stop retrieved folder size on file system controller.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }
        #endregion FolderSize

        /// <summary>
        /// Async counterpart of GetSecurityInfo, sending the same instruction id and the "path"
        /// key.
        /// </summary>
        public void GetSecurityInfoAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5");
                SetOpCode(bag, FileSystemProviderOperationCode.GetSecurityInfo);
                bool bRet = bag.TrySetValue("path", path);
                SetAsyncActionEventHandler(request, "ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        #endregion Async
        #endregion Folders

        #region Files

        /// <summary>
        /// Same structure as GetFolders. A timeout or send error is rethrown, a failure reading the
        /// response is wrapped with the UniqueName, and a missing or differently typed response
        /// yields null.
        /// </summary>
        public ProviderFileInfo[] GetFiles(RequestFilesOrFolders req)
        {
            paAction pa = null;
            ActionPropertyBag bag = GetDefaultActionPropertyBag("b4f07b3f-7a6e-4dbb-8c52-7366a13b583f");
            SetOpCode(bag, FileSystemProviderOperationCode.GetFiles);
            bool bRet = bag.TrySetValue("filesRequest", req);

            try
            {
                pa = StartOperation("b4f07b3f-7a6e-4dbb-8c52-7366a13b583f", bag);
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                return pa.GetProperty("response") as ProviderFileInfo[];
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to GetFilesData.\r\nParemeters:\r\nProviderDescriptor: {0}",
                    ProviderDescriptor.UniqueName), e);
            }
        }

        /// <summary>
        /// Sends source, target and copyInfo, and registers copyInfo with the factory before
        /// blocking in StartBasicOperation.
        /// </summary>
        public ActionResultValue CopyFile(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("2e3666f9-f8b5-4968-ba00-1ececa835f9e");
            SetOpCode(bag, FileSystemProviderOperationCode.CopyFile);
            bool bRet = bag.TrySetValue("sourcePath", sourcePath);
            bRet = bag.TrySetValue("targetPath", targetPath);
            bRet = bag.TrySetValue("copyInfo", copyInfo);
            factory.AddCopyInfo(copyInfo);
            return StartBasicOperation("2e3666f9-f8b5-4968-ba00-1ececa835f9e", bag);
        }

        /// <summary>
        /// Single-path delete. The outcome, including any failure, comes back inside the
        /// ActionResultValue.
        /// </summary>
        public ActionResultValue DeleteFile(string path)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("a2135496-ec76-4c84-929c-e3123bde4cf9");
            SetOpCode(bag, FileSystemProviderOperationCode.DeleteFile);
            bool bRet = bag.TrySetValue("path", path);
            return StartBasicOperation("a2135496-ec76-4c84-929c-e3123bde4cf9", bag);
        }

        /// <summary>
        /// Same shape as CopyFile with the MoveFile opCode and its own instruction id.
        /// </summary>
        public ActionResultValue MoveFile(string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("54a27380-3f4c-4a9e-8254-9783d8ba6e13");
            SetOpCode(bag, FileSystemProviderOperationCode.MoveFile);
            bool bRet = bag.TrySetValue("sourcePath", sourcePath);
            bRet = bag.TrySetValue("targetPath", targetPath);
            bRet = bag.TrySetValue("copyInfo", copyInfo);
            factory.AddCopyInfo(copyInfo);
            return StartBasicOperation("54a27380-3f4c-4a9e-8254-9783d8ba6e13", bag);
        }

        #region Async
        /// <summary>
        /// Async counterpart of GetFiles. The file list reaches the request later, and any failure
        /// before sending is reported through SetProviderResponse.
        /// </summary>
        public void GetFilesAsync(AsyncOperationRequest<IFileSystemProvider> request, RequestFilesOrFolders req)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("b4f07b3f-7a6e-4dbb-8c52-7366a13b583f");
                SetOpCode(bag, FileSystemProviderOperationCode.GetFiles);
                bool bRet = bag.TrySetValue("filesRequest", req);
                SetAsyncActionEventHandler(request, "b4f07b3f-7a6e-4dbb-8c52-7366a13b583f", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Writes groupId inline, the same way SetGroupId does, and adds two audit entries: "From"
        /// with the source path and "AuditActionName" set to "Copy File". Duplicate keys or a
        /// non-dictionary AuditingData throw into the catch.
        /// </summary>
        public void CopyFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("c9539ecc-b03a-4b11-801a-bac3741f3cd9");
                SetOpCode(bag, FileSystemProviderOperationCode.CopyFile);
                bool bRet = bag.TrySetValue("sourcePath", sourcePath);
                bRet = bag.TrySetValue("targetPath", targetPath);
                bRet = bag.TrySetValue("copyInfo", copyInfo);
                factory.AddCopyInfo(copyInfo);
                bag.AddOrEdit(new ActionProperty("groupId"));
                bRet = bag.TrySetValue("groupId", request.OperationRequest.OperationID);
                ((Dictionary<string, string>)request.AuditingData).Add("From", sourcePath);
                ((Dictionary<string, string>)request.AuditingData).Add("AuditActionName", "Copy File");
                paAction pa;
                var request_ = factory.CreateRequestWithAction(this, request, "c9539ecc-b03a-4b11-801a-bac3741f3cd9", record, bag, out pa);
                factory.AddActionCopyOperation(pa, copyInfo.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        /// <summary>
        /// Standard async pattern with the "path" key. groupId is added by
        /// SetAsyncActionEventHandler.
        /// </summary>
        public void DeleteFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("a2135496-ec76-4c84-929c-e3123bde4cf9");
                SetOpCode(bag, FileSystemProviderOperationCode.DeleteFile);
                bool bRet = bag.TrySetValue("path", path);

                SetAsyncActionEventHandler(request, "a2135496-ec76-4c84-929c-e3123bde4cf9", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Sets groupId and registers copyInfo like MoveFolderAsync, but adds no audit entries. The
        /// created action is paired with copyInfo.OperationId.
        /// </summary>
        public void MoveFileAsync(AsyncOperationRequest<IFileSystemProvider> request, string sourcePath, string targetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("54a27380-3f4c-4a9e-8254-9783d8ba6e13");
                SetOpCode(bag, FileSystemProviderOperationCode.MoveFile);
                bool bRet = bag.TrySetValue("sourcePath", sourcePath);
                bRet = bag.TrySetValue("targetPath", targetPath);
                bRet = bag.TrySetValue("copyInfo", copyInfo);
                bag.AddOrEdit(new ActionProperty("groupId"));
                bRet = bag.TrySetValue("groupId", request.OperationRequest.OperationID);
                factory.AddCopyInfo(copyInfo);
                paAction pa;
                var request_ = factory.CreateRequestWithAction(this, request, "54a27380-3f4c-4a9e-8254-9783d8ba6e13", record, bag, out pa);
                factory.AddActionCopyOperation(pa, copyInfo.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        #endregion Async

        #endregion Files

        #region Gathering and Distributing

        /// <summary>
        /// Sends an absolute source path and a target path relative to this provider, registers
        /// copyInfo, and adds the factory's impersonation details through SetUseAltCredentials
        /// before blocking.
        /// </summary>
        public ActionResultValue Distribute(string absoluteSourcePath, string relativeTargetPath, FileSystemCopyInfo copyInfo)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("ffa495f5-2d70-4f1f-be84-3984d3d1acc1");
            SetOpCode(bag, FileSystemProviderOperationCode.Distribute);
            bag.TrySetValue("absoluteSourcePath", absoluteSourcePath);
            bool bRet = bag.TrySetValue("relativeTargetPath", relativeTargetPath);
            bRet = bag.TrySetValue("copyInfo", copyInfo);
            factory.AddCopyInfo(copyInfo);
            SetUseAltCredentials(factory.GetProviderFactoryImpersonationObject(), bag);


            return StartBasicOperation("ffa495f5-2d70-4f1f-be84-3984d3d1acc1", bag);
        }

        /// <summary>
        /// The copy info comes from gatherRequest.Info. This line is outside any try, so a null
        /// gatherRequest throws straight to the caller instead of coming back as a failure result.
        /// </summary>
        public ActionResultValue Gather(GatherRequest gatherRequest)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("17d46dc7-2af7-4f08-b004-cba6b03c248a");
            SetOpCode(bag, FileSystemProviderOperationCode.Gather);
            bool bRet = bag.TrySetValue("gatherRequest", gatherRequest);
            bRet = bag.TrySetValue("copyInfo", gatherRequest.Info);
            factory.AddCopyInfo(gatherRequest.Info);
            SetUseAltCredentials(factory.GetProviderFactoryImpersonationObject(), bag);
            return StartBasicOperation("17d46dc7-2af7-4f08-b004-cba6b03c248a", bag);
        }

        #region Async

        /// <summary>
        /// Combines the Distribute bag with a groupId, registers copyInfo, applies the alternate
        /// credentials, and pairs the created action with copyInfo.OperationId for later stopping.
        /// </summary>
        public void DistributeAsync(AsyncOperationRequest<IFileSystemProvider> request, string absoluteSourcePath, string relativeTargetPath, FileSystemCopyInfo copyInfo)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("ffa495f5-2d70-4f1f-be84-3984d3d1acc1");
                SetOpCode(bag, FileSystemProviderOperationCode.Distribute);
                bool bRet = bag.TrySetValue("absoluteSourcePath", absoluteSourcePath);
                bRet = bag.TrySetValue("relativeTargetPath", relativeTargetPath);
                bRet = bag.TrySetValue("copyInfo", copyInfo);
                bag.AddOrEdit(new ActionProperty("groupId"));
                bRet = bag.TrySetValue("groupId", request.OperationRequest.OperationID);
                factory.AddCopyInfo(copyInfo);
                SetUseAltCredentials(factory.GetProviderFactoryImpersonationObject(), bag);
                paAction pa;
                var request_ = factory.CreateRequestWithAction(this, request, "ffa495f5-2d70-4f1f-be84-3984d3d1acc1", record, bag, out pa);
                factory.AddActionCopyOperation(pa, copyInfo.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        /// <summary>
        /// Async Gather. The tracking uses gatherRequest.Info.OperationId, and a null gatherRequest
        /// or Info throws into the catch and is reported to the request.
        /// </summary>
        public void GatherAsync(AsyncOperationRequest<IFileSystemProvider> request, GatherRequest gatherRequest)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("17d46dc7-2af7-4f08-b004-cba6b03c248a");
                SetOpCode(bag, FileSystemProviderOperationCode.Gather);
                bool bRet = bag.TrySetValue("gatherRequest", gatherRequest);
                bRet = bag.TrySetValue("copyInfo", gatherRequest.Info);
                bag.AddOrEdit(new ActionProperty("groupId"));
                bag.TrySetValue("groupId", request.OperationRequest.OperationID);
                factory.AddCopyInfo(gatherRequest.Info);
                SetUseAltCredentials(factory.GetProviderFactoryImpersonationObject(), bag);
                paAction pa;
                var request_ = factory.CreateRequestWithAction(this, request, "17d46dc7-2af7-4f08-b004-cba6b03c248a", record, bag, out pa);
                factory.AddActionCopyOperation(pa, gatherRequest.Info.OperationId);
            }
            catch (Exception e)
            {
                request.SetProviderResponse(this, e);
            }
        }

        /// <summary>
        /// When an impersonation object is supplied, its user name, password and domain go under
        /// "altUser", "altPassword" and "altDomain". "useAltCredentials" is set to true in every
        /// case, including when the object is null and no user fields were written.
        /// </summary>
        private void SetUseAltCredentials(ImpersonationObject impersonationObject, ActionPropertyBag bag)
        {
            if (impersonationObject != null)
            {
                bag.TrySetValue("altUser", impersonationObject.UserName);
                bool bRet = bag.TrySetValue("altPassword", impersonationObject.Password);
                bag.TrySetValue("altDomain", impersonationObject.Domain);
            }
            bag.TrySetValue("useAltCredentials", true);

        }
        #endregion Async
        #endregion Gathering and Distributing



        /// <summary>
        /// The attributes array is passed to the remote side as is, with no combining into a single
        /// flags value here.
        /// </summary>
        public ActionResultValue SetAttributes(string path, System.IO.FileAttributes[] attributes)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("3e7ba294-4dfd-4940-a670-f3c9ec2d0363");
            SetOpCode(bag, FileSystemProviderOperationCode.SetAttributes);
            bool bRet = bag.TrySetValue("path", path);
            bRet = bag.TrySetValue("attributes", attributes);
            return StartBasicOperation("3e7ba294-4dfd-4940-a670-f3c9ec2d0363", bag);
        }

        /// <summary>
        /// Sends only the path under the ShowProperties opCode. The result arrives as an ordinary
        /// ActionResultValue.
        /// </summary>
        public ActionResultValue ShowProperties(string path)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("9c69e436-7e7c-4ec6-8975-9ad381206b6a");
            SetOpCode(bag, FileSystemProviderOperationCode.ShowProperties);
            bag.TrySetValue("path", path);
            return StartBasicOperation("9c69e436-7e7c-4ec6-8975-9ad381206b6a", bag);
        }

        /// <summary>
        /// Same error handling as GetFolders. The wrap message also names the operation, and a
        /// response of another type returns null.
        /// </summary>
        public FileSystemSecurityDescriptor GetSecurityInfo(string path)
        {
            paAction pa = null;
            ActionPropertyBag bag = GetDefaultActionPropertyBag("ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5");
            SetOpCode(bag, FileSystemProviderOperationCode.GetSecurityInfo);
            bag.TrySetValue("path", path);
            try
            {
                pa = StartOperation("ed350b2e-9f0a-44f0-bf1c-23fad1ead7c5", bag);
            }
            catch (Exception)
            {
                throw;
            }
            try
            {
                return pa.GetProperty("response") as FileSystemSecurityDescriptor;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to GetSecurityInfo.\r\nParemeters:\r\nOperation: {0}\r\nProviderDescriptor: {1}",
                    FileSystemProviderOperationCode.GetSecurityInfo.ToString(), ProviderDescriptor.UniqueName), e);
            }
        }

        /// <summary>
        /// Sends the same keys as GetFolderSizeAsync but waits for the result. It does not store
        /// the action in folderSizeActionOp, so the stop methods cannot reach this request.
        /// </summary>
        public ActionResultValueEx GetFolderSize(FolderSizeRequest request)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("111905e3-0678-47b5-b0fa-ee7174477908");
            SetOpCode(bag, FileSystemProviderOperationCode.FolderSize);
            bool bRet = bag.TrySetValue("sizeRequestString", request);
            bRet = bag.TrySetValue("providerhash", GetHashCode());

            return (ActionResultValueEx)StartBasicOperation("111905e3-0678-47b5-b0fa-ee7174477908", bag);
        }


        /// <summary>
        /// The path, recursion flag, account name and account SID are copied from the permission
        /// set into separate keys alongside the whole set. The permission is registered with the
        /// factory before sending, and afterwards the result's Value is replaced with a
        /// ResultsMultiMigrate built from permission.MigrationCollection.
        /// </summary>
        public ActionResultValueEx SetPermission(NTFSPermissionSet permission)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("dbbcae11-a770-4b72-9e00-a3330e01f565");
            SetOpCode(bag, FileSystemProviderOperationCode.SetPermission);
            bool bRet = bag.TrySetValue("path", permission.Path);
            bRet = bag.TrySetValue("permission", permission);

            bRet = bag.TrySetValue("recursive", permission.Recursive);
            bRet = bag.TrySetValue("account", permission.SourceAccount);
            bRet = bag.TrySetValue("accountSid", permission.SourceAccountSid);

            factory.AddMigratePermission(permission);
            ActionResultValueEx resultMulti = StartBasicOperation("dbbcae11-a770-4b72-9e00-a3330e01f565", bag) as ActionResultValueEx;
            resultMulti.Value = new ResultsMultiMigrate(permission.MigrationCollection);
            return resultMulti;
        }

        /// <summary>
        /// The sid argument is sent under the key "account". isFile tells the remote side whether
        /// the path names a file or a folder.
        /// </summary>
        public ActionResultValue SetOwner(string path, bool isFile, string sid)
        {
            ActionPropertyBag bag = GetDefaultActionPropertyBag("95423449-3b08-4fd3-bedd-1bb0af5db5e8");
            SetOpCode(bag, FileSystemProviderOperationCode.SetOwner);
            bool bRet = bag.TrySetValue("path", path);
            bRet = bag.TrySetValue("isFile", isFile);
            bRet = bag.TrySetValue("account", sid);

            return StartBasicOperation("95423449-3b08-4fd3-bedd-1bb0af5db5e8", bag);
        }

        #region Async

        /// <summary>
        /// Async counterpart of SetAttributes, with the attributes array passed through unchanged.
        /// </summary>
        public void SetAttributesAsync(AsyncOperationRequest<IFileSystemProvider> request, string path, System.IO.FileAttributes[] attributes)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("3e7ba294-4dfd-4940-a670-f3c9ec2d0363");
                SetOpCode(bag, FileSystemProviderOperationCode.SetAttributes);
                bool bRet = bag.TrySetValue("path", path);
                bRet = bag.TrySetValue("attributes", attributes);
                SetAsyncActionEventHandler(request, "3e7ba294-4dfd-4940-a670-f3c9ec2d0363", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Async counterpart of ShowProperties. groupId is added through
        /// SetAsyncActionEventHandler.
        /// </summary>
        public void ShowPropertiesAsync(AsyncOperationRequest<IFileSystemProvider> request, string path)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("9c69e436-7e7c-4ec6-8975-9ad381206b6a");
                SetOpCode(bag, FileSystemProviderOperationCode.ShowProperties);
                bool bRet = bag.TrySetValue("path", path);
                SetAsyncActionEventHandler(request, "9c69e436-7e7c-4ec6-8975-9ad381206b6a", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Builds the same keys as SetPermission plus groupId, registers the permission, and pairs
        /// the created action with permission.Path. That path is the same kind of key
        /// StopMigrateOperation takes.
        /// </summary>
        public void SetPermissionAsync(AsyncOperationRequest<IFileSystemProvider> request, NTFSPermissionSet permission)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("dbbcae11-a770-4b72-9e00-a3330e01f565");
                SetOpCode(bag, FileSystemProviderOperationCode.SetPermission);
                bool bRet = bag.TrySetValue("path", permission.Path);
                bRet = bag.TrySetValue("permission", permission);

                bRet = bag.TrySetValue("recursive", permission.Recursive);
                bRet = bag.TrySetValue("account", permission.SourceAccount);
                bRet = bag.TrySetValue("accountSid", permission.SourceAccountSid);

                bag.AddOrEdit(new ActionProperty("groupId"));
                bRet = bag.TrySetValue("groupId", request.OperationRequest.OperationID);

                factory.AddMigratePermission(permission);
                paAction pa = null;
                ZalriVioDashboardRequest request_ = factory.CreateRequestWithAction(this, request, "dbbcae11-a770-4b72-9e00-a3330e01f565", record, bag, out pa);
                factory.AddActionMigrateOperation(pa, permission.Path);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }

        /// <summary>
        /// Uses the same state gate as the copy stop methods, then asks the factory to stop the
        /// migrate operation for the given path.
        /// </summary>
        public void StopMigrateOperation(string path)
        {
            paMachineRecord machineRecord = this.record as paMachineRecord;
            if (machineRecord != null)
            {
                if (machineRecord.eState != eClientState.Ready && machineRecord.eState != eClientState.Different_Agent_Console_Version) return;
            }
            this.factory.SendStopMigrateOperationRequest(path);
        }

        /// <summary>
        /// Uses the same state gate, then asks the factory to stop all migrate operations. It takes
        /// no path and no provider argument.
        /// </summary>
        public void StopAllMigrateOperation()
        {
            paMachineRecord machineRecord = this.record as paMachineRecord;
            if (machineRecord != null)
            {
                if (machineRecord.eState != eClientState.Ready && machineRecord.eState != eClientState.Different_Agent_Console_Version) return;
            }
            this.factory.SendRequestToStopAllMigrateOperation();
        }

        /// <summary>
        /// Async counterpart of SetOwner, again sending the SID under "account".
        /// </summary>
        public void SetOwnerAsync(AsyncOperationRequest<IFileSystemProvider> request, string path, bool isFile, string sid)
        {
            try
            {
                ActionPropertyBag bag = GetDefaultActionPropertyBag("95423449-3b08-4fd3-bedd-1bb0af5db5e8");
                SetOpCode(bag, FileSystemProviderOperationCode.SetOwner);
                bool bRet = bag.TrySetValue("path", path);
                bRet = bag.TrySetValue("isFile", isFile);
                bRet = bag.TrySetValue("account", sid);
                SetAsyncActionEventHandler(request, "95423449-3b08-4fd3-bedd-1bb0af5db5e8", bag);
            }
            catch (Exception ex)
            {
                request.SetProviderResponse(this, ex);
            }
        }
        #endregion Async


        public void StartSearch(FileSystemSearchRequest request)
        {

        }

        public void FindNext()
        {

        }

        public void StopSearch()
        {

        }

        /// <summary>
        /// Raised only by FireSearchResultFound, after its session and abort checks pass.
        /// </summary>
        public event EventHandler<SearchResultFoundEventArgs> SearchResultFound;
        /// <summary>
        /// Raised by FireSearchEnded with whatever search request is current at that moment.
        /// </summary>
        public event EventHandler<SearchEndedEventArgs> SearchEnded;
        #endregion IFileMaster

        /// <summary>
        /// Taken only in FireSearchEnded, around clearing isSearching_. It is separate from
        /// criticalAccessLock, which Dispose uses.
        /// </summary>
        object criticalAccessLock_ = new object();
        /// <summary>
        /// Acts as the filter for incoming search results. While it is null, every result is
        /// dropped.
        /// </summary>
        private FileSystemSearchRequest currentSearchRequest_;

        /// <summary>
        /// Forwards a result only when a current request exists, its SearchSessionId matches the
        /// result's, and it is not aborted. For example, a result tagged with session 5 arriving
        /// while the current session is 6 is silently dropped.
        /// </summary>
        public void FireSearchResultFound(SearchResultFoundEventArgs e)
        {
            if (currentSearchRequest_ != null && currentSearchRequest_.SearchSessionId == e.SearchSessionId)
            {
                if (!currentSearchRequest_.Aborted)
                {
                    if (SearchResultFound != null)
                        SearchResultFound(this, e);
                }
            }
        }

        /// <summary>
        /// Clears the searching flag under the lock first, then raises SearchEnded with a local
        /// copy of the current request. That copy may be null.
        /// </summary>
        public void FireSearchEnded()
        {
            lock (criticalAccessLock_)
            {
                isSearching_ = false;
            }

            FileSystemSearchRequest currentRequest = currentSearchRequest_;

            if (SearchEnded != null)
                SearchEnded(this, new SearchEndedEventArgs(currentRequest));

        }
        /// <summary>
        /// Backing field for IsSearching. It starts false and is cleared by FireSearchEnded.
        /// </summary>
        private bool isSearching_ = false;
        public bool IsSearching
        {
            get { return isSearching_; }
            set { isSearching_ = value; }
        }
        /// <summary>
        /// Defaults to a new GetOptionsObject, so it is non-null unless a caller assigns null.
        /// </summary>
        public GetOptionsObject GetOption
        {
            get { return myGetOption; }
            set { myGetOption = value; }
        }

        GetOptionsObject myGetOption = new GetOptionsObject();

        #region Methods

        /// <summary>
        /// Returns an object that is either the typed result or an Exception instance. Exceptions
        /// are returned here, not thrown, so callers must test the type. The case is chosen from
        /// the "opCode" property written by SetOpCode, and a missing opCode returns an Exception at
        /// once.
        /// </summary>
        internal object ParseActionResult(paAction action)
        {
            object opCodeObj = action.GetProperty("opCode");
            if (opCodeObj == null)
            {
                return new Exception("Operation code is unrecognizable");
            }
            // This conversion is outside the try blocks, so an opCode that cannot be converted
            // throws out of the method. A number that matches no listed case falls to default and
            // returns an Exception.
            FileSystemProviderOperationCode opCode = (FileSystemProviderOperationCode)Convert.ToInt32(opCodeObj);
            // Prefers the action's ExceptionDescription. For example, an ExceptionDescription of
            // "Access denied" is used as is, while an empty one with sMessage "timeout" gives
            // "Error Description: timeout".
            string error_description = !string.IsNullOrEmpty(action.ExceptionDescription) ? action.ExceptionDescription : "Error Description: " + action.sMessage;
            switch (opCode)
            {
                // For folder listings, a failed action, a response that is not a
                // ProviderFolderInfo array, and an exception while reading each become a returned
                // Exception.
                case FileSystemProviderOperationCode.GetFolders:
                    try
                    {
                        if (action.eResult != eActionResult.Success)
                        {
                            return new Exception(error_description);
                        }
                        ProviderFolderInfo[] folders = action.GetProperty("response") as ProviderFolderInfo[];
                        if (folders == null)
                        {
                            return new Exception("Response is null.\r\nError Description: " + action.sMessage);
                        }
                        return folders;
                    }
                    catch (Exception ex)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + ex.Message);
                    }
                // Folder size uses the same three Exception cases as the listings, but expects an
                // ActionResultValueEx in "response".
                case FileSystemProviderOperationCode.FolderSize:
                    {
                        try
                        {
                            if (action.eResult != eActionResult.Success)
                            {
                                return new Exception(error_description);
                            }
                            ActionResultValueEx temp = action.GetProperty("response") as ActionResultValueEx;
                            if (temp == null)
                            {
                                return new Exception("Response is null.\r\nError Description: " + action.sMessage);
                            }

                            return temp;
                        }
                        catch (Exception ex)
                        {
                            return new Exception("Parse response failed.\r\nError Description: " + ex.Message);
                        }
                    }
                // File listings use the same handling as folder listings, with a ProviderFileInfo
                // array expected.
                case FileSystemProviderOperationCode.GetFiles:
                    try
                    {
                        if (action.eResult != eActionResult.Success)
                        {
                            return new Exception(error_description);
                        }
                        ProviderFileInfo[] files = action.GetProperty("response") as ProviderFileInfo[];
                        if (files == null)
                        {
                            return new Exception("Response is null.\r\nError Description: " + action.sMessage);
                        }
                        return files;
                    }
                    catch (Exception ex)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + ex.Message);
                    }
                // For these basic operations a failed action is returned as an ActionResultValue
                // with IsSuccess false, not as an Exception. Only a successful action whose
                // response is missing or of another type returns an Exception.
                case FileSystemProviderOperationCode.DeleteFile:
                case FileSystemProviderOperationCode.DeleteFolder:
                case FileSystemProviderOperationCode.CreateFolder:
                case FileSystemProviderOperationCode.CopyFile:
                case FileSystemProviderOperationCode.CopyFolder:
                case FileSystemProviderOperationCode.MoveFile:
                case FileSystemProviderOperationCode.MoveFolder:
                case FileSystemProviderOperationCode.RenameFolder:
                case FileSystemProviderOperationCode.RenameFile:
                case FileSystemProviderOperationCode.SetOwner:
                case FileSystemProviderOperationCode.SetAttributes:
                case FileSystemProviderOperationCode.ShowProperties:
                case FileSystemProviderOperationCode.Distribute:
                case FileSystemProviderOperationCode.Gather:
                    try
                    {
                        if (action.eResult == eActionResult.Success)
                        {

                            ActionResultValue resultValue = action.GetProperty("response") as ActionResultValue;
                            if (resultValue == null)
                            {
                                return new Exception(error_description);
                            }
                            return resultValue;
                        }
                        else
                        {
                            ActionResultValue resultValue = new ActionResultValue();
                            resultValue.IsSuccess = false;
                            resultValue.ErrorDescription = action.sMessage;
                            return resultValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + ex.Message);
                    }
                // On failure, including an exception while reading, this case returns an
                // ActionResultValue with IsSuccess false rather than an Exception.
                case FileSystemProviderOperationCode.SetPermission:
                    try
                    {
                        if (action.eResult == eActionResult.Success)
                        {
                            // Convert.ToBoolean returns false for a null object, so an action
                            // without "isMulti" is treated as a single result and
                            // resultsmultimigrate is not read.
                            bool isMulti = Convert.ToBoolean(action.GetProperty("isMulti"));
                            ResultsMultiMigrate resultsMultiMigrate = null;
                            string error = string.Empty;
                            if (isMulti)
                            {
                                try
                                {
                                    resultsMultiMigrate = action.GetProperty("resultsmultimigrate") as ResultsMultiMigrate;
                                }
                                catch (Exception ex)
                                {
                                    // A failure reading the multi-migrate results does not abort
                                    // the parse. Its message is kept and appended to the error
                                    // description below.
                                    error = ex.Message;
                                }
                            }

                            ActionResultValueEx resultValue = action.GetProperty("response") as ActionResultValueEx;
                            if (resultValue == null)
                            {
                                return new Exception(error_description);
                            }
                            // Value is overwritten even when resultsMultiMigrate is null, which
                            // happens when isMulti is false or its read failed.
                            resultValue.Value = resultsMultiMigrate;
                            // The read error is appended on a new line only when there is one. For
                            // example, "Partial" plus the error "Bad cast" gives "Partial\r\nBad
                            // cast".
                            resultValue.ErrorDescription += string.IsNullOrEmpty(error) ? "" : "\r\n" + error;

                            return resultValue;

                        }
                        else
                        {
                            return new ActionResultValue() { IsSuccess = false, ErrorDescription = action.sMessage };
                        }
                    }
                    catch (Exception ex)
                    {
                        return new ActionResultValue() { IsSuccess = false, ErrorDescription = ex.Message };
                    }
                // A failed action returns an Exception. Otherwise the response is cast with as, so
                // a value that is not a List<LoadedUserInfo> returns null.
                case FileSystemProviderOperationCode.GetLoadedUsers:
                    try
                    {
                        if (action.eResult != eActionResult.Success)
                        {
                            return new Exception(error_description);
                        }
                        return action.GetProperty("response") as List<LoadedUserInfo>;
                    }
                    catch (Exception ex)
                    {
                        return new Exception("Parse response failed.\r\nError Description: " + ex.Message);
                    }

                default:
                    return new Exception("Operation code is unrecognizable");
            }
        }

        /// <summary>
        /// StartOperation is outside the try, so a timeout or send failure throws to the caller. A
        /// non-success result, or an exception while reading, gives an empty list. A response of
        /// another type gives null through the as-cast.
        /// </summary>
        public List<LoadedUserInfo> GetLoadedUsers()
        {
            ActionPropertyBag actionPropertyBag = GetDefaultActionPropertyBag("2532da7a-aad6-45ed-868b-92a00015ced2");
            SetOpCode(actionPropertyBag, FileSystemProviderOperationCode.GetLoadedUsers);

            paAction actionResult = this.StartOperation("2532da7a-aad6-45ed-868b-92a00015ced2", actionPropertyBag);
            try
            {
                if (actionResult.eResult != eActionResult.Success)
                {
                    return new List<LoadedUserInfo>();
                }
                return actionResult.GetProperty("response") as List<LoadedUserInfo>;
            }
            catch
            {
                return new List<LoadedUserInfo>();
            }

        }

        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Guards the body of Dispose so that concurrent calls run the teardown one at a time.
        /// </summary>
        object criticalAccessLock = new object();
        /// <summary>
        /// Set only after every teardown step and the Disposed event have completed. If a step
        /// throws first, it stays false and a later Dispose repeats the steps.
        /// </summary>
        private bool bDisposed;

        /// <summary>
        /// Does work only for machine records. For any other record nothing runs, Disposed is never
        /// raised, and bDisposed stays false. Under the lock it stops the search, then the
        /// folder-size work, then this provider's copies, unhooks the record event, raises Disposed
        /// and marks itself disposed. Every exception is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                paMachineRecord machineRecord = this.record as paMachineRecord;
                if(machineRecord != null)
                {
                    lock (criticalAccessLock)
                    {
                        if (bDisposed) return;
                        StopSearch();
                        StopAllRetrivedFolderSize();
                        StopThisProviderCopyOperation();

                        // Removing a newly created delegate works because delegates compare equal
                        // by target and method, so this detaches the handler that the constructor
                        // attached.
                        machineRecord.CommunicationBroken -= new EventHandler(PaMachineRecord_CommunicationBroken);
                        if (Disposed != null)
                            Disposed(this, EventArgs.Empty);
                        bDisposed = true;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Returns the descriptor's UniqueName, or an empty string when there is no descriptor.
        /// </summary>
        public string UniqueName
        {
            get
            {
                if (Description != null)
                {
                    return Description.UniqueName;
                }
                return string.Empty;
            }
        }
    }
}
