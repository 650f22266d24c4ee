/*
 * Holds two serializable permission records and lets callers copy them without sharing
 * collections. MultiOrgPermissions maps mail addresses to integer permission masks and also keeps
 * a member id list; it can add or overwrite a mask, look one up with 0 as the fallback, and dump
 * the map as text. HistoricalReportingPermissions groups access flags, an MFA method number,
 * suffix and IP allow-lists, and member ids. Each Clone builds fresh lists and a fresh dictionary,
 * so editing a copy leaves the source unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CalnoRix.Collections;

namespace UserManagement.DataContracts.Organization
{
    [DataContract]
    public class MultiOrgPermissions
    {
        /// <summary>
        /// The dictionary is given StringComparer.OrdinalIgnoreCase as its key comparer;
        /// OrganizationMembers stays null until set.
        /// </summary>
        public MultiOrgPermissions()
        {
            MailsToPermissions = new sxSerializedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the supplied dictionary as given, including whatever key comparer it was built
        /// with.
        /// </summary>
        public MultiOrgPermissions(sxSerializedDictionary<string, int> mailsToPermissions)
        {
            MailsToPermissions = mailsToPermissions;
        }

        [DataMember]
        public sxSerializedDictionary<string, int> MailsToPermissions { get; set; }

        [DataMember]
        public List<Guid> OrganizationMembers { get; set; }

        /// <summary>
        /// The copy starts from the default constructor, so its dictionary gets the ignore-case
        /// comparer whatever the source used; a null OrganizationMembers comes back as an empty
        /// list.
        /// </summary>
        public MultiOrgPermissions Clone()
        {
            var cloneObject = new MultiOrgPermissions();
            foreach (var kv in MailsToPermissions)
            {
                cloneObject.MailsToPermissions.Add(kv.Key, kv.Value);
            }

            cloneObject.OrganizationMembers = new List<Guid>();
            if (OrganizationMembers != null)
            {
                foreach (var memberId in OrganizationMembers)
                {
                    cloneObject.OrganizationMembers.Add(memberId);
                }
            }
            return cloneObject;
        }

        public void AddOrUpdatePermissions(string mail, int permissionMask)
        {
            MailsToPermissions[mail] = permissionMask;
        }

        /// <summary>
        /// TryGetValue leaves the out value at 0 on a miss, so an unknown mail and a null map both
        /// yield 0; e.g. with {"a@x": 5}, "a@x" gives 5 and "b@y" gives 0.
        /// </summary>
        public int getPermissionsByMail(string mail)
        {
            Int32 permissionsMask = 0;
            if (MailsToPermissions == null)
            {
                return permissionsMask;
            }
            var isFound = MailsToPermissions.TryGetValue(mail, out permissionsMask);
            return permissionsMask;
        }

        /// <summary>
        /// Entries come out in enumeration order as "key : value" joined by a bare comma, e.g. "a@x
        /// : 5,b@y : 3"; a null or empty map gives the fixed text instead.
        /// </summary>
        public string AllPermissions()
        {
            if (MailsToPermissions == null || MailsToPermissions.Count == 0)
            {
                return "Empty permissions";
            }
            var arr = new List<string>();
            foreach (var tuple in MailsToPermissions)
            {
                arr.Add(string.Format("{0} : {1}", tuple.Key, tuple.Value));
            }
            return string.Join(",", arr);
        }
    }

    [DataContract]
    public class HistoricalReportingPermissions
    {
        /// <summary>
        /// Every list starts empty, so a new instance can be cloned or appended to at once; flags
        /// and MFAMethod keep false and 0.
        /// </summary>
        public HistoricalReportingPermissions()
        {
            // defaults
            AllowedInviteesSuffixes = new List<string>();
            AllowedIps = new List<string>();
            HistoricalReportingMembers = new List<Guid>();
        }

        [DataMember]
        public bool AllowNewUsersAccessHR { get; set; }

        [DataMember]
        public int MFAMethod { get; set; }

        [DataMember]
        public bool IsRestrictedBySuffixes { get; set; }

        [DataMember]
        public List<string> AllowedInviteesSuffixes { get; set; }

        [DataMember]
        public bool IsRestrictedByIps { get; set; }

        [DataMember]
        public List<string> AllowedIps { get; set; }

        [DataMember]
        public List<Guid> HistoricalReportingMembers { get; set; }

        [DataMember]
        public bool EnableSingleSignOn { get; set; }

        /// <summary>
        /// Scalars are copied in the initializer and each list is rebuilt item by item, so the
        /// clone owns separate lists.
        /// </summary>
        public HistoricalReportingPermissions Clone()
        {
            var cloneObject = new HistoricalReportingPermissions()
            {
                AllowNewUsersAccessHR = AllowNewUsersAccessHR,
                MFAMethod = MFAMethod,
                IsRestrictedBySuffixes = IsRestrictedBySuffixes,
                IsRestrictedByIps = IsRestrictedByIps
            };

            cloneObject.AllowedInviteesSuffixes = new List<string>();
            foreach (var suffix in AllowedInviteesSuffixes)
            {
                cloneObject.AllowedInviteesSuffixes.Add(suffix);
            }

            cloneObject.AllowedIps = new List<string>();
            foreach (var ip in AllowedIps)
            {
                cloneObject.AllowedIps.Add(ip);
            }

            cloneObject.HistoricalReportingMembers = new List<Guid>();
            foreach (var memberId in HistoricalReportingMembers)
            {
                cloneObject.HistoricalReportingMembers.Add(memberId);
            }

            cloneObject.EnableSingleSignOn = EnableSingleSignOn;

            return cloneObject;
        }
    }
}
