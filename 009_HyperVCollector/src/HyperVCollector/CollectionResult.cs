/*
 * Holds collected results as loosely typed dictionaries: host values keyed by string, and, for
 * VMs, datastores and virtual disks, a string-to-string map of the items plus a value map keyed by
 * a struct that pairs an item name with a metric name. Each key struct compares both strings with
 * == and combines their hash codes with XOR, so it can serve as a dictionary key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace HyperVCollector
{
    public struct VMMetric : IEquatable<VMMetric>
    {
        public string VM;
        public string Metric;

        public VMMetric(string vm, string metric)
        {
            VM = vm;
            Metric = metric;
        }

        public bool Equals(VMMetric other)
        {
            return VM == other.VM && Metric == other.Metric;
        }

        public override int GetHashCode()
        {
            // XOR makes the hash symmetric: ("a", "b") and ("b", "a") hash alike while Equals
            // still tells them apart. Both strings must be non-null here.
            return VM.GetHashCode() ^ Metric.GetHashCode();
        }
    }

    public struct DatastoreMetric : IEquatable<DatastoreMetric>
    {
        public string Datastore;
        public string Metric;

        public DatastoreMetric(string datastore, string metric)
        {
            Datastore = datastore;
            Metric = metric;
        }

        public bool Equals(DatastoreMetric other)
        {
            return Datastore == other.Datastore && Metric == other.Metric;
        }

        public override int GetHashCode()
        {
            return Datastore.GetHashCode() ^ Metric.GetHashCode();
        }
    }

    public struct VDiskMetric : IEquatable<VDiskMetric>
    {
        public string VDisk;
        public string Metric;

        public VDiskMetric(string vdisk, string metric)
        {
            VDisk = vdisk;
            Metric = metric;
        }

        public bool Equals(VDiskMetric other)
        {
            return VDisk == other.VDisk && Metric == other.Metric;
        }

        public override int GetHashCode()
        {
            return VDisk.GetHashCode() ^ Metric.GetHashCode();
        }
    }

    public class CollectionResult
    {
        public IDictionary<string, Object> HostValues;
        public IDictionary<VMMetric, Object> VMValues;
        public IDictionary<string, string> VMs;
        public IDictionary<string, string> Datastores;
        public IDictionary<DatastoreMetric, Object> DatastoreValues;
        public IDictionary<string, string> VDisks;
        public IDictionary<VDiskMetric, Object> VDiskValues;
    }
}
