/*
 * Builds a serializable error payload from either an exception or a token error. For exceptions,
 * the whole inner-exception chain is flattened into one message. For exceptions other than
 * UserManagementException, the chain is also flattened into one stack trace.
 */
using System;
using System.Runtime.Serialization;
using System.Text;


namespace UserManagement.Exceptions
{
  [DataContract]
  public class ErrorParameters
  {
    public ErrorParameters()
    {
    }

    /// <summary>
    /// For a UserManagementException, the numeric error type and its data are copied and the stack
    /// trace is left empty. For any other exception, ErrorCode stays 0 and the combined stack trace
    /// is kept.
    /// </summary>
    public ErrorParameters(Exception exp)
    {
      this.Message = ErrorParameters.GetRecoursiveException(exp);
      if (exp is UserManagementException)
      {
        this.ErrorCode = (int) ((UserManagementException) exp).ErrorType;
        this.ErrorData = ((UserManagementException) exp).ErrorData;
        this.StackTrace = string.Empty;
      }
      else
        this.StackTrace = ErrorParameters.GetRecoursiveStackTrace(exp);
    }

    public ErrorParameters(TokenErrorInfo errorInfo)
    {
      this.Message = errorInfo.Message;
      this.TokenErrorInfo = new TokenErrorInfo()
      {
        ErrorCode = errorInfo.ErrorCode,
        Message = errorInfo.Message
      };
    }

    [DataMember]
    public string Message { get; set; }

    [DataMember]
    public int ErrorCode { get; set; }

    /// <summary>
    /// Not marked DataMember, so it is left out when the contract is serialized.
    /// </summary>
    public string StackTrace { get; set; }

    [DataMember]
    public string ErrorData { get; set; }

    [DataMember]
    public TokenErrorInfo TokenErrorInfo { get; set; }

    /// <summary>
    /// Appends the outer message, then the recursive result for the inner chain, with no separator
    /// between them. An outer "A" with inner "B" gives "AB" followed by a line break.
    /// </summary>
    public static string GetRecoursiveException(Exception exp)
    {
      StringBuilder errorMessage = new StringBuilder();
      errorMessage.Append(exp.Message);
      if (exp.InnerException != null)
        errorMessage.AppendLine(ErrorParameters.GetRecoursiveException(exp.InnerException));
      return errorMessage.ToString();
    }

    /// <summary>
    /// Recurses before appending, so the innermost trace comes first, each inner trace is followed
    /// by a line break, and the outermost trace comes last.
    /// </summary>
    public static string GetRecoursiveStackTrace(Exception exp)
    {
      StringBuilder stackTrace = new StringBuilder();
      if (exp.InnerException != null)
        stackTrace.AppendLine(ErrorParameters.GetRecoursiveStackTrace(exp.InnerException));
      stackTrace.Append(exp.StackTrace);
      return stackTrace.ToString();
    }
  }
}
