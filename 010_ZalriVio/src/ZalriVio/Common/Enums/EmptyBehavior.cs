/*
 * Empty-parameter behaviours stored in UInt16: None 0, Hide 1, Abort 2, each with Description
 * text.
 */
using System;
using System.ComponentModel;

namespace ZalriVio.Common.Enums
{
    public enum EmptyBehavior : UInt16
    {
        [Description("Pass empty parameter")]
        None,
        [Description("Do not pass parameter")]
        Hide,
        [Description("Abort script and log")]
        Abort
    }
}
