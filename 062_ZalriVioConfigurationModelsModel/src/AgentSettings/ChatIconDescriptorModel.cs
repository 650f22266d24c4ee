/*
 * Describes a custom chat icon: it adds a file name to the icon type and data that the
 * IconDescriptorModel base holds, and gives value equality over all three.
 */
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System;

namespace ZalriVio.ConfigurationModels.Models.AgentSettings
{
    /// <summary>
    /// Custom Desktop Chat icon descriptor
    /// </summary>
    public class ChatIconDescriptorModel : IconDescriptorModel, IEquatable<ChatIconDescriptorModel>
    {
        public ChatIconDescriptorModel(string iconName, ushort iconType, string iconData):base(iconType,iconData)
        {
            IconName = iconName;
        }

        /// <summary>
        /// The icon's file name (not including path)
        /// </summary>
        public string IconName { get; }
        #region methods override
        
        public override bool Equals(object obj)
        {
            // Objects of any other type cast to null and compare unequal, and matching objects go
            // to the typed overload.
            var other = obj as ChatIconDescriptorModel;
            if (other == null) { return false; }
            return Equals(other);
        }

        public bool Equals(ChatIconDescriptorModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            // Equality needs the base comparison plus a matching IconName, IconType and IconData;
            // string == is ordinal and case-sensitive.
            return
                base.Equals(other) &&
                IconName == other.IconName &&
                IconType == other.IconType &&
                IconData == other.IconData;
        }

        #endregion
    }
}
