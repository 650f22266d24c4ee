/*
 * Provides fixed label-to-value maps for key/value choices in a filter editor. Each key is the
 * text offered, and each value is what that choice stands for: a boxed integer or, in two maps, a
 * string equal to its label. Every getter builds a fresh Dictionary on each read, so a caller that
 * casts the result back and changes it cannot affect later reads or other callers. The maps share
 * no state and need no call order.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public static class KeyValueFilterEditorDictionaries
    {
        /// <summary>
        /// Disabled maps to 0 and Enabled to 1, while ReversedEnableDisableDictionary uses 1 and 2
        /// with Enabled first, so the two give different values for the same label.
        /// </summary>
        public static IReadOnlyDictionary<string, object> EnableDisableDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Disabled", 0},
                    { "Enabled", 1 }
                };
            }
        }
        public static IReadOnlyDictionary<string, object> ReversedEnableDisableDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Enabled", 1},
                    { "Disabled", 2 }
                };
            }
        }

        /// <summary>
        /// Uses the same 0/1 numbering as EnableDisableDictionary; TrueIs2FalseIs1Dictionary below
        /// shifts both values up by one, giving False 1 and True 2.
        /// </summary>
        public static IReadOnlyDictionary<string, object> TrueFalseDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "False", 0},
                    { "True", 1 }
                };
            }
        }

        public static IReadOnlyDictionary<string, object> TrueIs2FalseIs1Dictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "False", 1},
                    { "True", 2 }
                };
            }
        }

        /// <summary>
        /// One value covers several states named in the label: choosing "Running / Starting" yields
        /// 1, and the single label naming Stopped, Deallocated and Unknown yields 0.
        /// </summary>
        public static IReadOnlyDictionary<string, object> AzureMachineStateDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Stopped / Deallocated / Unknown", 0},
                    { "Running / Starting", 1 }
                };
            }
        }

        /// <summary>
        /// Values start at 2 here rather than 0 or 1, and the first label joins two states under
        /// the single value 2.
        /// </summary>
        public static IReadOnlyDictionary<string, object> AvdScreenCaptureProtection
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Enabled - Capture on client only / Enabled",  2 },
                    { "Disabled", 3 }
                };
            }
        }

        public static IReadOnlyDictionary<string, object> ExistsNotExistsDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "NotExists",  0 },
                    { "Exists", 1 }
                };
            }
        }
        public static IReadOnlyDictionary<string, object> RunningNotRunningDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Not running",  0 },
                    { "Running", 1 }
                };
            }
        }
        public static IReadOnlyDictionary<string, object> ConnectedDisconnectedDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Connected", 1 },
                    { "Disconnected", 2 }
                };
            }
        }
        /// <summary>
        /// Only the values 1 and 8 are offered; no number between them has a label in this map.
        /// </summary>
        public static IReadOnlyDictionary<string, object> StoppedNotConfiguredDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Stopped", 1 },
                    { "Not configured", 8 }
                };
            }
        }
        /// <summary>
        /// The five startup types are numbered 0 through 4 in listed order, starting with Boot, so
        /// a lookup of Manual gives 3.
        /// </summary>
        public static IReadOnlyDictionary<string, object> ServiceStartupTypeDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Boot",  0 },
                    { "System", 1},
                    { "Automatic",  2},
                    { "Manual", 3},
                    { "Disable", 4}
                };
            }
        }

        /// <summary>
        /// Each value is a string identical to its key, so the value passed on is the label text
        /// itself rather than a number. EnabledDisabledDictionary below does the same, unlike the
        /// numeric EnableDisableDictionary.
        /// </summary>
        public static IReadOnlyDictionary<string, object> ApplicationTypeDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "AVD Remote Application",  "AVD Remote Application" },
                    { "Process Aggregation", "Process Aggregation" },
                    { "Published Application", "Published Application" }
                };
            }
        }

        public static IReadOnlyDictionary<string, object> EnabledDisabledDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "Enabled", "Enabled"},
                    { "Disabled", "Disabled"}
                };
            }
        }

        /// <summary>
        /// The four statuses are numbered 0 to 3 in listed order, with OK as 0.
        /// </summary>
        public static IReadOnlyDictionary<string, object> UagStatusDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "OK", 0},
                    { "NOT_CONTACTED", 1},
                    { "PROBLEM", 2},
                    { "STALE", 3}
                };
            }
        }

        /// <summary>
        /// Labels are unique but values are not: DOWN and NOT_REACHABLE both give 0, and UP and
        /// PARTIAL_RUNNING both give 1, so mapping back from value to label is ambiguous for 0 and
        /// 1.
        /// </summary>
        public static IReadOnlyDictionary<string, object> UagServiceStatusDictionary
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "DOWN", 0},
                    { "NOT_REACHABLE", 0},
                    { "UP", 1},
                    { "PARTIAL_RUNNING", 1},
                    { "RUNNING", 2}
                };
            }
        }
    }
}
