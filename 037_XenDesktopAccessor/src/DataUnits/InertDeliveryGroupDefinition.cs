/*
 * Turns a DesktopGroupData record into a flat, settable snapshot of a delivery group's identity,
 * state flags and desktop counts, keyed by the group's UUID as a string. The nested builder copies
 * source values into private fields through chained private setters that only WithAll calls. Build
 * then copies those fields into a new definition and stamps Key from FetchKey. Both builder and
 * definition implement IKeyedDef, so a caller can obtain the key before or after building. The
 * required order is WithAll then Build; Build without WithAll yields default field values.
 */
using System;
using CommonLibrary;
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor.DataUnits
{
    /// <summary>
    /// Every property has a public setter, so code holding a built definition can still overwrite
    /// any value, Key included, and nothing here re-validates them.
    /// </summary>
    public class InertDeliveryGroupDefinition : IKeyedDef
    {
        /// <summary>
        /// Staged values live in fields between WithAll and Build, so one builder can be reused. A
        /// second WithAll overwrites all twenty fields, and each Build returns a separate instance,
        /// so earlier results keep their old values.
        /// </summary>
        public class InertDeliveryGroupBuilder : IInertObjectBuilder<InertDeliveryGroupBuilder, DesktopGroupData>, IKeyedDef
        {
            /// <summary>
            /// Staging fields filled by WithAll and read only by Build and FetchKey; the nullable
            /// bools keep an unknown state apart from false.
            /// </summary>
            private string         currDesktopGroupName;
            private string         currDesktopGroupFullname;
            private Guid             currDesktopGroupUUID;
            private DesktopKind      currDesktopKind;
            private DeliveryType     currDeliveryType;
            private bool?            currInmMode;
            private bool?            currEnabled;
            private int              currSessions;
            private int              currTotalApplications;
            private int              currTotalDesktops;
            private int              currDesktopsAvailable;
            private int              currDesktopsDisconnected;
            private int              currDesktopsInUse;
            private int              currDesktopsNeverRegistered;
            private int              currDesktopsPreparing;
            private int              currDesktopsUnregistered;
            private bool?            currIsRemotePC;
            private SessionSupport   currSessionSupport;
            private string           currMinfuncLevel;
            private int              currFailedSessionsPerHour;
            
            /// <summary>
            /// The setters are private, so outside code can fill the builder only as a whole
            /// through WithAll. Each returns this so WithAll can chain them into one expression.
            /// </summary>
            private InertDeliveryGroupBuilder WithCurrDelGroupName(string inName)
            {
                currDesktopGroupName = inName;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrDelGroupFullname(string inName)
            {
                currDesktopGroupFullname = inName;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrDelGroupUUID(Guid inUUID)
            {
                currDesktopGroupUUID = inUUID;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrDeskKind(DesktopKind inKind)
            {
                currDesktopKind = inKind;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrDelType(DeliveryType inType)
            {
                currDeliveryType = inType;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrInmMode(bool? inInmMode)
            {
                currInmMode = inInmMode;
                return this;
            }
            
            private InertDeliveryGroupBuilder WithCurrEnabled(bool? inEnabled)
            {
                currEnabled = inEnabled;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrSessions(int inSessions)
            {
                currSessions = inSessions;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrTotalApps(int inTotal)
            {
                currTotalApplications = inTotal;
                return this;
            }

            private InertDeliveryGroupBuilder WithCurrTotalDesktops(int inTotal)
            {
                currTotalDesktops = inTotal;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsAvailable(int inAvailable)
            {
                currDesktopsAvailable = inAvailable;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsDisconnected(int inDiscon)
            {
                currDesktopsDisconnected = inDiscon;
                return this;
            }


            private InertDeliveryGroupBuilder WithDesktopsInUse(int inUsed)
            {
                currDesktopsInUse = inUsed;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsNeverReg(int inReg)
            {
                currDesktopsNeverRegistered = inReg;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsPreparing(int inPrep)
            {
                currDesktopsPreparing = inPrep;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsUnregistered(int inUnreg)
            {
                currDesktopsUnregistered = inUnreg;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsIsRemote(bool? isRemote)
            {
                currIsRemotePC = isRemote;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsSessionSup(SessionSupport inSessionType)
            {
                currSessionSupport = inSessionType;
                return this;
            }

            private InertDeliveryGroupBuilder WithDesktopsMinfuncLevel(string inLevel)
            {
                currMinfuncLevel = inLevel;
                return this;
            }
            private InertDeliveryGroupBuilder WithDesktopsFailedSessPerHour(int inNumOfSess)
            {
                currFailedSessionsPerHour = inNumOfSess;
                return this;
            }
            
            /// <summary>
            /// Reads each value from the source record and passes it through the matching setter,
            /// returning this builder so Build can be called on the result. The "as bool?"
            /// conversions yield the value when it is a bool and null when it is not, which is
            /// where the nullable flags get their null. currDesktopGroup must not be null, since
            /// its members are read directly.
            /// </summary>
            public InertDeliveryGroupBuilder WithAll(DesktopGroupData currDesktopGroup) 
            {
                return this.WithCurrDelGroupName(currDesktopGroup.Name)
                           .WithCurrDelGroupFullname(currDesktopGroup.Name)
                           .WithCurrDelGroupUUID(currDesktopGroup.UUID)
                           .WithCurrDeskKind(currDesktopGroup.DesktopKind)
                           .WithCurrDelType(currDesktopGroup.DeliveryType)
                           .WithCurrInmMode(currDesktopGroup.InMaintenanceMode as bool?)
                           .WithCurrEnabled(currDesktopGroup.Enabled as bool?)
                           .WithCurrSessions(currDesktopGroup.Sessions)
                           .WithCurrTotalApps(currDesktopGroup.TotalApplications)
                           .WithCurrTotalDesktops(currDesktopGroup.TotalDesktops)
                           .WithDesktopsAvailable(currDesktopGroup.DesktopsAvailable)
                           .WithDesktopsDisconnected(currDesktopGroup.DesktopsDisconnected)
                           .WithDesktopsDisconnected(currDesktopGroup.DesktopsDisconnected)
                           .WithDesktopsInUse(currDesktopGroup.DesktopsInUse)
                           .WithDesktopsNeverReg(currDesktopGroup.DesktopsNeverRegistered)
                           .WithDesktopsPreparing(currDesktopGroup.DesktopsPreparing)
                           .WithDesktopsUnregistered(currDesktopGroup.DesktopsUnregistered)
                           .WithDesktopsIsRemote(currDesktopGroup.IsRemotePC as bool?)
                           .WithDesktopsSessionSup(currDesktopGroup.SessionSupport)
                           .WithDesktopsFailedSessPerHour(currDesktopGroup.FailedSessionsCountPerHour)
                           .WithDesktopsMinfuncLevel(currDesktopGroup.MinimumFunctionalLevel);
            }

            /// <summary>
            /// Derives Key from the staged UUID first, then copies each staged field one-to-one
            /// into the matching property. The published-instance counters, AvailableMachines,
            /// InUsePublishedRatio, IsVersionMismatch and ConnectionStatistics are not assigned, so
            /// they come out at their declared initial values.
            /// </summary>
            public InertDeliveryGroupDefinition Build()
            {
                string delKey = FetchKey();
                return new InertDeliveryGroupDefinition 
                       {
                           Key                           = delKey,
                           Name                          = currDesktopGroupName,
                           FullName                      = currDesktopGroupFullname,
                           Uuid                          = currDesktopGroupUUID,
                           DesktopKind                   = currDesktopKind,
                           DeliveryType                  = currDeliveryType,
                           InMaintenanceMode             = currInmMode,
                           Enabled                       = currEnabled,
                           Sessions                      = currSessions,
                           TotalApplications             = currTotalApplications,
                           MinimumFunctionalLevel        = currMinfuncLevel,
                           TotalDesktops                 = currTotalDesktops,
                           DesktopsAvailable             = currDesktopsAvailable,
                           DesktopsDisconnected          = currDesktopsDisconnected,
                           DesktopsInUse                 = currDesktopsInUse,
                           DesktopsNeverRegistered       = currDesktopsNeverRegistered,
                           DesktopsPreparing             = currDesktopsPreparing,
                           DesktopsUnregistered          = currDesktopsUnregistered,
                           IsRemotePC                    = currIsRemotePC,
                           SessionSupport                = currSessionSupport,
                           FailedSessionsPerHour         = currFailedSessionsPerHour
                       };
            }

            /// <summary>
            /// Guid.ToString() with no format gives 32 hex digits in 8-4-4-4-12 groups joined by
            /// hyphens, 36 characters in all. This is the same string Build stores in Key, so a
            /// caller can index by the builder's key before building and find the built definition
            /// under it.
            /// </summary>
            public string FetchKey()
            {
                return currDesktopGroupUUID.ToString();
            }
        }

        /// <summary>
        /// Assigned by Build from the builder's UUID. FetchKey returns this stored string rather
        /// than re-deriving it, so changing Uuid later leaves the key unchanged.
        /// </summary>
        public string           Key                           { get; set; }
        public string            Name                          { get; set; }
        /// <summary>
        /// Filled by WithAll from the same source member as Name.
        /// </summary>
        public string            FullName                      { get; set; }
        public Guid               Uuid                          { get; set; }
        public DesktopKind       DesktopKind                   { get; set; }
        public DeliveryType      DeliveryType                  { get; set; }
        /// <summary>
        /// Null when the source value for this flag was not a bool; Enabled and IsRemotePC follow
        /// the same rule.
        /// </summary>
        public bool?            InMaintenanceMode             { get; set; }
        public bool?            Enabled                       { get; set; }
        public int              Sessions                      { get; set; }
        public int              TotalApplications             { get; set; }
        public int              TotalDesktops                 { get; set; }
        public int              DesktopsAvailable             { get; set; }
        /// <summary>
        /// Receives the source DesktopsDisconnected count through WithAll.
        /// </summary>
        public int              DesktopsDisconnected          { get; set; }
        public int              DesktopsInUse                 { get; set; }
        public int              DesktopsNeverRegistered       { get; set; }
        public int              DesktopsPreparing             { get; set; }
        public int              DesktopsUnregistered          { get; set; }
        public bool?            IsRemotePC                    { get; set; }
        public SessionSupport   SessionSupport                { get; set; }
        /// <summary>
        /// Copied as the raw string from the source, with no parsing or comparison done here.
        /// </summary>
        public string           MinimumFunctionalLevel        { get; set; }
        public int              FailedSessionsPerHour         { get; set; }        
        /// <summary>
        /// This and the following five counters are never set by the builder, so each starts at 0
        /// and holds a meaningful value only once other code assigns it.
        /// </summary>
        public int              PublishedApplicationInstanceInUse { get; set; }
        public int              PublishedDesktopInstancesInUse    { get; set; }
        public int              AvailableMachines                 { get; set; }
        public int              PublishedApplicationsInUse        { get; set; }
        public int              PublishedApplicationCount         { get; set; }
        public int              InUsePublishedRatio               { get; set; }
        /// <summary>
        /// Also outside the builder's reach, so every built definition starts with false until a
        /// caller sets it.
        /// </summary>
        public bool             IsVersionMismatch                 { get; set; } = false;

        /// <summary>
        /// Starts at ConnectionStatistics.Zero rather than null, so a freshly built definition
        /// holds a value here until a caller assigns another.
        /// </summary>
        public ConnectionStatistics  ConnectionStatistics      { get; set; } = ConnectionStatistics.Zero;


        /// <summary>
        /// Satisfies IKeyedDef by returning the stored Key, which matches the builder's FetchKey
        /// for the same UUID as long as Key has not been reassigned.
        /// </summary>
        public string FetchKey()
        {
            return Key;
        }
    }
}
