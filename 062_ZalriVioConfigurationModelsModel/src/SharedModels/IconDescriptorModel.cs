/*
 * Immutable icon description made of a numeric type and a string of data, with value equality so
 * two descriptors holding the same pair compare equal and hash alike.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public class IconDescriptorModel : IEquatable<IconDescriptorModel>
    {
        public IconDescriptorModel(
            ushort iconType,
            string iconData)
        {
            _iconType = iconType;
            _iconData = iconData;
        }

        public ushort IconType => _iconType;
        public string IconData => _iconData;

        public bool Equals(IconDescriptorModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return IconType == other.IconType && IconData == other.IconData;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IconDescriptorModel);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so an IconType of 2 gives 794, which is XORed with
            // the data's hash, or with 0 when IconData is null so that null-data descriptors hash
            // consistently.
            return IconType.GetHashCode() * 397 ^ (IconData == null ? 0 : IconData.GetHashCode());
        }

        private readonly ushort _iconType;
        private readonly string _iconData;
    }
}
