/*
 * Receives file-system worker messages and forwards their results to a FileSystemProviderFactory
 * that InstructionFactory keeps under the key "FileSystemFactory". That object must be stored
 * before actions finish or messages arrive; otherwise OnActionDone and OnMessageReceived return
 * without doing anything. OnMessageReceived takes the response object from the message and
 * dispatches on its TypeNumber to a search, copy, get-size or migrate handler. Each handler casts
 * the payload and picks a factory call by its own sub-code. Unexpected payload types or codes are
 * ignored, while exceptions are wrapped and rethrown to the caller.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions;
    using CalnoRix.FileMasterShared;
    using CalnoRix.General;

    /// <summary>
    /// Has no UI component; its work happens in OnActionDone and OnMessageReceived, plus the six
    /// worker fields it adds to the default bag.
    /// </summary>
    public class FileSystemWorkerEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemWorkerEventHandler"/> class.
        /// </summary>
        public FileSystemWorkerEventHandler()
        {
        }

        /// <summary>
        /// Creates the default property bag.
        /// </summary>
        /// <returns>A new action default property bag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var pb = new ActionPropertyBag();
            try
            {
                // The six properties below are added first, so if the base defaults use any of the
                // same names (compared in lowercase), these definitions win during the merge.
                var oProp = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                pb.AddOrEdit(oProp);

                var op2 = new ActionProperty("providerhash", ActionPropertyType.String, false, "The provider hashcode.");
                pb.AddOrEdit(op2);

                var op3 = new ActionProperty("requestId", ActionPropertyType.Int, false, "The request id.");
                pb.AddOrEdit(op3);

                var rpb = new ActionProperty("response", ActionPropertyType.Object, false, "The response.");
                pb.AddOrEdit(rpb);

                var mesProp = new ActionProperty("messageCode", ActionPropertyType.Bool, false, "Messages.");
                pb.AddOrEdit(mesProp);

                var op4 = new ActionProperty("isRead", ActionPropertyType.Int, false, "If true it is monitor action,else it is manage action.");
                pb.AddOrEdit(op4);

                foreach (var p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pb.ContainsKey(p.Name.ToLower()))
                    {
                        pb.AddOrEdit(p);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced as a warning; the bag returned below then holds
                // whatever properties were added before the exception.
                sxTrace.WriteEvent(
                    System.Diagnostics.TraceEventType.Warning,
                    $"Unexpected error occurred during create default property bag for filesystem worker.\r\nError: {ex.Message}");
            }

            return pb;
        }

        /// <summary>
        /// Called when [action done].
        /// </summary>
        /// <param name="oAction">The action.</param>
        public override void OnActionDone(paAction oAction)
        {
            // The factory is looked up on every call instead of being kept in a field; a missing
            // or differently typed stored object makes the method return quietly.
            FileSystemProviderFactory factory = InstructionFactory.CreateFactory().GetStoredObject("FileSystemFactory") as FileSystemProviderFactory;
            if (factory == null)
            {
                return;
            }

            // Hands the finished action to the factory's GetResponse, which is the only work done
            // when an action completes.
            var response = factory.GetResponse(oAction);
        }

        /// <summary>
        /// Called when [message received].
        /// </summary>
        /// <param name="oMessage">The o message.</param>
        public override void OnMessageReceived(paAction oMessage)
        {
            try
            {
                FileSystemProviderFactory factory = InstructionFactory.CreateFactory().GetStoredObject("FileSystemFactory") as FileSystemProviderFactory;
                if (factory == null)
                {
                    return;
                }

                // The payload is read from the message property named exactly "objectRespone"; a
                // message without it, or with another type there, is dropped.
                MessageResponseObject messageResponse = oMessage.GetProperty("objectRespone") as MessageResponseObject;
                if (messageResponse == null)
                {
                    return;
                }

                var responseType = messageResponse.TypeNumber;
                // TypeNumber selects the handler: 0 search, 1 copy, 2 get size, 3 migrate; any
                // other value is ignored. Each handler receives the unwrapped value from GetValue
                // plus the original message and the factory.
                switch (responseType)
                {
                    case 0:
                        this.RecieveSearchOperationResponse(messageResponse.GetValue(), oMessage, factory);
                        break;
                    case 1:
                        this.RecieveCopyOperationResponse(messageResponse.GetValue(), oMessage, factory);
                        break;
                    case 2:
                        this.RecieveGetSizeOperationResponse(messageResponse.GetValue(), oMessage, factory);
                        break;
                    case 3:
                        this.RecieveMigrateOperationResponse(messageResponse.GetValue(), oMessage, factory);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are wrapped with context and rethrown; since the copy and migrate
                // handlers wrap their own errors too, a failure there reaches the caller two
                // exception levels deep.
                throw new Exception("An error occurred during recieve FileSystem Controller event handler message.", ex);
            }

        }

        private void RecieveMigrateOperationResponse(object result, paAction oMessage, FileSystemProviderFactory factory)
        {
            try
            {
                var response = result as MigrateOperationResponse;
                if (response == null)
                {
                    return;
                }

                // MigrateOpCode 0 reports an error for a path with its message; 1 reports progress
                // for a path as a count; other codes are ignored.
                var type = response.MigrateOpCode;
                switch (type)
                {
                    case 0:
                        factory.SetMigrateErrorOperation(response.Path, response.Message);
                        break;
                    case 1:
                        factory.SetProgressMigrateOperation(response.Path, response.Count);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during migrate operation response.", ex);
            }

        }

        private void RecieveGetSizeOperationResponse(object result, paAction oMessage, FileSystemProviderFactory factory)
        {
            // Unlike the other handlers, this does not inspect the result payload; the whole
            // message goes to the factory.
            factory.NotifyOnSizeRetrived(oMessage);
        }

        /// <summary>
        /// Recieve copy operation response message.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="oMessage">The message.</param>
        /// <param name="factory">The factory.</param>
        private void RecieveCopyOperationResponse(object result, paAction oMessage, FileSystemProviderFactory factory)
        {
            try
            {
                CopyOperationResponse copyOperationResponse = result as CopyOperationResponse;
                if (copyOperationResponse == null)
                {
                    return;
                }

                // CopyCode 0 sets the operation's total size, 1 adds a chunk of data read, and 2
                // records an error description; all are keyed by OperationId. For example, a 0
                // with Size 1000 followed by two 1s with Size 400 gives the factory a total of
                // 1000 and two separate reads of 400.
                var type = copyOperationResponse.CopyCode;
                switch (type)
                {
                    case 0:
                        factory.SetTotalSizeCopyOperation(copyOperationResponse.OperationId, copyOperationResponse.Size);
                        break;
                    case 1:
                        factory.AddDataReadCopyOperation(copyOperationResponse.OperationId, copyOperationResponse.Size);
                        break;
                    case 2:
                        factory.SetCopyErrorOperation(copyOperationResponse.OperationId, copyOperationResponse.ErrorDescription);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during Copy Operation Response Handler.", ex);

            }
        }

        /// <summary>
        /// Recieve search operation response message.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="oMessage">The message.</param>
        /// <param name="factory">The factory.</param>
        private void RecieveSearchOperationResponse(object result, paAction oMessage, FileSystemProviderFactory factory)
        {
            SearchResponse response = result as SearchResponse;
            if (response == null)
            {
                return;
            }

            // A partial result is forwarded and the method stops here, so no finished notification
            // is sent for it.
            if (!response.IsFinished && !string.IsNullOrEmpty(response.Result))
            {
                factory.NotifyOnSearcResult(oMessage);
                return;
            }

            // Reached when the search has finished, or when an unfinished response carries no
            // result. A non-empty final result is forwarded first, then the finished notification
            // is raised in every case reaching here, including an unfinished response with an
            // empty Result.
            if (!string.IsNullOrEmpty(response.Result))
            {
                factory.NotifyOnSearcResult(oMessage);
            }

            factory.NotifyOnSearcFinished(oMessage);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has UI component.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has UI component; otherwise, <c>false</c>.
        /// </value>
        public override bool HasUIComponent => false;
    }
}
