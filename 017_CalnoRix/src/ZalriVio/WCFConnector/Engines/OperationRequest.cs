/*
 * Models one user-management service call and its outcome. OperationRequest holds the request
 * data, operation type, client, callback and a caller tag, and is also its own IAsyncResult: a
 * ManualResetEvent created unsignalled in the constructor is what WaitForCompletion and
 * IsCompleted watch, so the event has to be set, and Response filled, by whatever completes the
 * call. OperationResponse carries either the result or the error details; OnError turns any
 * exception into Success false plus a user-facing description and flags, by rethrowing it and
 * dispatching on its type. NameAvailabilityResponse reports whether a name or mail address is
 * free.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Diagnostics;
using UserManagement.DataContracts;
using UserManagement.Exceptions;
using paSettings;
using System.ServiceModel;
using paEncryption;
using CalnoRix.General;
using CalnoRix.ZalriVio;


namespace ZalriVio.WCFConnector.Engines
{
    public class OperationRequest : IAsyncResult
    {
        #region Properties

        private object mRequest;
        /// <summary>
        /// operation request parameters
        /// </summary>
        public object Request
        {
            get { return mRequest; }
            set { mRequest = value; }
        }

        private OperationType mType;
        /// <summary>
        /// operation type
        /// </summary>
        public OperationType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        private IRequestOperations mClient;
        /// <summary>
        /// service communication client
        /// </summary>
        public IRequestOperations Client
        {
            get { return mClient; }
            set { mClient = value; }
        }

        private OperationResponseCallBack mCallBack;
        /// <summary>
        /// async call back
        /// </summary>
        public OperationResponseCallBack CallBack
        {
            get { return mCallBack; }
            set { mCallBack = value; }
        }

        /// <summary>
        /// Manual reset, so once it is signalled it stays signalled: every waiter is released,
        /// later waits return at once, and nothing in this class resets it.
        /// </summary>
        private ManualResetEvent waitHandle;
        /// <summary>
        /// wait handle for synchronouse call
        /// </summary>
        public ManualResetEvent WaitHandle
        {
            get { return waitHandle; }
            private set { waitHandle = value; }
        }

        private object mTag;
        /// <summary>
        /// holder for data that might be used by outer context
        /// </summary>
        public object Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }
        /// <summary>
        /// indicates no user interaction needed
        /// </summary>
        private bool mIsNonInteractive;
        public bool IsNonInteractive
        {
            get { return mIsNonInteractive; }
            set { mIsNonInteractive = value; }
        }

        /// <summary>
        /// call to wait for operation completion
        /// </summary>
        public void WaitForCompletion()
        {
            // Waits with no timeout, so if the event is never set the calling thread blocks for
            // good.
            WaitHandle.WaitOne();
        }
        /// <summary>
        /// call to wait for operation completion
        /// </summary>
        /// <param name="millisecondsTimeout"></param>
        public bool WaitForCompletion(int millisecondsTimeout)
        {
           // Returns true if the event is signalled within the timeout and false otherwise;
           // Timeout.Infinite (-1) waits without limit, and 0 only tests the current state.
           return WaitHandle.WaitOne(millisecondsTimeout);         
        }

        #region IAsyncResult

        private OperationResponse mResponse;
        public OperationResponse Response
        {
            get { return mResponse; }
            set { mResponse = value; }
        }

        /// <summary>
        /// this operation request
        /// </summary>
        public object AsyncState
        {
            // Returns the request itself, so a callback that receives only the IAsyncResult can
            // cast it back to OperationRequest.
            get { return this; }
        }

        /// <summary>
        /// invoke wait handle
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            // Exposes the same event as WaitHandle, typed as the base WaitHandle that IAsyncResult
            // requires.
            get { return waitHandle; }
        }
        private bool mCompletedSynchronously;
        public bool CompletedSynchronously
        {
            get { return mCompletedSynchronously; }
            // Not derived from anything, so it stays false unless a caller sets it.
            set { mCompletedSynchronously = value; }
        }
        /// <summary>
        /// true if operation has completed
        /// </summary>
        public bool IsCompleted
        {
            // A zero-timeout poll; because the event is manual reset, checking does not consume
            // the signal, and the property stays true once the event is set.
            get { return waitHandle.WaitOne(0, false); }
        }
        #endregion

        #endregion

        /// <summary>
        /// ctor.
        /// </summary>
        public OperationRequest()
        {
            waitHandle = new ManualResetEvent(false);
        }
    }

    /// <summary>
    /// enclose response data and error parameters.
    /// callback operation arguments
    /// </summary>
    public class OperationResponse
    {
        #region Properties

        private OperationType mOperationType;
        public OperationType OperationType
        {
            get { return mOperationType; }
            set { mOperationType = value; }
        }

        private UserManagementErrors mErrorType;
        public UserManagementErrors ErrorType
        {
            get { return mErrorType; }
            set { mErrorType = value; }
        }

        private OperationRequest mOperationRequest;
        public OperationRequest OperationRequest
        {
            get { return mOperationRequest; }
            set { mOperationRequest = value; }
        }

        private object mResponse;
        public object Response
        {
            get { return mResponse; }
            set { mResponse = value; }
        }

        private object mRequest;
        public object Request
        {
            get { return mRequest; }
            set { mRequest = value; }
        }
        private bool mSuccess;
        public bool Success
        {
            get { return mSuccess; }
            set { mSuccess = value; }
        }
        private string mErrorDescription;
        public string ErrorDescription
        {
            get { return mErrorDescription; }
            set { mErrorDescription = value; }
        }

        private string mExceptionType;
        /// <summary>
        /// original exception type
        /// </summary>
        public string ExceptionType
        {
            get { return mExceptionType; }
            set { mExceptionType = value; }
        }
        /// <summary>
        /// Win32 error code if any
        /// </summary>
        private int mExecptionCode;
        public int ExecptionCode
        {
            get { return mExecptionCode; }
            set { mExecptionCode = value; }
        }
        /// <summary>
        /// will hold a value true if the exception is  EndpointNotFoundException
        /// indicates masterservice is down
        /// </summary>
        private bool mConnectionFailure;
        public bool ConnectionFailure
        {
            get { return mConnectionFailure; }
            set { mConnectionFailure = value; }
        }
        /// <summary>
        /// maintain any additional error data other from error description
        /// </summary>
        private string mErrorData;

        public string ErrorData
        {
            get { return mErrorData; }
            set { mErrorData = value; }
        }

        private bool mIsEnvironmentError;

        public bool IsEnvironmentError
        {
            get { return mIsEnvironmentError; }
            set { mIsEnvironmentError = value; }
        }
        private string mStackTrace;
        /// <summary>
        /// holds the server error stack trace
        /// </summary>
        public string StackTrace
        {
            get { return mStackTrace; }
            set { mStackTrace = value; }
        }

        /// <summary>
        /// Derived entirely from ErrorType, so it is true only after OnError or a caller has stored
        /// SystemIsExpired.
        /// </summary>
        public bool IsVersionExpiredError { get => ErrorType == UserManagementErrors.SystemIsExpired; }

        #endregion

        /// <summary>
        /// ctor.
        /// </summary>
        public OperationResponse()
        {

        }
        /// <summary>
        /// callback errors handler
        /// </summary>
        /// <param name="exp"></param>
        public void OnError(Exception exp)
        {
            // Cleared before anything else, whatever the exception type, so every path out of
            // OnError leaves a failed response.
            this.Success = false;
            
            // The description is chosen before dispatch. A FaultException carrying ErrorParameters
            // gets the full recursive exception text, and any other exception starts with the
            // generic sign-in message and support contact, which the branches below then keep,
            // extend or replace.
            this.ErrorDescription = exp is FaultException<ErrorParameters> ? 
                                    sxDebug.GetRecursiveException(exp) :
                                    string.Format("We are sorry. An internal error has occurred while signing in.{0}" +
                                    "Try signing in again or contact support at {1}", "\r\n", ConsoleEdition.GetSupportLinkEmail());

            // Defaults to the short name of the thrown type; the ExceptionDetail branch below
            // overwrites it with the server-side type name.
            ExceptionType = exp.GetType().Name;

            // Logged before dispatch, so every error is logged whichever branch returns.
            LogInEngine.LogError(GetErrorLogMessage(), exp);

            try
            {
                // Rethrowing inside the try lets the catch clauses pick a branch by exception
                // type. The first matching clause wins, so the specific FaultException clauses
                // must stay above the final catch-all.
                throw exp;
            }
            catch (EnvironmentMissingException)
            {
                // Only the flag is set; the generic description from above is kept.
                this.IsEnvironmentError = true;
                return;
            }
            catch (System.ServiceModel.Security.MessageSecurityException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Failed to establish a secure connection to the remote server.");
                // AppendLine already ends the line, so the result reads "Failed to establish a
                // secure connection to the remote server.", a blank line, and then the generic
                // sign-in message.
                ErrorDescription = string.Format("{0}\r\n{1}", sb.ToString(), ErrorDescription);
                StackTrace = ex.StackTrace;
                return;
            }
            catch (EndpointNotFoundException)
            {
                // A local endpoint failure replaces the generic text with the exception's own
                // message.
                this.ConnectionFailure = true;
                this.ErrorDescription = exp.Message;
                return;
            }
            catch (FaultException<ExceptionDetail> fed)
            {
                ExceptionDetail detail = fed.Detail;

                // A server-side fault whose detail names EndpointNotFoundException is treated the
                // same as a local connection failure.
                if (detail.Type == typeof(EndpointNotFoundException).FullName)
                {
                    this.ConnectionFailure = true;
                    this.ErrorDescription = exp.Message;
                    return;
                }
                // Any other server exception is described by the chain of its detail messages, and
                // the server's type name replaces the local one.
                this.ErrorDescription = GetRecursiveExceptionDetail(detail);
                this.ExceptionType = detail.Type;

                return;
            }
            catch (FaultException<ErrorParameters> fee)
            {
                ErrorParameters error = fee.Detail;
                if (error != null)
                {
                    // The integer code is cast straight to the enum, and a C# cast never throws,
                    // so an unknown code gives an unnamed enum value. With a null detail, only
                    // Success and the description from above are set.
                    this.ErrorType = (UserManagementErrors)error.ErrorCode;
                    this.StackTrace = error.StackTrace;
                    this.ErrorData = error.ErrorData;
                }
                return;
            }
            catch
            {
                // Reached by a non-generic FaultException, a FaultException with some other detail
                // type, or any other exception.
                FaultException fe = exp as FaultException;
                if (fe != null)
                {
                    System.ServiceModel.Channels.MessageFault mf = fe.CreateMessageFault();
                    if (mf.HasDetail)
                    {
                        try
                        {
                            // GetDetail throws if the detail is not an ErrorParameters; the empty
                            // catch then leaves the generic description and the default ErrorType
                            // in place.
                            ErrorParameters err = mf.GetDetail<ErrorParameters>();
                            if (err != null)
                            {
                                this.ErrorType = (UserManagementErrors)err.ErrorCode;
                                this.StackTrace = err.StackTrace;
                                this.ErrorData = err.ErrorData;
                            }
                        }
                        catch
                        {

                        }
                    }
                    return;
                }
                else
                {
                    if (exp is System.Runtime.InteropServices.ExternalException)
                    {
                        // The error code is recorded, but the description stays the generic
                        // sign-in message.
                        this.ExecptionCode = ((System.Runtime.InteropServices.ExternalException)exp).ErrorCode;
                    }
                    else
                    {
                        //the best we can do is to pass the description
                        //don't loose exceptions details
                        this.ErrorDescription = exp.Message;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// builds the log message for a failed operation
        /// </summary>
        private string GetErrorLogMessage()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // With a request attached, the result reads like: An error occurred while invoking
                // a user management method. Operation type - 'Login'.
                sb.Append("An error occurred while invoking a user management method.");

                if (OperationRequest != null)
                {
                    sb.AppendFormat(" Operation type - '{0}'", OperationRequest.Type);
                }
            }
            catch
            {
            }
            // If anything above throws, the text appended so far is still returned.
            return sb.ToString();
        }

        /// <summary>
        /// collects the messages of an exception detail and its inner details
        /// </summary>
        private string GetRecursiveExceptionDetail(ExceptionDetail detail)
        {
            StringBuilder sb = new StringBuilder();
            // Each message gets its own line, recursing into inner details; outer "A" with inner
            // "B" gives "A", "B" and a trailing empty line, because the inner result is itself
            // appended with AppendLine.
            sb.AppendLine(detail.Message);
            if (detail.InnerException != null)
            {
                sb.AppendLine(GetRecursiveExceptionDetail(detail.InnerException));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// response for nameavailaibility
    /// </summary>
    public class NameAvailabilityResponse
    {
        #region Properties

        /// <summary>
        /// Both flags start false.
        /// </summary>
        private bool mIsMailRequest;
        /// <summary>
        /// is email availability check
        /// </summary>
        public bool IsMailRequest
        {
            get { return mIsMailRequest; }
            set { mIsMailRequest = value; }
        }
        private bool mAvailable;
        /// <summary>
        /// true if not taken
        /// </summary>
        public bool Available
        {
            get { return mAvailable; }
            set { mAvailable = value; }
        }
        #endregion

        /// <summary>
        /// ctor.
        /// </summary>
        public NameAvailabilityResponse()
        {
            
        }
    }
}
