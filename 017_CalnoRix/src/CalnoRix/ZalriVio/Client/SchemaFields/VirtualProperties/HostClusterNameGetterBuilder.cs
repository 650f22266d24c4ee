/*
 * Supplies a virtual property getter that yields the name of the nearest cluster folder above a
 * host record. The parent chain is walked on every read, not cached.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Common;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{
   public class HostClusterNameGetterBuilder : IPropertyGetterBuilder
   {
      #region IPropertyGetterBuilder Members

      /// <summary>
      /// Any context other than a record creation context gets the shared empty getter. A record
      /// that is not a host record becomes a null field, so the getter returns null.
      /// </summary>
      public IPropertyGetter BuildGetter(CacheCreationContext context)
      {
         if (!(context is RecordCacheCreationContext))
            return EmptyGetter.Empty;
         return new ClusterNameGetter(((RecordCacheCreationContext)context).Record as paHostRecord);
      }

      #endregion

      #region Nested type: ClusterNameGetter

      private class ClusterNameGetter : IPropertyGetter
      {
         #region IPropertyGetter implementation

         public object GetPropertyValue()
         {
            if (_parentRecord == null)
               return null;
            return FindClusterName(_parentRecord.Parent);
         }

         /// <summary>
         /// Climbs one parent per call until it meets a container whose folder type is Cluster. It
         /// returns null at the top, or when a parent is not a host container, since the `as` cast
         /// then yields null.
         /// </summary>
         private string FindClusterName(paHypervisorHostContainter container)
         {
            if (container == null)
               return null;

            if (container.FolderType == global::ZalriVio.Common.Enums.HFolderType.Cluster)
               return container.sName;

            return FindClusterName(container.Parent as paHypervisorHostContainter);
         }

         #endregion

         #region Fields

         private paHostRecord _parentRecord;

         #endregion

         #region ctor

         public ClusterNameGetter(paHostRecord record)
         {
            _parentRecord = record;
         }

         #endregion
      }

      #endregion
   }
}
