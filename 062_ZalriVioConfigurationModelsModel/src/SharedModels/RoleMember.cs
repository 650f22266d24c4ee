/*
 * Immutable member of a role, identified by a security id and the provider it came from, plus
 * display data and a member type.
 */
using ZalriVio.Common.Enums;

using System;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public class RoleMember : IEquatable<RoleMember>
    {
        public const string LocalADProvider = "Local AD";

        public RoleMember(
        string provider,
        string displayName,
        string sid,
        string domainName,
        RoleMemberType memberType)
        {
            _provider = provider;
            _displayName = displayName;
            _sid = sid;
            _domainName = domainName;
            _memberType = memberType;
        }

        public string Provider => _provider;

        public string DisplayName => _displayName;

        public string Sid => _sid;

        public string DomainName => _domainName;

        public RoleMemberType MemberType => _memberType;

        public override bool Equals(object obj)
        {
            // Null, or any object that is not a RoleMember, gives false; otherwise the typed
            // overload decides.
            return (obj is RoleMember p) ? Equals(p) : false;
        }

        public bool Equals(RoleMember other)
        {
            // If parameter is null, return false.
            if (other is null)
            {
                return false;
            }

            // Optimization for a common success case.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Identity is Sid plus Provider only, so the same Sid from two providers gives two
            // members, while differing display names, domains or member types still compare equal.
            return Sid == other.Sid && Provider == other.Provider;
        }

        private readonly string _provider;
        private readonly string _displayName;
        private readonly string _sid;
        private readonly string _domainName;
        private readonly RoleMemberType _memberType;
    }
}
