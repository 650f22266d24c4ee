// Stands in for the parameter value types of System.Management.Automation: switches and
// credentials.
using System;
using System.Net;
using System.Security;

namespace System.Management.Automation
{
    public struct SwitchParameter
    {
        private readonly bool _isPresent;

        public SwitchParameter(bool isPresent)
        {
            _isPresent = isPresent;
        }

        public bool IsPresent => _isPresent;

        public static SwitchParameter Present => new SwitchParameter(true);

        public bool ToBool() => _isPresent;

        public static implicit operator bool(SwitchParameter switchParameter) => switchParameter._isPresent;

        public static implicit operator SwitchParameter(bool value) => new SwitchParameter(value);

        public override string ToString() => _isPresent.ToString();
    }

    public sealed class PSCredential
    {
        public PSCredential(string userName, SecureString password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }

        public SecureString Password { get; }

        public NetworkCredential GetNetworkCredential() => new NetworkCredential(UserName, Password);
    }
}
