/*
 * Immutable holder for a field's name, target CLR type and nullability, set once by the
 * constructor and read back only through read-only properties; values are stored as given.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class DataFieldBuildArgs
    {
        private readonly bool _isNullable;
        private readonly string _name;
        private readonly Type _targetType;

        public DataFieldBuildArgs(string name, Type targetType, bool isNullable)
        {
            _name = name;
            _targetType = targetType;
            _isNullable = isNullable;
        }

        public bool IsNullable => _isNullable;
        public string Name => _name;
        public Type TargetType => _targetType;
    }
}
