/*
 * Names a choice between maximum and minimum; Max is 0, Min is 1.
 */
using System;

namespace vCenterAccessor.VsanDataCollector
{
    public enum ValueType
    {
        Max, Min
    }
}
