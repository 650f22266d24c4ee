using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Corner flags placed one per hex digit (0x1, 0x10, 0x100, 0x1000), so All is 0x1111 and
    /// UpLeft | DownRight gives 0x1001.
    /// </summary>
    [Flags]
    public enum eRectangleCorner : uint
    {
        None = 0x0,
        UpLeft = 0x1,
        UpRight = 0x10,
        DownLeft = 0x100,
        DownRight = 0x1000,
        All = 0x1111,
    }
}
