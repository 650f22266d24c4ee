/*
 * Looks up an association node by association set name and descriptor, and returns null instead of
 * throwing when the name is not found.
 */
using paCommon.Core.Infra;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Common.ExternalDependency;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.XML;
using CalnoRix.Records;
using CalnoRix.Records.Declarations;
using CalnoRix.Records.SnapshotEvents.Associations;

namespace FolderTreeSync
{
  internal static class AssociationNodeExtensions
  {
    /// <summary>
    /// Only AssociationNameNotFound becomes null. Any other AssociationException error code is
    /// rethrown with its original stack, and exceptions of other types are not caught.
    /// </summary>
    public static IAssociationNode GetAssociationNodeOrNull(
      this IAssociationNodeManager treeManager,
      string associationSetName,
      NamedAssociationDescriptor name)
    {
      try
      {
        return treeManager.GetAssociationNode(associationSetName, name);
      }
      catch (AssociationException ex)
      {
        if (ex.ErrorCode == AssociationErrorCode.AssociationNameNotFound)
          return (IAssociationNode) null;
        throw;
      }
    }
  }
}
