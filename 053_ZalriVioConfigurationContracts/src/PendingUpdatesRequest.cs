/*
 * Data contract for asking which updates are pending: the client's module versions, its own
 * version and a required request mode, checked by validation attributes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// Request to get pending updates based on module versions.
    /// </summary>
    [DataContract]
    public record PendingUpdatesRequest
    {
        [DataMember(Order = 1)]
        public ICollection<ModuleVersion> Modules { get; set; }

        /// <summary>
        /// Negative versions fail validation; zero is allowed.
        /// </summary>
        [DataMember(Order = 2)]
        [Range(0, long.MaxValue)]
        public long ClientVersion { get; set; }

        /// <summary>
        /// Nullable so that Required can reject a missing mode; EnumDataType rejects values not
        /// defined in RequestMode.
        /// </summary>
        [Required]
        [DataMember(Order = 3)]
        [EnumDataType(typeof(RequestMode))]
        public RequestMode? RequestMode { get; set; }
    }
}
