/*
 * Stress configuration for one parent: table descriptors, each holding per-counter descriptors,
 * plus folder alert settings. Every value is fixed at construction, and the parent id also serves
 * as the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class StressModel : ICoreKeyedModel
    {
        public static int ConfigurationVersion => 9;

        private readonly Guid _parentId;
        private readonly IReadOnlyCollection<TableStressDescriptorModel> _tableDescriptors;
        private readonly FolderAlertSettingsModel _alertSettings;

        public Guid ParentId => _parentId;
        public IReadOnlyCollection<TableStressDescriptorModel> TableDescriptors => _tableDescriptors;

        public FolderAlertSettingsModel AlertSettings => _alertSettings;

        public StressModel(
            Guid parentId,
            IEnumerable<TableStressDescriptorModel> tableDescriptors,
            FolderAlertSettingsModel alertSettings)
        {
            _parentId = parentId;
            // A null sequence leaves TableDescriptors null; otherwise the list is a copy taken
            // here.
            _tableDescriptors = tableDescriptors?.ToList();
            _alertSettings = alertSettings;
        }

        /// <summary>
        /// Guid.ToString() without a format gives the hyphenated 32-digit form.
        /// </summary>
        public string GetKey() => this.ParentId.ToString();
    }
}
