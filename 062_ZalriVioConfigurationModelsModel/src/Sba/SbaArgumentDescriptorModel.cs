/*
 * Holds the fixed description of one script argument: its id, type, two name fields, default
 * value, position number, empty-value behavior, validation text and error, masking flag, entity
 * type and shared-credentials id. The constructor copies each parameter into a readonly field and
 * each property only returns that field. An instance therefore never changes after construction,
 * and nothing here checks, trims or defaults any value, so nulls and empty strings are kept as
 * given.
 */
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.Sba
{
    public class SbaArgumentDescriptorModel
    {
        private readonly string _argumentId;
        private readonly ScriptArgumentType _argumentType;
        private readonly string _name;
        private readonly string _defaultValue;
        private readonly int _argumentNumber;
        private readonly string _argumentName;
        private readonly EmptyBehavior _emptyBehavior;
        private readonly string _validationString;
        private readonly string _validationError;
        private readonly bool _maskTypedCharacters;
        private readonly long _entityType;
        private readonly string _sharedCredentialsId;

        /// <summary>
        /// The parameters are positional and six of them are strings, so swapping two such as name
        /// and argumentName still compiles; named arguments at call sites help keep them in place.
        /// </summary>
        public SbaArgumentDescriptorModel(string argumentId, ScriptArgumentType argumentType, string name,
            string defaultValue, int argumentNumber, string argumentName, EmptyBehavior emptyBehavior,
            string validationString, string validationError, bool maskTypedCharacters, long entityType, string sharedCredentialsId)
        {
            _argumentId = argumentId;
            _argumentType = argumentType;
            _name = name;
            _defaultValue = defaultValue;
            // ArgumentNumber is stored as given; nothing here checks its range or that it is
            // unique among the arguments of one script.
            _argumentNumber = argumentNumber;
            _argumentName = argumentName;
            _emptyBehavior = emptyBehavior;
            _validationString = validationString;
            _validationError = validationError;
            _maskTypedCharacters = maskTypedCharacters;
            _entityType = entityType;
            _sharedCredentialsId = sharedCredentialsId;
        }

        public string ArgumentId => _argumentId;

        public ScriptArgumentType ArgumentType => _argumentType;

        public string Name => _name;

        public string DefaultValue => _defaultValue;

        public int ArgumentNumber => _argumentNumber;

        public string ArgumentName => _argumentName;

        public EmptyBehavior EmptyBehavior => _emptyBehavior;

        public string ValidationString => _validationString;

        public string ValidationError => _validationError;

        public bool MaskTypedCharacters => _maskTypedCharacters;

        public long EntityType => _entityType;

        public string SharedCredentialsId => _sharedCredentialsId;
    }
}
