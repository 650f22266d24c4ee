/*
 * Carries an Sba's sharing metadata: author, tags, credits, contact email, notes and download
 * count. Of these, only the email-exposure flag is marked required.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace ZalriVio.SBA.Common.Contracts
{
    [DataContract]
    public class SbaSharingDescriptorDataContract
    {
        [DataMember(Order = 1)]
        public string Author { get; set; }

        [DataMember(Order = 2)]
        public string Tags { get; set; }

        [DataMember(Order = 3)]
        public string Credits { get; set; }

        /// <summary>
        /// Nullable so that Required validation fails when the flag is omitted, rather than quietly
        /// reading false.
        /// </summary>
        [Required]
        [DataMember(Order = 4)]
        public bool? AllowExposeEmail { get; set; }

        [DataMember(Order = 5)]
        public string ContactEmail { get; set; }

        [DataMember(Order = 6)]
        public string Notes { get; set; }

        /// <summary>
        /// Not nullable, so an absent value reads as 0.
        /// </summary>
        [DataMember(Order = 7)]
        public int DownloadCount { get; set; }
    }
}
