/*
 * String constants for controller roots and controller types, grouped in two static classes.
 */
using System.Drawing.Design;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Attributes;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Client.Controllers
{
    /// <summary>
    /// Values are lowercase literals, so ordinal string comparisons against them are
    /// case-sensitive.
    /// </summary>
    public static class ControllersRoots {
        public const string Computers = "computers";
        public const string Users = "users";
        public const string Enterprise = "enterprise";
    }

    public static class ControllersTypes
    {
        public const string Services = "services";
        public const string Registry = "registry";
        /// <summary>
        /// This value contains a space, unlike the single-word constants.
        /// </summary>
        public const string FileSystem = "file system";
        public const string ProgramsAndUpdates = "programs and updates";
        public const string Shares = "shares";
    }

}
