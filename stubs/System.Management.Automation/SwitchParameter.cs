// Stands in for SwitchParameter of System.Management.Automation: a parameter given by its name
// alone.
using System;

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
}
