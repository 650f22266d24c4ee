/*
 * Supplies a virtual property getter that renders an association record's folder paths as one
 * CRLF-separated string.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Common;

namespace FolderTreeSync
{
   internal class FolderPathsGetterBuilder : IPropertyGetterBuilder
   {
      /// <summary>
      /// The type test guarantees a non-null record, so the getter's null check never fires from
      /// this path. Other contexts get the shared empty getter.
      /// </summary>
      public IPropertyGetter BuildGetter(CacheCreationContext context)
      {
         var associationRecordCreationContext = context as RecordCacheCreationContext;

         if (associationRecordCreationContext != null && associationRecordCreationContext.Record is AssociationRecord associationRecord)
            return new FolderPathsGetter(associationRecord);
         return EmptyGetter.Empty;
      }

      #region Nested type: FolderPathsGetter

      private class FolderPathsGetter : IPropertyGetter
      {
         private readonly AssociationRecord associationRecord;

         public FolderPathsGetter(AssociationRecord associationRecord)
         {
            this.associationRecord = associationRecord ?? throw new ArgumentNullException(nameof(associationRecord));
         }

         /// <summary>
         /// Recomputed on each read. An empty path collection yields an empty string.
         /// </summary>
         public object GetPropertyValue()
         {
            return string.Join("\r\n", associationRecord.GetFolderPaths());
         }
      }

      #endregion
   }
}
