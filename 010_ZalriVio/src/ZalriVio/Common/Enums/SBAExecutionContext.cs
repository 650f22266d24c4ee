namespace ZalriVio.Common.Enums
{
    /// <summary>
    /// Specifies the enum values for SBA scripts execution context.
    /// </summary>
    public enum SBAExecutionContext
    {
        /// <summary>
        /// Zero is a real context, so an unset value means the target computer rather than no
        /// context.
        /// </summary>
        TargetComputer = 0,

        /// <summary>
        /// A <see cref="Console"/>-based execution context is accessible via a remote monitored console/desktop.
        /// </summary>
        Console = 1,

        /// <summary>
        /// A <see cref="UserSession"/>-based execution context can be assosciated with a specific user 
        /// that's signed-in to a Windows operating system.
        /// </summary>
        UserSession = 2,

        /// <summary>
        /// A <see cref="OtherComputer"/>-based execution context can be on another remote computer.
        /// </summary>
        OtherComputer = 3,

        /// <summary>
        /// A <see cref="CitrixVda"/>-based execution context accessible via the Citrix Virtual Delivery Agents (VDAs).
        /// </summary>
        CitrixVda = 4,

        /// <summary>
        /// A <see cref="CitrixDdc"/>-based execution context accessible via the Citrix Delivery Delivery Controller (DDC).
        /// </summary>
        CitrixDdc = 5
    }
}
