/*
 * Holds per-folder XenDesktop statistics on top of the generic FolderStat: a set of integer
 * counters plus three percentage builders and one average builder. The folder constructor creates
 * the builders, while the machine constructor leaves them null, so only folder-built objects can
 * use LoadFromXenDesktopContainer or the two Build methods. LoadFromXenDesktopContainer copies a
 * container's counter values into the integer properties, overwriting earlier values, and appends
 * one availability sample to deliveryGroupAvailabilityBuilder. The Build methods turn a builder's
 * current update request into a PerfData stamped with local time. The computer totals add the two
 * unmanaged counts to the base count and report every computer as online.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.XenDesktop.HorizonServer;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.ServiceModel;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.XenDesktop;
using CalnoRix.Diagnostics;
using CalnoRix.ZalriVio.CoreProto;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        internal partial class XenDesktopFolderStat : FolderStat
        {
            /// <summary>
            /// Set only through XDComputers; LoadFromXenDesktopContainer does not touch this or the
            /// two broker counters below.
            /// </summary>
            private int xdComputers;

            private int xdBrokersComputers;

            private int xdBrokersVdaComputers;

            /// <summary>
            /// Added to the base total in GetTotalComputes, together with
            /// associationUnmanagedComputers.
            /// </summary>
            private int unmanagedComputers;

            private int associationUnmanagedComputers;

            private int unmanagedSessions;

            /// <summary>
            /// Built over CalculateUnavailablePercentage, so its result is the share of the total
            /// that is not available.
            /// </summary>
            public CounterPercentageBuilder unavailablePercentageBuilder;

            /// <summary>
            /// Receives one 0-or-1 sample with weight 1 from each LoadFromXenDesktopContainer call,
            /// and reports through CalculateUsagePercentage.
            /// </summary>
            public CounterPercentageBuilder deliveryGroupAvailabilityBuilder;

            /// <summary>
            /// Shares CalculateUsagePercentage with deliveryGroupAvailabilityBuilder, so it also
            /// reports ERR when the first operand exceeds the total.
            /// </summary>
            public CounterPercentageBuilder machineUsageRateBuilder;

            /// <summary>
            /// Read by BuildLaunchAttemptsAveragePerfData; nothing in this class appends to it.
            /// </summary>
            public CounterAvgBuilder launchAttemptsAverageBuilder;

            private int deliveryGroupCount;

            private int failedMachines;

            private int userConnectionFailuresPerHour;

            private int desktopsAvailable;

            private int machinesAvailable;

            private int totalDesktops;

            private int totalMachines;

            /// <summary>
            /// A stored value, not derived from desktopsAvailable and totalDesktops, and not set by
            /// LoadFromXenDesktopContainer.
            /// </summary>
            private int percentageOfDesktopsAvailable;

            private int desktopsDisconnected;

            private int desktopsInUse;

            private int desktopsNeverRegistered;

            private int desktopsPreparing;

            private int desktopsUnregistered;

            private int xdUserSessions;

            private int publishedApplicationInstances;

            private int publishedDesktopInstances;

            private int publishedApplicationsInUse;

            private int publishedApplications;

            /// <summary>
            /// Held as a whole number; whatever the container reports is rounded by Convert.ToInt32
            /// when loaded.
            /// </summary>
            private int inUsePublishedRatio;

            private int connectionFailures15Min;

            private int successfulLaunchAttempts5Min;

            private int successfulLaunchAttempts15Min;

            private int failedLaunchAttempts5Min;

            private int failedLaunchAttempts15Min;

            private int launchAttempts5Min;

            private int launchAttempts15Min;

            private int launchAttemptsFailureRate5Min;

            private int launchAttemptsFailureRate15Min;

            /// <summary>
            /// Builds the statistics for a folder. This is the only constructor that creates the
            /// builders, and each percentage builder is bound to the calculation it later uses to
            /// turn its accumulated operands into a value.
            /// </summary>
            public XenDesktopFolderStat(paFolderRecord folder)
                : base(folder)
            {
                // Marks the object as an extension statistic in the base class; both constructors
                // set it.
                IsExtension = true;
                unavailablePercentageBuilder = new CounterPercentageBuilder(CalculateUnavailablePercentage);
                // Availability uses the usage formula: registered groups over appended groups, so
                // 3 of 4 gives 75.
                deliveryGroupAvailabilityBuilder = new CounterPercentageBuilder(CalculateUsagePercentage);
                machineUsageRateBuilder = new CounterPercentageBuilder(CalculateUsagePercentage);
                launchAttemptsAverageBuilder = new CounterAvgBuilder();
            }

            /// <summary>
            /// Builds the statistics for a single machine and its records. The builder fields stay
            /// null here, so calling LoadFromXenDesktopContainer or the Build methods on such an
            /// object throws NullReferenceException.
            /// </summary>
            public XenDesktopFolderStat(paMachineRecord machine, List<paRecord> records)
                : base(machine, records)
            {
                IsExtension = true;
            }

            public int XDComputers
            {
                get
                {
                    return xdComputers;
                }
                set
                {
                    xdComputers = value;
                }
            }

            public int XDBrokersComputers
            {
                get
                {
                    return xdBrokersComputers;
                }
                set
                {
                    xdBrokersComputers = value;
                }
            }

            public int XDBrokersVDAComputers
            {
                get
                {
                    return xdBrokersVdaComputers;
                }
                set
                {
                    xdBrokersVdaComputers = value;
                }
            }

            /// <summary>
            /// Counted in GetTotalComputes and therefore also in GetOnlineComputers.
            /// </summary>
            public int UnmanagedComputers
            {
                get
                {
                    return unmanagedComputers;
                }
                set
                {
                    unmanagedComputers = value;
                }
            }

            /// <summary>
            /// Counted in GetTotalComputes alongside UnmanagedComputers.
            /// </summary>
            public int AssociationUnmanagedComputers
            {
                get
                {
                    return associationUnmanagedComputers;
                }
                set
                {
                    associationUnmanagedComputers = value;
                }
            }

            public int UnmanagedSessions
            {
                get
                {
                    return unmanagedSessions;
                }
                set
                {
                    unmanagedSessions = value;
                }
            }

            /// <summary>
            /// Returns NA when total is zero, which avoids dividing by zero. Otherwise it returns
            /// (total - available) / total as a percentage with an empty tag: available 3 of total
            /// 4 gives 0.25, then 25. There is no ERR branch here, so available 5 of total 4 gives
            /// -25.
            /// </summary>
            private PerfCounterUpdateRequest CalculateUnavailablePercentage(double available, double total)
            {
                if (total == 0.0)
                {
                    return PerfCounterUpdateRequest.NA;
                }
                // The ratio is narrowed to float before the multiplication by 100f, so the
                // percentage is computed in single precision.
                return new PerfCounterUpdateRequest((float)((total - available) / total) * 100f, string.Empty);
            }

            /// <summary>
            /// Checks run in order: total zero gives NA first, so used 1 with total 0 is NA and not
            /// ERR. Next, used above total gives ERR, for example 5 of 4. Otherwise it returns used
            /// / total as a percentage, so 3 of 4 gives 75.
            /// </summary>
            private PerfCounterUpdateRequest CalculateUsagePercentage(double used, double total)
            {
                if (total == 0.0)
                {
                    return PerfCounterUpdateRequest.NA;
                }
                if (used > total)
                {
                    return PerfCounterUpdateRequest.ERR;
                }
                return new PerfCounterUpdateRequest((float)(used / total) * 100f, string.Empty);
            }

            public int DeliveryGroupCount
            {
                get
                {
                    return deliveryGroupCount;
                }
                set
                {
                    deliveryGroupCount = value;
                }
            }

            public int FailedMachines
            {
                get
                {
                    return failedMachines;
                }
                set
                {
                    failedMachines = value;
                }
            }

            public int UserConnectionFailuresPerHour
            {
                get
                {
                    return userConnectionFailuresPerHour;
                }
                set
                {
                    userConnectionFailuresPerHour = value;
                }
            }

            public int DesktopsAvailable
            {
                get
                {
                    return desktopsAvailable;
                }
                set
                {
                    desktopsAvailable = value;
                }
            }

            public int MachinesAvailable
            {
                get
                {
                    return machinesAvailable;
                }
                set
                {
                    machinesAvailable = value;
                }
            }

            public int TotalDesktops
            {
                get
                {
                    return totalDesktops;
                }
                set
                {
                    totalDesktops = value;
                }
            }

            public int TotalMachines
            {
                get
                {
                    return totalMachines;
                }
                set
                {
                    totalMachines = value;
                }
            }

            /// <summary>
            /// Plain storage; it is not recalculated when DesktopsAvailable or TotalDesktops
            /// change.
            /// </summary>
            public int PercentageofDesktopsAvailable
            {
                get
                {
                    return percentageOfDesktopsAvailable;
                }
                set
                {
                    percentageOfDesktopsAvailable = value;
                }
            }

            public int DesktopsDisconnected
            {
                get
                {
                    return desktopsDisconnected;
                }
                set
                {
                    desktopsDisconnected = value;
                }
            }

            public int DesktopsInUse
            {
                get
                {
                    return desktopsInUse;
                }
                set
                {
                    desktopsInUse = value;
                }
            }

            public int DesktopsNeverRegistered
            {
                get
                {
                    return desktopsNeverRegistered;
                }
                set
                {
                    desktopsNeverRegistered = value;
                }
            }

            public int DesktopsPreparing
            {
                get
                {
                    return desktopsPreparing;
                }
                set
                {
                    desktopsPreparing = value;
                }
            }

            public int DesktopsUnregistered
            {
                get
                {
                    return desktopsUnregistered;
                }
                set
                {
                    desktopsUnregistered = value;
                }
            }

            public int XDUserSessions
            {
                get
                {
                    return xdUserSessions;
                }
                set
                {
                    xdUserSessions = value;
                }
            }

            /// <summary>
            /// Filled from the XDFolderPublishedInstancesInUse counter by
            /// LoadFromXenDesktopContainer.
            /// </summary>
            public int PublishedApplicationInstance
            {
                get
                {
                    return publishedApplicationInstances;
                }
                set
                {
                    publishedApplicationInstances = value;
                }
            }

            public int PublishedDesktopInstances
            {
                get
                {
                    return publishedDesktopInstances;
                }
                set
                {
                    publishedDesktopInstances = value;
                }
            }

            public int PublishedApplicationInUse
            {
                get
                {
                    return publishedApplicationsInUse;
                }
                set
                {
                    publishedApplicationsInUse = value;
                }
            }

            public int PublishedApplications
            {
                get
                {
                    return publishedApplications;
                }
                set
                {
                    publishedApplications = value;
                }
            }

            public int InUsePublishedRatio
            {
                get
                {
                    return inUsePublishedRatio;
                }
                set
                {
                    inUsePublishedRatio = value;
                }
            }

            public int ConnectionFailures15Min
            {
                get
                {
                    return connectionFailures15Min;
                }
                set
                {
                    connectionFailures15Min = value;
                }
            }

            public int SuccessfulLaunchAttempts5Min
            {
                get
                {
                    return successfulLaunchAttempts5Min;
                }
                set
                {
                    successfulLaunchAttempts5Min = value;
                }
            }

            public int SuccessfulLaunchAttempts15Min
            {
                get
                {
                    return successfulLaunchAttempts15Min;
                }
                set
                {
                    successfulLaunchAttempts15Min = value;
                }
            }

            public int FailedLaunchAttempts5Min
            {
                get
                {
                    return failedLaunchAttempts5Min;
                }
                set
                {
                    failedLaunchAttempts5Min = value;
                }
            }

            public int FailedLaunchAttempts15Min
            {
                get
                {
                    return failedLaunchAttempts15Min;
                }
                set
                {
                    failedLaunchAttempts15Min = value;
                }
            }

            public int LaunchAttempts5Min
            {
                get
                {
                    return launchAttempts5Min;
                }
                set
                {
                    launchAttempts5Min = value;
                }
            }

            public int LaunchAttempts15Min
            {
                get
                {
                    return launchAttempts15Min;
                }
                set
                {
                    launchAttempts15Min = value;
                }
            }

            /// <summary>
            /// The container's failure rate is stored as an integer, so any fractional part is
            /// rounded away when loaded.
            /// </summary>
            public int LaunchAttemptsFailureRate5Min
            {
                get
                {
                    return launchAttemptsFailureRate5Min;
                }
                set
                {
                    launchAttemptsFailureRate5Min = value;
                }
            }

            public int LaunchAttemptsFailureRate15Min
            {
                get
                {
                    return launchAttemptsFailureRate15Min;
                }
                set
                {
                    launchAttemptsFailureRate15Min = value;
                }
            }


            /// <summary>
            /// Asks launchAttemptsAverageBuilder for its current update request and copies its
            /// Value and Tag into a new PerfData. The timestamp is DateTime.Now, in local time and
            /// taken at build time, not at sampling time. Each call builds a fresh object.
            /// </summary>
            public PerfData BuildLaunchAttemptsAveragePerfData()
            {
                PerfCounterUpdateRequest perfCounterUpdateRequest = launchAttemptsAverageBuilder.CreateUpdateRequest();
                return new PerfData
                {
                    LastValue = new HistoryValue
                    {
                        Value = perfCounterUpdateRequest.Value,
                        TimeStamp = DateTime.Now
                    },
                    Tag = perfCounterUpdateRequest.Tag
                };
            }

            /// <summary>
            /// Works the same way as BuildLaunchAttemptsAveragePerfData but for any percentage
            /// builder the caller passes. An NA or ERR request from the builder's calculation
            /// passes through as that request's Value and Tag.
            /// </summary>
            public PerfData BuildPercentagePerfData(CounterPercentageBuilder builder)
            {
                PerfCounterUpdateRequest perfCounterUpdateRequest = builder.CreateUpdateRequest();
                return new PerfData
                {
                    LastValue = new HistoryValue
                    {
                        Value = perfCounterUpdateRequest.Value,
                        TimeStamp = DateTime.Now
                    },
                    Tag = perfCounterUpdateRequest.Tag
                };
            }

            /// <summary>
            /// Extends the base count with both unmanaged counts: a base of 10 with 2 unmanaged and
            /// 1 association-unmanaged gives 13.
            /// </summary>
            public override int GetTotalComputes()
            {
                return base.GetTotalComputes() + UnmanagedComputers + AssociationUnmanagedComputers;
            }

            /// <summary>
            /// Returns the full total, so every counted computer, unmanaged ones included, is
            /// reported as online; the example above also gives 13 here.
            /// </summary>
            public override int GetOnlineComputers()
            {
                return GetTotalComputes();
            }

            /// <summary>
            /// Loads one delivery group's counters from the container. Each integer property is
            /// assigned, not added to, so a second call replaces the first call's values. The
            /// availability builder, by contrast, gains a new sample on every call. Convert.ToInt32
            /// turns a null counter value into 0 and rounds doubles to the nearest even integer on
            /// ties, so 12.5 becomes 12 and 13.5 becomes 14. A non-numeric string throws
            /// FormatException.
            /// </summary>
            internal void LoadFromXenDesktopContainer(paXDContainer container)
            {
                // Takes the value that c5636e53ff588da25c39508eab5fb77f9 returns for
                // xdDeliveryGroupAvailability and compares its string form with the enum name
                // XDV_MachineRegistered, ignoring case. A match appends 1 and anything else
                // appends 0, each with weight 1. For example, "xdv_machineregistered" counts as
                // registered.
                deliveryGroupAvailabilityBuilder.Append((float)((string.Compare(Convert.ToString(container.c5636e53ff588da25c39508eab5fb77f9("xdDeliveryGroupAvailability")), MachineAvailabiltyEnum.XDV_MachineRegistered.ToString(), ignoreCase: true) == 0) ? 1 : 0), 1f);
                // Always 1 after this call, however many times it runs, because the value is
                // assigned rather than incremented.
                DeliveryGroupCount = 1;
                TotalDesktops = Convert.ToInt32(container.GetCounterValue("xdTotalDesktops"));
                // The session count comes from the FolderxdUserSessions counter, not from an
                // xd-prefixed key like its neighbours.
                XDUserSessions = Convert.ToInt32(container.GetCounterValue("FolderxdUserSessions"));
                DesktopsInUse = Convert.ToInt32(container.GetCounterValue("xdDesktopsInUse"));
                DesktopsAvailable = Convert.ToInt32(container.GetCounterValue("xdDesktopsAvailable"));
                DesktopsDisconnected = Convert.ToInt32(container.GetCounterValue("xdDesktopsDisconnected"));
                DesktopsNeverRegistered = Convert.ToInt32(container.GetCounterValue("xdDesktopsNeverRegistered"));
                DesktopsPreparing = Convert.ToInt32(container.GetCounterValue("xdDesktopsPreparing"));
                DesktopsUnregistered = Convert.ToInt32(container.GetCounterValue("xdDesktopsUnregistered"));
                FailedMachines = Convert.ToInt32(container.GetCounterValue("xdFailedMachines"));
                UserConnectionFailuresPerHour = Convert.ToInt32(container.GetCounterValue("xdUserConnectionFailuresPerHour"));
                // The container's key names differ from the property names here, so these mappings
                // must be kept in step by hand when either side changes.
                PublishedApplicationInstance = Convert.ToInt32(container.GetCounterValue("XDFolderPublishedInstancesInUse"));
                PublishedDesktopInstances = Convert.ToInt32(container.GetCounterValue("XDFolderDesktopInstancesInUse"));
                PublishedApplicationInUse = Convert.ToInt32(container.GetCounterValue("XDFolderPublishedAppsInUse"));
                PublishedApplications = Convert.ToInt32(container.GetCounterValue("xdPublishedApplications"));
                InUsePublishedRatio = Convert.ToInt32(container.GetCounterValue("XDFolderInUsePublishedRatio"));
                // The CVAD counters from here down fill the connection and launch-attempt
                // properties: successes, failures, totals and failure rates, each for 5- and
                // 15-minute windows where present.
                ConnectionFailures15Min = Convert.ToInt32(container.GetCounterValue("CVADConnectionFailures15min"));
                SuccessfulLaunchAttempts5Min = Convert.ToInt32(container.GetCounterValue("CVADSuccessfulLaunchAttempts5min"));
                SuccessfulLaunchAttempts15Min = Convert.ToInt32(container.GetCounterValue("CVADSuccessfulLaunchAttempts15min"));
                FailedLaunchAttempts5Min = Convert.ToInt32(container.GetCounterValue("CVADFailedLaunchAttempts5min"));
                FailedLaunchAttempts15Min = Convert.ToInt32(container.GetCounterValue("CVADFailedLaunchAttempts15min"));
                LaunchAttempts5Min = Convert.ToInt32(container.GetCounterValue("CVADLaunchAttempts5min"));
                LaunchAttempts15Min = Convert.ToInt32(container.GetCounterValue("CVADLaunchAttempts15min"));
                // Failure rates become integers through Convert.ToInt32, so a reported 12.5
                // becomes 12 and 13.5 becomes 14.
                LaunchAttemptsFailureRate5Min = Convert.ToInt32(container.GetCounterValue("CVADLaunchAttemptsFailureRate5min"));
                LaunchAttemptsFailureRate15Min = Convert.ToInt32(container.GetCounterValue("CVADLaunchAttemptsFailureRate15min"));
            }
        }
    }
}
