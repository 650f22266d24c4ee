/*
 * Carries an error message with its request and response, both typed as object.
 */
using System;

namespace CalnoRix.ZalriVio.Login
{
    public class RecoverLoginShowErrorToUserEventArgs : EventArgs
    {
        public object Request { get; set; }
        public object Response { get; set; }
        public string ErrorMsg { get; set; }
    }
}
