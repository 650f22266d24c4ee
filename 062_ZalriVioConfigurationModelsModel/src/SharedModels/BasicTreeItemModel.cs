/*
 * Immutable base for configuration items arranged in a tree, each identified by ObjectGuid and
 * pointing to its parent by guid. The constructor runs CheckParentGuid before storing anything, so
 * a non-root item without a parent can never be built. The root, whose ObjectGuid equals
 * Guid.Empty's string form, gets EmptyGuid stored as its parent. JSON serialization writes that
 * stored value through the private RawParentGuid, while code reading ParentGuid sees an empty
 * string for the root.
 */
using ZalriVio.ConfigurationModels.Abstractions;

using Newtonsoft.Json;

using System;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public abstract class BasicTreeItemModel : ICoreKeyedModel
    {
        /// <summary>
        /// Newtonsoft serializes this private getter because of the attribute, so the JSON
        /// "ParentGuid" field holds the stored value even for the root.
        /// </summary>
        [JsonProperty("ParentGuid")]
        private string RawParentGuid => _rawParentGuid;

        public const string EmptyGuid = "00000000-0000-0000-0000-000000000000";

        [JsonIgnore]
        public string ParentGuid
        {
            get
            {
                // For the root this returns an empty string whatever was stored, including a
                // non-empty parent passed to the constructor.
                return ObjectGuid == EmptyGuid
                    ? string.Empty
                    : RawParentGuid;
            }
        }

        public string Name => _name;

        public string Description => _description;

        public string ObjectGuid => _objectGuid;

        public int ExcludeFromMonitor => _excludeFromMonitor;

        public string SiteId => _siteId;

        public int Weight => _weight;

        public double PreferredWeight => _preferredWeight;

        protected BasicTreeItemModel(
            string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight)
        {
            _rawParentGuid = CheckParentGuid(parentGuid, objectGuid);
            _name = name;
            _description = description;
            _objectGuid = objectGuid;
            _excludeFromMonitor = excludeFromMonitor;
            _siteId = siteId;
            _weight = weight;
            _preferredWeight = preferredWeight;
        }

        private static string CheckParentGuid(string parentGuid, string objectGuid)
        {
            if (!string.IsNullOrEmpty(parentGuid))
            {
                return parentGuid;
            }

            if (objectGuid == Guid.Empty.ToString())
            {
                return EmptyGuid;
            }

            // A non-root item with a null or empty parent fails construction here, before any
            // field is assigned.
            throw new InvalidOperationException($"Non-root item ({objectGuid}) has empty parent parent guid");
        }

        private readonly string _rawParentGuid;
        private readonly string _name;
        private readonly string _description;
        private readonly string _objectGuid;
        private readonly int _excludeFromMonitor;
        private readonly string _siteId;
        private readonly int _weight;
        private readonly double _preferredWeight;

        /// <summary>
        /// The ICoreKeyedModel key is the object guid; subclasses may override it.
        /// </summary>
        public virtual string GetKey() => ObjectGuid;
    }
}
