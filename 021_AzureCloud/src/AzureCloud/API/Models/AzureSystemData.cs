/*
 * Holds who created and last changed an item, when, and which kind of identity did each.
 */
using Newtonsoft.Json;
using System;

namespace AzureCloud.API.Models
{
    public class AzureSystemData
    {
        public AzureSystemData() { }
        /// <summary>
        /// Nullable, so a timestamp left unset stays null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? createdAt { get; set; }
        public string createdBy { get; set; }
        public CreatedByType? createdByType { get; set; }
        public DateTime? lastModifiedAt { get; set; }
        public string lastModifiedBy { get; set; }
        public CreatedByType? lastModifiedByType { get; set; }
    }
}
