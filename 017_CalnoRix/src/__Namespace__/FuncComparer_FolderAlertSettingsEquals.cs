/*
 * Value-equality comparers for folder alert settings. FolderAlertSettingsEquals compares the Low,
 * Medium, High and Critical levels through a FolderStressLevelSettingsEquals held in a field. That
 * comparer in turn compares each level's load value and its SMS and mail action ids.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace __Namespace__
{
    internal class FolderAlertSettingsEquals : IEqualityComparer<FolderAlertSettings>
    {
        private readonly IEqualityComparer<FolderStressLevelSettings> folderStressLevelSettingsComparer =
            new FolderStressLevelSettingsEquals();

        public bool Equals(FolderAlertSettings x, FolderAlertSettings y)
        {
            // A reference check through object casts: the same instance or both null is equal, and
            // exactly one null is not. The level comparer applies the same rule to each slot, so
            // two null Critical entries match.
            if ((object) x == (object) y)
                return true;
            if (x == null || y == null)
                return false;
            return folderStressLevelSettingsComparer.Equals(x.Low, y.Low) 
                   && folderStressLevelSettingsComparer.Equals(x.Medium, y.Medium)
                   && folderStressLevelSettingsComparer.Equals(x.High, y.High) 
                   && folderStressLevelSettingsComparer.Equals(x.Critical, y.Critical);
        }

        public int GetHashCode(FolderAlertSettings obj)
        {
            return (((obj.Low?.GetHashCode() ?? 0) * 397 ^ (obj.Medium?.GetHashCode() ?? 0)) * 397 ^
                    (obj.High?.GetHashCode() ?? 0)) * 397 ^ (obj.Critical?.GetHashCode() ?? 0);
        }
    }

    internal class FolderStressLevelSettingsEquals : IEqualityComparer<FolderStressLevelSettings>
    {
        public bool Equals(FolderStressLevelSettings x, FolderStressLevelSettings y)
        {
            if ((object) x == (object) y)
                return true;
            if (x == null || y == null)
                return false;
            return x.LoadValue == y.LoadValue && x.SMSActionId == y.SMSActionId && x.MailActionId == y.MailActionId;
        }

        public int GetHashCode(FolderStressLevelSettings obj)
        {
            // LoadValue seeds the hash directly, and a null action id adds 0 to the 397
            // multiply-XOR chain.
            return (obj.LoadValue * 397 ^ (obj.SMSActionId?.GetHashCode() ?? 0)) * 397 ^
                   (obj.MailActionId?.GetHashCode() ?? 0);
        }
    }
}
