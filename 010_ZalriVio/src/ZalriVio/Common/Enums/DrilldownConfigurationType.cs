using System;

namespace ZalriVio.Common.Enums
{
    // **Note**: Update CU_DrillDown_ConfigTypes Type if the enum is changed
    public enum DrilldownConfigurationType : int
    {
        /// <summary>
        /// Starting at 1 means zero is not a valid configuration type.
        /// </summary>
        Default = 1,
        Expand = 2,
        Custom = 3,
        Common = 4
    }
}
