/*
 * Declares an internal contract whose implementers expose one read-only Type, ModelType.
 */
using System;
using CalnoRixLibCommons.CommonApps;
using CalnoRixLibCommons;

namespace CalnoRix.DrateVio.Lib
{
    internal interface LTA
    {
        Type ModelType { get; }
    }
}
