/*
 * Supplies a virtual property getter that renders an association record's members as text, one
 * "Index: NodeId" entry per line, joined with CRLF.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Common;

namespace FolderTreeSync
{
   internal class AssociationMembersGetterBuilder : IPropertyGetterBuilder
   {
      /// <summary>
      /// Only a record creation context holding an association record gets a real getter. Every
      /// other context gets the shared empty getter.
      /// </summary>
      public IPropertyGetter BuildGetter(CacheCreationContext context)
      {
         var associationRecordCreationContext = context as RecordCacheCreationContext;

         if (associationRecordCreationContext != null && associationRecordCreationContext.Record is AssociationRecord associationRecord)
            return new AssociationMembersGetter(associationRecord);
         return EmptyGetter.Empty;
      }

      #region Nested type: AssociationMembersGetter

      private class AssociationMembersGetter : IPropertyGetter
      {
         private readonly AssociationRecord associationRecord;

         public AssociationMembersGetter(AssociationRecord associationRecord)
         {
            this.associationRecord = associationRecord ?? throw new System.ArgumentNullException(nameof(associationRecord));
         }

         /// <summary>
         /// Rebuilt on every read. For example, members (0, "n1") and (1, "n2") give "0: n1\r\n1:
         /// n2". With no members the result is an empty string.
         /// </summary>
         public object GetPropertyValue()
         {
            var idNodeTimeInfo = associationRecord.GetAllRecords();
            return string.Join("\r\n", idNodeTimeInfo.Select(member => $"{member.Index}: {member.NodeId}"));
         }
      }

      #endregion
   }
}
