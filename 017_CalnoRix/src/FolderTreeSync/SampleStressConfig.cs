/*
 * Value equality for folder alert settings. Two settings match when each of their low, medium,
 * high and critical levels matches through FolderStressLevelSettingsComparer, which compares load
 * value and the SMS and mail action ids. The usual null rule, with both null equal and one null
 * unequal, applies to the whole settings and to each level.
 */
using CalnoRix.ZalriVio.Client;
using System.Collections.Generic;

namespace FolderTreeSync
{
    class FolderAlertSettingsComparer : IEqualityComparer<FolderAlertSettings>
    {
        private readonly IEqualityComparer<FolderStressLevelSettings> _folderStressLevelSettingsComparer = new FolderStressLevelSettingsComparer();

        public bool Equals(FolderAlertSettings x, FolderAlertSettings y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // A level that is null on both sides counts as equal, so settings that leave the same
            // levels unset still match.
            return _folderStressLevelSettingsComparer.Equals(x.Low, y.Low) &&
                   _folderStressLevelSettingsComparer.Equals(x.Medium, y.Medium) &&
                   _folderStressLevelSettingsComparer.Equals(x.High, y.High) &&
                   _folderStressLevelSettingsComparer.Equals(x.Critical, y.Critical);
        }

        public int GetHashCode(FolderAlertSettings obj)
        {
            unchecked
            {
                // Each level uses its own GetHashCode, with 0 for a null level.
                var hashCode = obj.Low?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (obj.Medium?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (obj.High?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (obj.Critical?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
    }

    class FolderStressLevelSettingsComparer : IEqualityComparer<FolderStressLevelSettings>
    {
        public bool Equals(FolderStressLevelSettings x, FolderStressLevelSettings y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.LoadValue == y.LoadValue &&
                   x.SMSActionId == y.SMSActionId &&
                   x.MailActionId == y.MailActionId;
        }

        public int GetHashCode(FolderStressLevelSettings obj)
        {
            unchecked
            {
                // Multiplies after each XOR rather than before, unlike the other comparers.
                // Example: LoadValue 2 with both ids null gives 2*397 = 794, then 794*397 =
                // 315218, and the final XOR with 0 leaves 315218.
                var hashCode = obj.LoadValue * 397;
                hashCode = (hashCode ^ (obj.SMSActionId?.GetHashCode() ?? 0)) * 397;
                hashCode = (hashCode ^ (obj.MailActionId?.GetHashCode() ?? 0));
                return hashCode;
            }
        }
    }
}
