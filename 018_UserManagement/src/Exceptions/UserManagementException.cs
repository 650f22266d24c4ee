/*
 * Exception carrying a UserManagementErrors type and optional string data. Each richer constructor
 * chains to the simpler one, so the message is passed to the base Exception once.
 */
using System;

namespace UserManagement.Exceptions
{
  public class UserManagementException : Exception
  {
    public UserManagementException()
    {
    }

    public UserManagementException(string msg)
      : base(msg)
    {
    }

    public UserManagementException(string msg, UserManagementErrors errorType)
      : this(msg)
    {
      this.ErrorType = errorType;
    }

    public UserManagementException(string msg, UserManagementErrors errorType, string errorData)
      : this(msg, errorType)
    {
      this.ErrorData = errorData;
    }

    public UserManagementErrors ErrorType { get; private set; }

    public string ErrorData { get; set; }
  }
}
