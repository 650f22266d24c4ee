/*
 * Holds a single revision number and compares instances by that number alone.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.SystemInfo
{
    public class SystemInfoModel : IEquatable<SystemInfoModel>, ICoreKeyedModel
    {

        public static int ConfigurationVersion => 1;
        /// <summary>
        /// Only the constructor assigns the private setter, so the value is fixed after
        /// construction.
        /// </summary>
        public int Revision { get; private set; }

        public SystemInfoModel(int revision)
        {
            Revision = revision;
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for null or another type, and both return false.
            var other = obj as SystemInfoModel;

            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public bool Equals(SystemInfoModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return this.Revision == other.Revision;
        }

        /// <summary>
        /// Every instance returns the same key, so GetKey cannot distinguish two of these models.
        /// </summary>
        public string GetKey() => string.Empty;
    }
}
