/*
 * Describes the identity behind a remote call (principal type, UPN, username, email and role ids)
 * so it can be serialized by both protobuf and DataContract. Instances come from request headers
 * or a UserAuthorization object through FromRequestHeaders and FromUserAuthObject, or from a UPN
 * and email through FromUpnAndEmail. Equality and hashing use UPN, email, type and a sorted
 * role-id string and ignore Username, so two contexts that differ only in username are equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using ZalriVio.WebSocket.Attributes;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// this class will be passed between remote objects following the remote call, we need to make sure it can be transferred with ConvertToProtoBuf()
    /// PrincipleType:
    ///     '0' = user
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class PrincipleContext
    {
        /// <summary>
        /// Values for PrincipleType; FromUserAuthObject copies UserAuthorization.type into it
        /// unchanged.
        /// </summary>
        public const int PrincipleTypeUser = 0;
        public const int PrincipleTypeCUReadOnly = 1;

        /// <summary>
        /// GetUserRolesString returns this when there are no roles, so a null role list and an
        /// empty one compare equal.
        /// </summary>
        public const string NA = "N/A";

        public static readonly DataLossQueryOptions Default = new DataLossQueryOptions();

        /// <summary>
        /// Protobuf field numbers 1 to 5 identify members on the wire, so renumbering breaks
        /// exchange with peers that use the current numbers.
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public int PrincipleType { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string Name { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public string Username { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public string Email { get; set; }

        [ProtoMember(5)]
        [DataMember]
        public ICollection<UserRole> UserRoles { get; set; }

        public PrincipleContext()
        {
        }

        /// <summary>
        /// Copies field by field; UserRoles is assigned by reference, so both instances share one
        /// collection.
        /// </summary>
        public PrincipleContext(PrincipleContext copy)
        {
            this.PrincipleType = copy.PrincipleType;
            this.Name = copy.Name;
            this.Email = copy.Email;
            this.Username = copy.Username;
            this.UserRoles = copy.UserRoles;
        }

        public bool IsPrincipleTypeUser()
        {
            return PrincipleType == PrincipleTypeUser;
        }

        /// <summary>
        /// 'Name' and 'Principle Type' are main properties that are being used for Authorization and Security checks.
        /// If we dont have 'PrincipleType', then we cant determine if input is (ZalriVio?, OVBalancer?, or Human?), and 'Name' might be emptyin some cases
        /// if we dont have 'Name' aka Username then we cant identify a human user
        /// </summary>
        /// <returns></returns>
        public bool IsValidUser()
        {
            // For example, type 0 with Name null and Email "a@b" is valid, while type 1 is never
            // valid, whatever its names.
            return this.PrincipleType == PrincipleTypeUser && (!String.IsNullOrEmpty(Name) || !String.IsNullOrEmpty(this.Email));
        }

        public string GetUPN()
        {
            return this.Name;
        }

        public string GetEmail()
        {
            return this.Email;
        }

        public bool IsCUReadOnly()
        {
            return this.PrincipleType == PrincipleTypeCUReadOnly;
        }

        public static PrincipleContext FromRequestHeaders(JsonResquestHeaders headers)
        {
            // Neither headers nor headers.user may be null, because FromUserAuthObject reads
            // user's fields directly.
            return FromUserAuthObject(headers.user, headers.username, headers.roles);
        }

        public static PrincipleContext FromUserAuthObject(UserAuthorization user, string username = null, IReadOnlyCollection<UserRoleData> userRoles = null)
        {
            PrincipleContext principleContext = new PrincipleContext
            {
                PrincipleType = user.type,
                Username = username
            };

            principleContext.Name = user.upn;
            principleContext.Email = user.email;
            // Each role keeps only its RoleId; a null list leaves UserRoles null, not empty.
            principleContext.UserRoles = userRoles?.Select(c => new UserRole() { RoleId = c.RoleId }).ToList();

            return principleContext;
        }

        public static PrincipleContext FromUpnAndEmail(string upn=null, string email=null, IReadOnlyCollection<UserRoleData> userRoles = null)
        {
            // The type is always user here, and Username stays null.
            PrincipleContext principleContext = new PrincipleContext
            {
                PrincipleType = PrincipleTypeUser,
                Name = upn,
                Email = email
            };

            principleContext.UserRoles = userRoles?.Select(c => new UserRole() {RoleId = c.RoleId}).ToList();

            return principleContext;
        }

        public override bool Equals(object obj)
        {
            PrincipleContext other = obj as PrincipleContext;
            if (other==null)
            {
                return false;
            }

            // UPN and email are compared case-insensitively under the current culture; roles are
            // compared through their sorted string, so the order in the collection does not
            // matter.
            if (string.Equals(this.GetUPN(),other.GetUPN(),StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(this.GetEmail(),other.GetEmail(),StringComparison.CurrentCultureIgnoreCase)
                && this.GetUserRolesString()==other.GetUserRolesString()
                && this.PrincipleType==other.PrincipleType)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The fields are joined without separators, so Name "ab" with Email "c" hashes the
            // same as Name "a" with Email "bc".
            return (this.Name + this.Email + this.PrincipleType.ToString() + this.GetUserRolesString()).GetHashCode();
        }

        public string GetUserRolesString()
        {
            // A null or empty list yields "N/A"; otherwise the ids are sorted ascending before
            // ConcatToString joins them with ", ", so {3,1} and {1,3} give the same string.
            return this.UserRoles == null || !this.UserRoles.Any() ? NA : this.UserRoles.OrderBy(c=>c.RoleId).Select(c => c.RoleId.ToString()).ConcatToString(", ");
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Each non-null field adds "key=value " with a trailing space; an all-null context
            // gives an empty string, and an empty non-null role list gives "roles=N/A ".
            if (this.Name != null)
            {
                sb.Append("name=" + this.Name + " ");
            }
            if (this.Username != null)
            {
                sb.Append("user name=" + this.Username + " ");
            }
            if (this.Email != null)
            {
                sb.Append("email=" + this.Email + " ");
            }
            if (this.UserRoles != null)
            {
                sb.Append("roles=" + GetUserRolesString() + " ");
            }

            return sb.ToString();
        }
    }
}
