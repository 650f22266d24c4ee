using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// A physical (MAC) address, read from any of its usual written forms ("00:1a:2b:3c:4d:5e",
    /// "00-1A-2B-3C-4D-5E", "001a.2b3c.4d5e", "001A2B3C4D5E"), so that two forms of one address are
    /// equal. Text that is not an address, and the all-zero address, give the empty address. It is
    /// written in upper case with dashes.
    /// </summary>
    public struct MacAddress : IEquatable<MacAddress>
    {
        private readonly ulong _value;
        private readonly bool _valid;

        private MacAddress(ulong value)
        {
            _value = value;
            _valid = value != 0;
        }

        public bool IsEmpty => !_valid;

        public static explicit operator MacAddress(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new MacAddress();

            var digits = Regex.Replace(text.Trim(), "[-:. ]", string.Empty);
            ulong value;
            if (digits.Length != 12 || !ulong.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                return new MacAddress();

            return new MacAddress(value);
        }

        /// <summary>
        /// Writes every address of a list (separated by line breaks or semicolons) in the upper-case
        /// dash form, keeping the separators; a piece that is not an address stays as it is.
        /// </summary>
        public static string ConvertToUpperDashFormat(string addresses)
        {
            if (string.IsNullOrEmpty(addresses))
                return addresses;

            return Regex.Replace(addresses, "[^\r\n;]+", m =>
            {
                var mac = (MacAddress)m.Value;
                return mac.IsEmpty ? m.Value : mac.ToString();
            });
        }

        public override string ToString()
        {
            if (IsEmpty)
                return string.Empty;

            var hex = _value.ToString("X12", CultureInfo.InvariantCulture);
            return string.Join("-", hex.Substring(0, 2), hex.Substring(2, 2), hex.Substring(4, 2),
                hex.Substring(6, 2), hex.Substring(8, 2), hex.Substring(10, 2));
        }

        public bool Equals(MacAddress other)
        {
            return _valid == other._valid && _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is MacAddress && Equals((MacAddress)obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }
}
