/*
 * Models one metric as a tree of plain data holders. The metric carries an id, a type, a
 * LocalizableString name, a unit and a description, plus a list of TimeSeriesElement entries. Each
 * entry holds metadata name/value pairs and a list of MetricValue data points. None of the classes
 * compute anything: every property stores and returns its field unchanged, including Id and Type.
 * Lists and nested objects start as null, so code walking from a Metric down to its data points
 * must check each level.
 */
using AzureCloud.API.Enums;
using System;
using System.Collections.Generic;
using AzureCloud.API;
using AzureCloud.API.Models.Tenants;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.AppServicePlans;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.StorageAccounts;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.SqlServerDBReplicationLinks;
using AzureCloud.API.Models.SqlServers;
using AzureCloud.API.Models.KeyVaults;
using AzureCloud.API.Models.VirtualNetworks;

namespace AzureCloud.API.Models.Metrics
{
    public class Metric : AzureBaseDataItem, IIdentifiable
    {
        /// <summary>
        /// A name in two forms, a raw value and a localized display value. It is reused for the
        /// metric name and for each metadata entry's name.
        /// </summary>
        public class LocalizableString
        {
            string _localizedValue;
            string _value;
            public LocalizableString() { }
            public string localizedValue
            {
                get { return _localizedValue; }
                set { _localizedValue = value; }
            }
            public string value
            {
                get { return _value; }
                set { _value = value; }
            }


        }
        public class TimeSeriesElement
        {
            public class MetricValue
            {
                /// <summary>
                /// Each aggregate defaults to 0 when not set, which reads the same as a measured
                /// zero.
                /// </summary>
                double _average;
                int _count;
                double _maximum;
                double _minimum;
                /// <summary>
                /// Kept as text and never parsed here, so sorting or comparing by time needs a
                /// conversion by the caller. String order matches time order only if every value
                /// shares one fixed format.
                /// </summary>
                string _timeStamp;
                double _total;

                public MetricValue() { }
                public double average
                {
                    get { return _average; }
                    set { _average = value; }
                }
                public int count
                {
                    get { return _count; }
                    set { _count = value; }
                }
                public double maximum
                {
                    get { return _maximum; }
                    set { _maximum = value; }
                }
                public double minimum
                {
                    get { return _minimum; }
                    set { _minimum = value; }
                }
                public string timeStamp
                {
                    get { return _timeStamp; }
                    set { _timeStamp = value; }
                }
                public double total
                {
                    get { return _total; }
                    set { _total = value; }
                }
            }
            /// <summary>
            /// One name/value pair that labels a series: the value is a plain string and the name
            /// is a LocalizableString.
            /// </summary>
            public class MetadataValue
            {
                LocalizableString _name;
                string _value;
                public MetadataValue() { }
                public LocalizableString name
                {
                    get { return _name; }
                    set { _name = value; }
                }
                public string value
                {
                    get { return _value; }
                    set { _value = value; }
                }
            }

            /// <summary>
            /// Both lists are explicitly null, not empty, until assigned, so an element with no
            /// metadata looks the same as one never filled.
            /// </summary>
            List<MetadataValue> _metadatavalues = null;
            List<MetricValue> _data = null;


            public TimeSeriesElement()
            {

            }
            public List<MetadataValue> metadatavalues
            {
                get { return _metadatavalues; }
                set { _metadatavalues = value; }
            }
            public List<MetricValue> data
            {
                get { return _data; }
                set { _data = value; }
            }


        }
        Guid _dataCollectorGeneratedGUID;
        string _id;
        string _type;
        LocalizableString _name;

        string _machineName;
        string _displayDescription;
        string _unit;
        /// <summary>
        /// Null until set. Each element is an independent series with its own metadata and data
        /// points, kept in whatever order the caller assigned.
        /// </summary>
        List<TimeSeriesElement> _timeseries;
        
        public Metric() { }

        public Guid DataCollectorGeneratedGUID
        {
            get { return _dataCollectorGeneratedGUID; }
            set { _dataCollectorGeneratedGUID = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public LocalizableString name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string machineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }
        public string displayDescription
        {
            get { return _displayDescription; }
            set { _displayDescription = value; }
        }
        public string unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        public List<TimeSeriesElement> timeseries
        {
            get { return _timeseries; }
            set { _timeseries = value; }
        }
    }
}
