namespace CalnoRix.Servers
{
    // Summary:
    //      Base of the commands run on a remote server over a protocol (sxProtocolBase).
    //      The derived command casts the protocol to the kind it needs and keeps the
    //      message of its last failure in _sLastError.
    public abstract class sxCommandsBase
    {
        protected sxProtocolBase _oProtocolBase;                                // Transport to the server the command works on
        protected string _sLastError;                                           // Message of the last failure, null when none

        protected sxCommandsBase(sxProtocolBase oProtocol)
        {
            _oProtocolBase = oProtocol;
        }
    }
}
