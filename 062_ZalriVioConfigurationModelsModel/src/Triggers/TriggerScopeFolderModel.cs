using System;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// A folder in a trigger's scope. A volatile folder is named by its parent folder and a
    /// relative path.
    /// </summary>
    public class TriggerScopeFolderModel : IEquatable<TriggerScopeFolderModel>
    {
        public TriggerScopeFolderModel(string folderGuid, string parentGuidForVolatileFolder, string relativePathForVolatileFolder)
        {
            FolderGuid = folderGuid;
            ParentGuidForVolatileFolder = parentGuidForVolatileFolder;
            RelativePathForVolatileFolder = relativePathForVolatileFolder;
        }

        public string FolderGuid { get; }

        public string ParentGuidForVolatileFolder { get; }

        public string RelativePathForVolatileFolder { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as TriggerScopeFolderModel);
        }

        public bool Equals(TriggerScopeFolderModel other)
        {
            return other != null
                   && FolderGuid == other.FolderGuid
                   && ParentGuidForVolatileFolder == other.ParentGuidForVolatileFolder
                   && RelativePathForVolatileFolder == other.RelativePathForVolatileFolder;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -1670801664;
                hashCode = hashCode * -1521134295 + (FolderGuid != null ? FolderGuid.GetHashCode() : 0);
                hashCode = hashCode * -1521134295 + (ParentGuidForVolatileFolder != null ? ParentGuidForVolatileFolder.GetHashCode() : 0);
                return hashCode * -1521134295 + (RelativePathForVolatileFolder != null ? RelativePathForVolatileFolder.GetHashCode() : 0);
            }
        }
    }
}
