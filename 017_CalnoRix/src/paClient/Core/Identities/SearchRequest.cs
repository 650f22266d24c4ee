/*
 * Carries the state of one directory account search: the target domain and OU, user or group mode,
 * outcome flags and the collected results. It also builds the LDAP filter and the attribute list
 * for that search, and GetPropertiesToLoad names the attributes that DirectoryAccount reads from
 * each hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace paClient.Core.Identities
{
    public class SearchRequest
    {
        private string domain;
        private string ou;
        private bool isGroups;
        private bool isDisposed;
        private bool success;
        private Exception exception;
        private bool isDomainError;
        private bool isFinished;
        /// <summary>
        /// Active Directory's bitwise AND and bitwise OR matching rules, used by the group filter
        /// on groupType.
        /// </summary>
        private string matchingRuleBitAnd = "1.2.840.113556.1.4.803";
        private string matchingRuleBitOr = "1.2.840.113556.1.4.804";
        private List<AccountSearchResult> result;

        public SearchRequest()
        {
            Result = new List<AccountSearchResult>();
        }

        public string Domain
        {
            get => domain;
            set => domain = value;
        }

        public string OU
        {
            get => ou;
            set => ou = value;
        }

        public bool IsGroups
        {
            get => isGroups;
            set => isGroups = value;
        }

        public bool IsDisposed
        {
            get => isDisposed;
            set => isDisposed = value;
        }

        public bool Success
        {
            get => success;
            set => success = value;
        }

        public Exception Exception
        {
            get => exception;
            set => exception = value;
        }

        public bool IsDomainError
        {
            get => isDomainError;
            set => isDomainError = value;
        }

        public bool IsFinished
        {
            get => isFinished;
            set => isFinished = value;
        }

        public List<AccountSearchResult> Result
        {
            get => result;
            set => result = value;
        }

        /// <summary>
        /// Example: with IsGroups false and filter "*sales*", the outer asterisks are trimmed and
        /// the result is "(&amp;(|(&amp;(objectClass=user)(objectCategory=person)))(cn=*sales*))".
        /// With no text, only the class clause sits inside the outer AND.
        /// </summary>
        public string GetSearchFilter(string filter)
        {
            StringBuilder roomFilter = new StringBuilder();
            StringBuilder textExpression = roomFilter.Append("(&");
            var filterUsers = "(&(objectClass=user)(objectCategory=person))";
            // A group must have the top bit of groupType set (int.MinValue) and at least one of
            // the bits in 10, which are 2 and 8.
            var filterGroups = $"(&(objectClass=group)(groupType:{matchingRuleBitAnd}:={int.MinValue})(groupType:{matchingRuleBitOr}:={10}))";

            roomFilter.Append(string.Format("(|{0})", IsGroups ? filterGroups : filterUsers));

            filter = filter?.Trim('*');
            if (!filter.IsNullOrEmpty())
            {
                StringBuilder textExpression1 = roomFilter.Append("(cn=*" + EscapeFilterValue(filter) + "*)");
            }
            roomFilter.Append(")");
            return roomFilter.ToString();
        }

        private static string EscapeFilterValue(string value)
        {
            // The backslash is replaced first so that the backslashes added for parentheses and
            // NUL are not escaped again; asterisks are left alone and act as wildcards.
            return value.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        public string[] GetPropertiesToLoad()
        {
            return new string[]
                {
                    "cn",
                    "samAccountName",
                    "objectClass",
                    "distinguishedName",
                    "objectSid",
                    "groupType",
                    "displayName"
                };
        }
    }
}
