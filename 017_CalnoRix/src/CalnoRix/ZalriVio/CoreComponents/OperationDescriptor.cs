namespace CalnoRix.ZalriVio.CoreComponents
{
    using System;
    using CalnoRix.Configuration;
    using CalnoRix.ZalriVio.CoreAdapter;

    /// <summary>
    /// The metadata structure which describes operation which are being performed by components when client communicate with configuration service.
    /// </summary>
    public class OperationDescriptor
    {
        /// <summary>
        /// An interconnection configuration operation type.
        /// </summary>
        private readonly OperationType _operationType;

        /// <summary>
        /// Flag that indicates whether sync mode should be applied for the operation.
        /// It is supposed that in case sync mode is not set Callback parameter will be used.
        /// </summary>
        private readonly bool _syncMode;

        /// <summary>
        /// Callback that will be called once operation is finished.
        /// </summary>
        private readonly AsyncCallback _callback;

        /// <summary>
        /// Reason represent the reason(trigger of IC) for the IC to call SubmitChanges  
        /// </summary>
        private readonly string _triggeredBy;


        /// <summary>
        /// Constructor of a class instance by providing all necessary fields.
        /// </summary>
        /// <param name="operationType">An interconnection configuration operation type</param>
        /// <param name="syncMode">Flag that indicates whether sync mode should be applied for the operation.
        /// It is supposed that in case sync mode is not set Callback parameter will be used.
        /// </param>
        /// <param name="callback">Callback that will be called once operation is finished</param>
        public OperationDescriptor(OperationType operationType, bool syncMode, AsyncCallback callback)
            : this(operationType, syncMode, null, callback)
        { }

        /// <summary>
        /// Instantiate class member based on required type of operation.
        /// Creates an asynchronous mode background operation if value is <see cref="true"/> or 
        /// Asynchronous mode foreground operation if value is false.
        /// </summary>
        /// <param name="backgroundOperation">Type of operation to be created</param>
        public OperationDescriptor(bool backgroundOperation)
            : this(backgroundOperation, false)
        { }

        /// <summary>
        /// Instantiate class member based on required type of operation and with the chance to set callback.
        /// Creates an asynchronous mode background operation if value is <see cref="true"/> or 
        /// Asynchronous mode foreground operation if value is false.
        /// </summary>
        /// <param name="backgroundOperation">Type of operation to be created</param>
        /// <param name="callback">Callback that will be called once operation is finished</param>
        public OperationDescriptor(bool backgroundOperation, AsyncCallback callback)
            : this(backgroundOperation, false, callback)
        { }

        /// <summary>
        /// Instantiate class member based on required type of operation and with the chance to set sync mode.
        /// </summary>
        /// <param name="backgroundOperation">Type of operation to be created.
        /// Creates an asynchronous mode background operation if value is <see cref="true"/> or 
        /// Asynchronous mode foreground operation if value is false</param>
        /// <param name="syncMode">Flag that indicates whether sync mode should be applied for the operation</param>
        public OperationDescriptor(bool backgroundOperation, bool syncMode)
            : this(backgroundOperation, syncMode, null)
        { }

        /// <summary>
        /// Instantiate class member based on required type of operation and with the chance to set sync mode and callback.
        /// It is supposed that in case sync mode is not set an Callback parameter will be used.
        /// </summary>
        /// <param name="backgroundOperation">Type of operation to be created.
        /// Creates an asynchronous mode background operation if value is <see cref="true"/> or 
        /// Asynchronous mode foreground operation if value is false</param>
        /// <param name="syncMode">Flag that indicates whether sync mode should be applied for the operation</param>
        /// <param name="callback">Callback that will be called once operation is finished</param>
        public OperationDescriptor(bool backgroundOperation, bool syncMode, AsyncCallback callback)
            : this(backgroundOperation ? OperationType.BackgroundOperation : OperationType.ForegroundOperation, 
                syncMode,
                callback)
        { }


        /// <summary>
        /// Only this constructor and ForBackgroundOperation can set TriggeredBy; the public
        /// constructors always leave it null.
        /// </summary>
        private OperationDescriptor(OperationType operationType, bool syncMode, string triggeredBy, AsyncCallback callback)
        {
            _operationType = operationType;
            _syncMode = syncMode;
            _callback = callback;
            _triggeredBy = triggeredBy;
        }


        /// <summary>
        /// Represents an interconnection configuration operation type.
        /// </summary>
        public OperationType OperationType => _operationType;

        /// <summary>
        /// Represents if an operation is an background one
        /// </summary>
        public bool IsBackgroundOperation => OperationType == OperationType.BackgroundOperation;


        /// <summary>
        /// Represents the async options accoding to the type of operation
        /// </summary>
        public AsyncOptions AsyncOptions => OperationType == OperationType.ForegroundOperation ? AsyncOptions.Configuration : AsyncOptions.FireAndForget;


        /// <summary>
        /// Flag that indicates whether sync mode should be applied for the operation.
        /// It is supposed that in case sync mode is not set Callback parameter will be used.
        /// </summary>
        public bool SyncMode => _syncMode;

        /// <summary>
        /// Callback that will be called once operation is finished.
        /// </summary>
        public AsyncCallback Callback => _callback;

        /// <summary>
        /// Reason represent the reason(trigger of IC) for the IC to call SubmitChanges  
        /// </summary>
        public string TriggeredBy => _triggeredBy;



        /// <summary>
        /// Create instance of foreground operation.
        /// </summary>
        /// <param name="syncMode">Flag that indicates whether sync mode should be applied for the operation.
        ///                        It is supposed that in case sync mode is not set Callback parameter will be used.</param>
        /// <param name="callback">Callback that will be called once operation is finished.</param>
        /// <returns>Foreground operation instance</returns>
        public static OperationDescriptor ForForegroundOperation(bool syncMode = false, AsyncCallback callback = null)
        {
            // Foreground operations never carry a trigger reason.
            return new OperationDescriptor(OperationType.ForegroundOperation, syncMode, null, callback);
        }

        /// <summary>
        /// Create instance of background operation.
        /// </summary>
        /// <param name="syncMode">Flag that indicates whether sync mode should be applied for the operation.
        ///                        It is supposed that in case sync mode is not set Callback parameter will be used.</param>
        /// <param name="triggeredBy">Indicates what is the trigger of SubmitChanges call</param>
        /// <returns>Background operation instance</returns>
        public static OperationDescriptor ForBackgroundOperation(bool syncMode = false, string triggeredBy = null)
        {
            // Background operations never carry a callback, and their AsyncOptions resolve to
            // FireAndForget.
            return new OperationDescriptor(OperationType.BackgroundOperation,  syncMode, triggeredBy, null);
        }

    }
}
