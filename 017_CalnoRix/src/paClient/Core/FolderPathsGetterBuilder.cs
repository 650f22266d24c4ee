/*
 * Builds a property getter that shows an association's folder paths as text, one path per line.
 * BuildGetter returns EmptyGetter.Empty unless the context is a record context whose record is an
 * association, so the inner getter never holds a null record.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Common;

namespace paClient.Core
{
	internal class FolderPathsGetterBuilder
	{
		public IPropertyGetter BuildGetter(CacheCreationContext context)
		{
			RecordCacheCreationContext recordCacheCreationContext = context as RecordCacheCreationContext;
			AssociationRecord associationRecord;
			if (recordCacheCreationContext == null)
			{
				associationRecord = null;
			}
			else
			{
				associationRecord = (recordCacheCreationContext.Record as AssociationRecord);
			}
			if (associationRecord == null)
			{
				return EmptyGetter.Empty;
			}
			return new FolderPathsGetterBuilder.FolderPathsGetter(associationRecord);
		}

		private class FolderPathsGetter : IPropertyGetter
		{
			public FolderPathsGetter(AssociationRecord associationRecord)
			{
				if (associationRecord == null)
				{
					throw new ArgumentNullException("associationRecord");
				}
				this.associationRecord = associationRecord;
			}

			public object GetPropertyValue()
			{
				// This is read on every call. For paths A and B the value is "A", a CRLF, then
				// "B", and an empty sequence gives an empty string.
				return string.Join("\r\n", associationRecord.GetFolderPaths());
			}

			private readonly AssociationRecord associationRecord;
		}
	}
}
