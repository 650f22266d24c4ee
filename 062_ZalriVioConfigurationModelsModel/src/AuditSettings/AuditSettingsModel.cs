using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common.Enums;
using Newtonsoft.Json;
using System;
namespace ZalriVio.ConfigurationModels.Models.AuditSettings
{
    /// <summary>
    /// Audit configuration
    /// </summary>
    public class AuditSettingsModel : ICoreKeyedModel, IEquatable<AuditSettingsModel>
    {
        /// <summary>
        /// Values are stored as given, with no range check on the port or the queue limit and no
        /// null check on the host.
        /// </summary>
        public AuditSettingsModel(bool grayLogIsAuditEnabled, bool grayLogIsEnforcedMode, bool sysLogIsAuditEnabled, string sysLogHost, int sysLogPort, AuditSysLogProtocols sysLogProtocol, int maxAsyncCollectionSize)
        {
            GrayLogIsAuditEnabled = grayLogIsAuditEnabled;
            GrayLogIsEnforcedMode = grayLogIsEnforcedMode;
            SysLogIsAuditEnabled = sysLogIsAuditEnabled;
            SysLogHost = sysLogHost;
            SysLogPort = sysLogPort;
            SysLogProtocol = sysLogProtocol;
            MaxAsyncCollectionSize = maxAsyncCollectionSize;

        }

        #region static model members

        /// <summary>
        /// This is static, so it is not part of Equals and is the same for every instance.
        /// </summary>
        public static int ConfigurationVersion => 9;

        #endregion
        #region model properties

        /// <summary>
        /// Gets a value indicating whether should audit to GrayLog server.
        /// </summary>
        public bool GrayLogIsAuditEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether should audit to GrayLog server in blocking mode (All functionality blocked will it will be successfully logged).
        /// </summary>

        public bool GrayLogIsEnforcedMode { get; }

        /// <summary>
        /// Gets a value indicating whether should audit to syslog-ng server.
        /// </summary>
        public bool SysLogIsAuditEnabled { get; }

        /// <summary>
        /// Gets the sys logs host.
        /// </summary>
        public string SysLogHost { get; }

        /// <summary>
        /// Gets the sys log port.
        /// </summary>
        public int SysLogPort { get; }

        /// <summary>
        /// Gets the protocol used to connect to sys log service.
        /// </summary>

        public AuditSysLogProtocols SysLogProtocol { get; }

        /// <summary>
        /// Gets or sets the maximum size of the asynchronous collection, after which messages are no longer collected
        /// </summary>

        public int MaxAsyncCollectionSize { get; private set; }
        #endregion
        #region optional properties
        #endregion
        #region methods override
        
        /// <summary>
        /// The `as` cast makes any other type or null return false. Subclass instances still reach
        /// the typed comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as AuditSettingsModel;
            if (other == null) { return false; }
            return Equals(other);
        }

        /// <summary>
        /// Two instances are equal only when all seven settings match. The host uses string ==, so
        /// the match is ordinal and two null hosts are equal.
        /// </summary>
        public bool Equals(AuditSettingsModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return
                GrayLogIsAuditEnabled == other.GrayLogIsAuditEnabled &&
                GrayLogIsEnforcedMode == other.GrayLogIsEnforcedMode &&
                SysLogIsAuditEnabled == other.SysLogIsAuditEnabled &&
                SysLogHost == other.SysLogHost &&
                SysLogPort == other.SysLogPort &&
                SysLogProtocol == other.SysLogProtocol &&
                MaxAsyncCollectionSize == other.MaxAsyncCollectionSize;
        }

        #endregion

        #region operations
        /// <summary>
        /// This returns a new instance and leaves this one unchanged. Any integer is accepted,
        /// including zero and negative values.
        /// </summary>
        public AuditSettingsModel WithMaxAsyncCollectionSize(int maxAsyncCollectionSize)
        {
            return With(x =>
            {
                x.MaxAsyncCollectionSize = maxAsyncCollectionSize;
            });
        }

        #endregion

        #region private methods
        /// <summary>
        /// Creates a new instance of the model's object graph with requested mutations applied.
        /// </summary>
        private AuditSettingsModel With(Action<AuditSettingsModel> mutations)
        {
            // The copy goes through the constructor, so a property added later must also be passed
            // here. Otherwise the copy would silently reset it to its default.
            var mutated = new AuditSettingsModel(GrayLogIsAuditEnabled, GrayLogIsEnforcedMode, SysLogIsAuditEnabled, SysLogHost, SysLogPort, SysLogProtocol, MaxAsyncCollectionSize);
            // Mutations run only on the fresh copy. This is why MaxAsyncCollectionSize has a
            // private setter rather than being get-only.
            mutations(mutated);
            return mutated;
        }

        #endregion

        /// <summary>
        /// Every instance returns the same key, so the key never tells two audit settings apart.
        /// </summary>
        public string GetKey() => string.Empty;
    }
}
