/*
 * Acts as the base handler for file system actions. It supplies the shared default properties that
 * each file system action merges under its own, and it routes results back to a
 * FileSystemProviderFactory that the InstructionFactory keeps under the key "FileSystemFactory".
 * Completed actions are handed to that factory's GetResponse. Incoming messages are unwrapped from
 * their "objectRespone" object and dispatched by type number to search, copy, size or migrate
 * handlers, which call the matching factory notify or update methods. When no factory is stored,
 * both entry points return without doing anything.
 */
using System;
using System.Diagnostics;
using System.Linq;
using CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions;
using CalnoRix.FileMasterShared;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class FileSystemWorkerEventHandler.
    /// </summary>
    /// <seealso cref="CalnoRix.ZalriVio.Instructions.ActionEventHandler" />
    public class FileSystemWorkerEventHandler : ActionEventHandler
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemWorkerEventHandler"/> class.
        /// </summary>
        public FileSystemWorkerEventHandler() : base()
        {

        }

        /// <summary>
        /// When the studio opens all action providers, used to create automatically an action object of this action provider with default properties.
        /// </summary>
        /// <returns>ActionPropertyBag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                //add custom properties here - will be added over the base properties.

                ActionProperty Prop = new ActionProperty("opCode", ActionPropertyType.STRING, false,
                    "The operation code.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("providerhash", ActionPropertyType.STRING, false, "The provider hashcode.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("requestId", ActionPropertyType.NUMBER, false, "The request id.");
                bag.AddOrEdit(Prop);
                
                Prop = new ActionProperty("response", ActionPropertyType.MULTIPLE_RESULTS, false, "The response.");
                bag.AddOrEdit(Prop);

                Prop = new ActionProperty("messageCode", ActionPropertyType.OBJECT, false, "Messages.");
                bag.AddOrEdit(Prop);

                // Subclasses overwrite this default after merging: the rename, set-attributes,
                // set-owner and set-permission actions set it to false, and the show-properties
                // action sets it to true.
                Prop = new ActionProperty("isRead", ActionPropertyType.NUMBER, false, "If true it is monitor action,else it is manage action.");
                bag.AddOrEdit(Prop);

                // Properties from ActionEventHandler are appended only when no key with the
                // lowercased name exists, so the file system properties above take precedence.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(oProp.Name.ToLower()))
                    {
                        bag.AddOrEdit(oProp);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged as a warning, and the partly filled bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for filesystem worker.\r\nError: {0}", ex.Message));
            }

            return bag;
        }

        /// <summary>
        /// Called when an action completes. The stored factory is looked up on every call, and a
        /// missing factory or one of another type ends the call silently.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
           
            InstructionFactory factory = InstructionFactory.CreateFactory();
            FileSystemProviderFactory stored = factory.GetStoredObject("FileSystemFactory") as FileSystemProviderFactory;

            if (stored == null)
            {
                return;
            }
            
            stored.GetResponse(oAction);
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                InstructionFactory factory = InstructionFactory.CreateFactory();
                FileSystemProviderFactory stored = factory.GetStoredObject("FileSystemFactory") as FileSystemProviderFactory;

                if (stored == null)
                {
                    return;
                }

                // Messages without a MessageResponseObject under this key are ignored; the
                // set-permission action declares this property.
                MessageResponseObject messageObject = oMessage.GetProperty("objectRespone") as MessageResponseObject;

                if (messageObject == null)
                {
                    return;
                }

                // Type numbers 0 to 3 select the search, copy, size and migrate handlers; any
                // other value falls through the switch and the message is dropped.
                switch (messageObject.TypeNumber)
                {
                    case 0:
                        this.HandlerSearchResponse(messageObject.GetValue(), oMessage, stored);
                        break;
                    case 1:
                        this.HandlerCopyOperationResponse(messageObject.GetValue(), oMessage, stored);
                        break;
                    case 2:
                        this.HandlerSizeResponse(messageObject.GetValue(), oMessage, stored);
                        break;
                    case 3:
                        this.HandlerMigrateOperation(messageObject.GetValue(), oMessage, stored);
                        break;
                }
            }
            catch(Exception ex)
            {
                // Any failure here, including the exceptions the copy and migrate handlers already
                // wrap, is wrapped again and rethrown to the caller.
                throw new Exception("An error occurred during recieve FileSystem Controller event handler message.", ex);
            }
           
        }

        private void HandlerMigrateOperation(object v, paAction action, FileSystemProviderFactory stored)
        {
            try
            {
                MigrateOperationResponse migrateOperationResponse = v as MigrateOperationResponse;

                if (migrateOperationResponse == null)
                {
                    return;
                }

                // Code 0 reports an error message for the path and code 1 reports a progress
                // count; other codes are ignored.
                switch (migrateOperationResponse.MigrateOpCode)
                {
                    case 0:
                        stored.SetMigrateErrorOperation(migrateOperationResponse.Path, migrateOperationResponse.Message);
                        break;
                    case 1:
                        stored.SetProgressMigrateOperation(migrateOperationResponse.Path, migrateOperationResponse.Count);
                        break;
                }


            }
            catch(Exception ex)
            {
                throw new Exception("Error during migrate operation response.", ex);
            }
          
        }

        private void HandlerSizeResponse(object v, paAction action, FileSystemProviderFactory stored)
        {
            // Only the action is passed on; the unwrapped value v is not read for size responses.
            stored.NotifyOnSizeRetrived(action);
        }

        private void HandlerCopyOperationResponse(object v, paAction action, FileSystemProviderFactory stored)
        {
            try
            {
                CopyOperationResponse copyResponse = v as CopyOperationResponse;

                if (copyResponse == null)
                {
                    return;
                }

                // The operation id ties each message to one copy: code 0 sets its total size, code
                // 1 adds the size read to it and code 2 records an error description. Other codes
                // do nothing.
                switch (copyResponse.CopyCode)
                {
                    case 0:
                        stored.SetTotalSizeCopyOperation(copyResponse.OperationId, copyResponse.Size);
                        break;
                    case 1:
                        stored.AddDataReadCopyOperation(copyResponse.OperationId, copyResponse.Size);
                        break;
                    case 2:
                        stored.SetCopyErrorOperation(copyResponse.OperationId, copyResponse.ErrorDescription);
                        break;
                }
            }
            catch(Exception ex)
            {
                throw new Exception("Error during Copy Operation Response Handler.", ex);
            }
        }

        private void HandlerSearchResponse(object v, paAction action, FileSystemProviderFactory stored)
        {
            SearchResponse soSearchResponse = v as SearchResponse;

            if (soSearchResponse == null)
            {
                return;
            }

            // A partial result (not finished, non-empty) only triggers the result notification. A
            // finished response with text triggers a result notification and then a finished
            // notification. A response with an empty result, finished or not, triggers only the
            // finished notification.
            if(!soSearchResponse.IsFinished && !string.IsNullOrEmpty(soSearchResponse.Result))
            {
                stored.NotifyOnSearcResult(action);
                return;
            }

            if(!string.IsNullOrEmpty(soSearchResponse.Result))
            {
                stored.NotifyOnSearcResult(action);
            }
            
            stored.NotifyOnSearcFinished(action);
        }
        #region Properties


        /// <summary>
        /// signals if at design time there should be UI for the action
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                // There is no design-time UI for worker actions, nor for subclasses that do not
                // override this.
                return false;
            }
        }
        #endregion

    }
}
