/*
 * Mutable pair of a value and the CLR Type it should be treated as. Neither is checked, so Value
 * need not actually be an instance of ClrType.
 */
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class ValueTypePair : IValueTypePair
    {
        private object _value;
        private Type   _cLrType;

        public ValueTypePair(object value, Type cLrType)
        {
            Value   = value;
            ClrType = cLrType;
        }

        public object Value
        {
            get => _value;
            set => _value = value;
        }

        public Type ClrType
        {
            get => _cLrType;
            set => _cLrType = value;
        }
    }
}
