/*
 * Compares a value against a threshold value, both taken as IComparable, and returns a bool.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IComparePolicy
    {
        bool CompareValues(IComparable otherValue, IComparable thresholdValue);
    }
}
