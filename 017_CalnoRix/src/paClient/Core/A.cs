/*
 * Builds audit configurations for branch-mapping and uploader-settings models, choosing which
 * properties are recorded and under which labels. It also defines a small immutable value holding
 * a table, counter and filter name. Each GetConfig call chains a new AuditDetailsBuilderConfig.
 * The branch-mapping config adds a custom appender that compares branch lists regardless of their
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.Core.Auditing;

namespace paClient.Core
{
    /// <summary>
    /// The three names are set once in the constructor and exposed only through getters; a default
    /// instance has all three null.
    /// </summary>
    internal struct CounterFilterInfo
    {
        private readonly string tableName;

        private readonly string counterName;

        private readonly string filterName;

        internal CounterFilterInfo(string tableName, string counterName, string filterName)
        {
            this.tableName = tableName;
            this.counterName = counterName;
            this.filterName = filterName;
        }

        public string TableName
        {
            get
            {
                return tableName;
            }
        }

        public string CounterName
        {
            get
            {
                return counterName;
            }
        }

        public string FilterName
        {
            get
            {
                return filterName;
            }
        }
    }

    internal class BranchMappingAuditConfig
    {
        public AuditDetailsBuilderConfig<BranchMappingModel> GetConfig()
        {
            // Besides DefaultValue, branch data reaches the audit only through
            // AppendBranchDetails, passed in as a custom appender delegate.
            return new AuditDetailsBuilderConfig<BranchMappingModel>().ClearDefaultAuditProperties().WithEntityName("Branch Mapping").WithUpdateActivityPrefix("Edit").WithExplicitObjectGuid("b5e44a11-05ed-4d7f-8365-320b5b0a17fd").WithCustomAuditProperty((BranchMappingModel x) => x.DefaultValue, "Default Value")
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<BranchMappingModel>(AppendBranchDetails));
        }

        /// <summary>
        /// Fills a single "Branch Name" entry, and sets hasChanged from the LQP.J call that
        /// receives the item selector, the dictionary converter and the order-insensitive comparer
        /// below.
        /// </summary>
        private IDictionary<string, object> AppendBranchDetails(BranchMappingModel previous, BranchMappingModel current, out bool hasChanged)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The converter maps branch name to IP addresses; branch names must be unique, since
            // ToDictionary rejects duplicate keys, and a null collection yields null.
            object value = LQP.J<BranchMappingModel, IReadOnlyCollection<BranchMappingItemModel>>(previous, current, (BranchMappingModel x) => x.BranchNameItems, (IReadOnlyCollection<BranchMappingItemModel> x, object y) => x?.ToDictionary((BranchMappingItemModel z) => z.BranchName, (BranchMappingItemModel z) => z.IpAddresses), out hasChanged, delegate(object x, object y)
            {
                // A null or non-matching value counts as an empty list, so a missing list equals
                // an empty one.
                IReadOnlyCollection<BranchMappingItemModel> first = x as IReadOnlyCollection<BranchMappingItemModel> ?? new List<BranchMappingItemModel>();
                IReadOnlyCollection<BranchMappingItemModel> second = y as IReadOnlyCollection<BranchMappingItemModel> ?? new List<BranchMappingItemModel>();
                // Sorting both sides by BranchName makes order irrelevant: items ordered B then A
                // compare equal to A then B.
                return first.OrderBy((BranchMappingItemModel z) => z.BranchName).SequenceEqual(second.OrderBy((BranchMappingItemModel z) => z.BranchName));
            });
            if (hasChanged)
            {
                dictionary.Add("Branch Name", value);
            }
            else
            {
                // With no change, the current items are recorded in the same name-to-addresses
                // form; a null current gives a null entry.
                dictionary.Add("Branch Name", current?.BranchNameItems.ToDictionary((BranchMappingItemModel x) => x.BranchName, (BranchMappingItemModel x) => x.IpAddresses));
            }

            return dictionary;
        }
    }

    internal class UploaderSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<UploaderSettingsModel> GetConfig()
        {
            // The bandwidth and schedule values sit in nested settings objects, so they are
            // registered with isNullable: true.
            return new AuditDetailsBuilderConfig<UploaderSettingsModel>().ClearDefaultAuditProperties().WithEntityName("Uploader Settings").WithUpdateActivityPrefix("Edit").WithCustomAuditProperty((UploaderSettingsModel x) => x.Enable, "Upload data for historical VDI & DaaS reports (old pipe)")
                .WithCustomAuditProperty((UploaderSettingsModel x) => x.StreamingEnable, "Enable data upload for Streaming reports")
                .WithCustomAuditProperty((UploaderSettingsModel x) => x.BandwidthSettings.Limit, "Upload Bandwidth Limit", isNullable: true)
                .WithCustomAuditProperty((UploaderSettingsModel x) => x.BandwidthSettings.IsLimited, "Is Upload Bandwidth Limited", isNullable: true)
                .WithCustomAuditProperty<IScheduleTranslator, string>((UploaderSettingsModel x) => x.ScheduleSettings.ScheduleId, "Upload Schedule", isNullable: true);
        }
    }
}
