/*
 * Builds a property getter that shows an association's members as text, one "Index: NodeId" line
 * per member. BuildGetter returns EmptyGetter.Empty when the context is not a record context or
 * its record is not an association.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Common;

namespace paClient.Core
{
	internal class AssociationMembersGetterBuilder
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
			return new AssociationMembersGetterBuilder.AssociationMembersGetter(associationRecord);
		}

		private class AssociationMembersGetter : IPropertyGetter
		{
			public AssociationMembersGetter(AssociationRecord associationRecord)
			{
				if (associationRecord == null)
				{
					throw new ArgumentNullException("associationRecord");
				}
				this.associationRecord = associationRecord;
			}

			public object GetPropertyValue()
			{
				// This is read on every call, so the text follows the current members. For pairs
				// (0, "N1") and (1, "N2") it gives "0: N1", a CRLF, then "1: N2". No members give
				// an empty string.
				return string.Join("\r\n", from pair in associationRecord.GetAllRecords()
				select string.Format("{0}: {1}", pair.Index, pair.NodeId));
			}

			private readonly AssociationRecord associationRecord;
		}
	}
}
