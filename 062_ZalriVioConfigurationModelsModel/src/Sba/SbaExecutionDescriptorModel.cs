/*
 * Carries how an Sba runs: which entities it may target, the script text and its compression flag,
 * the credentials mode, timeout, script type, timeout and concurrency policies, execution context,
 * argument descriptors, and default credentials and computer. Like the other models in this
 * namespace it is immutable: the constructor copies each parameter into a readonly field and the
 * properties hand them back unchanged. It has to exist before SbaDescriptorModel is built, since
 * that class receives it through its constructor, and its own SbaArgumentDescriptorModel
 * collection and SbaDefaultComputerParametersModel must be ready beforehand.
 */
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.Sba
{
    public class SbaExecutionDescriptorModel
    {
        /// <summary>
        /// Entity targeting is stored twice, as a long and as a collection of entity types; the
        /// constructor takes both separately and does not derive one from the other, so nothing
        /// here keeps them consistent.
        /// </summary>
        private readonly long _allowedEntities;
        private readonly IReadOnlyCollection<CalnoRix.ZalriVio.eEntityType> _allowedEntityTypes;

        private readonly long _atomicEntity;

        private readonly string _scriptData;
        private readonly bool _isCompressed;
        private readonly bool _interactive;
        private readonly AlternativeCredentialsType _alternativeCredentialsType;

        private readonly int _timeout;
        private readonly ScriptType _scriptType;
        private readonly ScriptTimeoutPolicy _timeoutPolicy;
        private readonly ScriptConcurrencyMode _concurrencyMode;
        private readonly SBAExecutionContext _executionContext;
        /// <summary>
        /// Keeps the caller's collection instance as given rather than a copy; a null or empty
        /// collection is accepted.
        /// </summary>
        private readonly IReadOnlyCollection<SbaArgumentDescriptorModel> _arguments;
        private readonly string _instructionsExecutionOnComputer;
        private readonly bool _suppressOutputDialog;
        private readonly bool _useSdk;
        private readonly string _defaultSharedCredentialsGuid;
        private readonly SbaDefaultComputerParametersModel _defaultComputerParameters;

        public SbaExecutionDescriptorModel( long allowedEntities, IReadOnlyCollection<CalnoRix.ZalriVio.eEntityType> allowedEntityTypes, long atomicEntity, string scriptData, bool isCompressed, 
            bool interactive, AlternativeCredentialsType alternativeCredentialsType, int timeout, ScriptType scriptType, 
            ScriptTimeoutPolicy timeoutPolicy, ScriptConcurrencyMode concurrencyMode, SBAExecutionContext executionContext,
            IReadOnlyCollection<SbaArgumentDescriptorModel> arguments, string instructionsExecutionOnComputer, 
            bool suppressOutputDialog, bool useSdk, string defaultSharedCredentialsGuid, SbaDefaultComputerParametersModel defaultComputerParameters)
        {
            _allowedEntities = allowedEntities;
            _allowedEntityTypes = allowedEntityTypes;
            
            _atomicEntity = atomicEntity;
            
            // ScriptData is kept exactly as passed; this class never compresses or decompresses
            // it, and IsCompressed is stored beside it only as a separate flag.
            _scriptData = scriptData;
            _isCompressed = isCompressed;
            _interactive = interactive;
            _alternativeCredentialsType = alternativeCredentialsType;
            // Timeout is taken without range checks, so zero or negative values pass through
            // unchanged.
            _timeout = timeout;
            _scriptType = scriptType;
            _timeoutPolicy = timeoutPolicy;
            _concurrencyMode = concurrencyMode;
            _executionContext = executionContext;
            _arguments = arguments;
            _instructionsExecutionOnComputer = instructionsExecutionOnComputer;
            _suppressOutputDialog = suppressOutputDialog;
            _useSdk = useSdk;
            _defaultSharedCredentialsGuid = defaultSharedCredentialsGuid;
            _defaultComputerParameters = defaultComputerParameters;
        }

        /// <summary>
        /// Marking the long form Obsolete makes the compiler warn at each use and points callers to
        /// AllowedEntityTypes; the value is still stored and returned.
        /// </summary>
        [Obsolete("Use Property AllowedEntityTypes instead")]
        public long AllowedEntities => _allowedEntities;

        public IReadOnlyCollection<CalnoRix.ZalriVio.eEntityType> AllowedEntityTypes => _allowedEntityTypes;

        public long AtomicEntity => _atomicEntity;

        public string ScriptData => _scriptData;

        public bool IsCompressed => _isCompressed;

        public bool Interactive => _interactive;

        public AlternativeCredentialsType AlternativeCredentialsType => _alternativeCredentialsType;

        public int Timeout => _timeout;

        public ScriptType ScriptType => _scriptType;

        public ScriptTimeoutPolicy TimeoutPolicy => _timeoutPolicy;

        public ScriptConcurrencyMode ConcurrencyMode => _concurrencyMode;

        public SBAExecutionContext ExecutionContext => _executionContext;

        public IReadOnlyCollection<SbaArgumentDescriptorModel> Arguments => _arguments;

        public string InstructionsExecutionOnComputer => _instructionsExecutionOnComputer;

        public bool SuppressOutputDialog => _suppressOutputDialog;

        public bool UseSdk => _useSdk;

        public string DefaultSharedCredentialsGuid => _defaultSharedCredentialsGuid;

        public SbaDefaultComputerParametersModel DefaultComputerParameters => _defaultComputerParameters;
    }
}
