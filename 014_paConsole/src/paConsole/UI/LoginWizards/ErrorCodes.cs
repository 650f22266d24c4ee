/*
 * Login error codes starting at 1000, each failure carrying readable text in a Description
 * attribute.
 */
using System.ComponentModel;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// Ok has no Description attribute, so a description lookup on it finds none.
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// Success
        /// </summary>
        Ok = 1000,
        /// <summary>
        /// Values after Ok count up by one: GeneralError is 1001 and WebSocketError ends at 1012,
        /// so inserting a member shifts every later code.
        /// </summary>
        [Description("An error occurred in the login process")]
        GeneralError,
        [Description("Invalid request")]
        BadRequest,
        [Description("Only users with the Admin role can log in to the organization for the first time")]
        PermissionDenied,
        [Description("Certificate not found")]
        CertificateNotFound,
        [Description("Certificate mismatch")]
        CertificateMismatch,
        [Description("The RT DX Console was closed")]
        RtdxClosed,
        [Description("A timeout occurred during the login process")]
        Timeout,
        [Description("RTDX reached configured timeout")]
        SessionTimeout,
        [Description("Error from RTDX when the login failed")]
        ApplicationLoginError,
        [Description("Services are not available in the login process")]
        ServiceDown,
        [Description("Connection Error")]
        HttpError,
        [Description("WebSocket Error")]
        WebSocketError
    }
}
