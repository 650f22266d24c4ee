/*
 * Describes a repository record as a trigger scope folder. For an IVolatileFolder record, it
 * climbs through volatile parents to the first non-volatile ancestor. It records that ancestor's
 * GUID and the backslash-joined FolderKey path below it.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using System;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    public static class paRepositoryRecordExtensions
    {
        #region public methods

        public static TriggerScopeFolder ToTriggerScopeFolder(this paRepositoryRecord repositoryRecord)
        {
            paRepositoryRecord folderParent = repositoryRecord;
            string relativePathOfParent = null;
            while (folderParent is IVolatileFolder)
            {
                // Each step prepends the key. So record C under volatile B under non-volatile A
                // yields the path "B\C", with A as the parent.
                relativePathOfParent = folderParent.FolderKey
                  + (relativePathOfParent == null ? String.Empty : @"\" + relativePathOfParent);

                folderParent = folderParent.Parent;
            }
            if (repositoryRecord is IVolatileFolder)
            {
                return new TriggerScopeFolder()
                {
                    FolderGuid = repositoryRecord.oGuid.ToString(),
                    ParentGuidForVolatileFolder = folderParent.oGuid.ToString(),
                    RelativePathForVolatileFolder = relativePathOfParent
                };
            }
            // Non-volatile records carry only their own GUID.
            return new TriggerScopeFolder()
            {
                FolderGuid = repositoryRecord.oGuid.ToString(),
            };
        }

        #endregion public methods
    }
}
