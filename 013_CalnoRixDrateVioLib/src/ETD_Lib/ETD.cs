/*
 * Declares an internal contract whose implementers expose a read-only runtime Type.
 */
using System;

namespace ETD_Lib
{
    internal interface ETD
    {
        Type ModelType { get; }
    }
}
