/*
 * Turns SBAExecutionContext values into display labels. The labels are kept in public static
 * read-only strings, and ToFriendlyString is an extension method on the enum that picks one of
 * them.
 */
using System;
using System.Threading;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    //Map a friendly name for each SBA execution context.

    public static class EnumsToFriendlyExtension
    {
        public static readonly string TargetComputer = "Target Machine";
        public static readonly string ConsoleMonitor = "Console/Monitor";
        public static readonly string UserSession    = "User Session";
        public static readonly string OtherComputer  = "Other Machine";
        public static readonly string CitrixVda      = "Citrix VDA";
        public static readonly string CitrixDdc      = "Citrix DDC";


        /// <summary>
        /// Six known members map to the labels above. Any other value, including an undefined
        /// numeric cast, falls back to the enum's ToString(), so an undefined value 42 yields "42".
        /// </summary>
        public static string ToFriendlyString(this SBAExecutionContext me) {
            switch (me) {
                case SBAExecutionContext.TargetComputer:
                    return TargetComputer;
                case SBAExecutionContext.Console:
                    return ConsoleMonitor;
                case SBAExecutionContext.UserSession:
                    return UserSession;
                case SBAExecutionContext.OtherComputer:
                    return OtherComputer;
                case SBAExecutionContext.CitrixVda:
                    return CitrixVda;
                case SBAExecutionContext.CitrixDdc:
                    return CitrixDdc;
                default:
                    return me.ToString();
            }
        }

    }
}
