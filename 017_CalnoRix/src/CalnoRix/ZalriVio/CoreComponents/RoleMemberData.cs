/*
 * Holds one role member's provider, display name, SID, domain and member type as read-only values.
 * They are copied either from a configuration RoleMember or from separate arguments. Static
 * helpers split and join domain-qualified names and check the format of a SID string.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class RoleMemberData
    {
        private readonly string _provider;
        private readonly string _displayName;
        private readonly string _sid;
        private readonly string _domainName;
        private readonly RoleMemberType _memberType;

        public RoleMemberData(RoleMember roleMember)
        {
            this._provider = roleMember.Provider;
            this._displayName = roleMember.DisplayName;
            this._sid = roleMember.Sid;
            this._domainName = roleMember.DomainName;
            this._memberType = roleMember.MemberType;
        }

        public RoleMemberData(string provider, string displayName, string sid, string domainName, RoleMemberType memberType)
        {
            _provider = provider;
            _displayName = displayName;
            _domainName = domainName;
            _sid = sid;
            _memberType = memberType;
        }

        public string Provider => _provider;
        public string DisplayName => _displayName;
        public string Sid => _sid;
        public string DomainName => _domainName;
        public RoleMemberType MemberType => _memberType;

        public static void GetDomainAndDisplayName(RoleMemberData roleMemberData, out string displayName, out string domainName)
        {
            // A name such as CORP\alice splits into domain CORP and display name alice. With
            // RemoveEmptyEntries, \alice gives one part and a\b\c gives three, and both fall back
            // to the stored DisplayName and DomainName. A null DisplayName throws here.
            var splitName = roleMemberData.DisplayName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (splitName.Length == 2)
            {
                domainName = splitName[0];
                displayName = splitName[1];
            }
            else
            {
                displayName = roleMemberData.DisplayName;
                domainName = roleMemberData.DomainName;
            }
        }

        /// <summary>
        /// Joins the parts back into domain\name form, the reverse of the two-part case in
        /// GetDomainAndDisplayName.
        /// </summary>
        public static string ToOldDomainDisplayName(string domainName, string displayName) => $"{domainName}\\{displayName}";
        /// <summary>
        /// Requires S-, one revision digit, an authority number and at least two more
        /// dash-separated numbers, so S-1-5-21-1-2 matches while S-1-5-18 does not; a null sid
        /// throws.
        /// </summary>
        public static bool IsValidSID(string sid) => System.Text.RegularExpressions.Regex.IsMatch(sid, @"^S-\d-\d+-(\d+-){1,14}\d+$");
    }
}
