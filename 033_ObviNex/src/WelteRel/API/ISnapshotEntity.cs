/*
 * Contract for snapshot entities: a typed key, creation and optional update times, and a criteria
 * flag.
 */
using System;

namespace WelteRel.API
{
    /// <summary>
    /// The out modifier makes the key covariant, so an entity with a string key can be used where
    /// an object key is expected.
    /// </summary>
    public interface ISnapshotEntity<out TKey>
	{
        #region properties
		bool SatisfySnapshotCriteria { get; }

        DateTimeOffset CreatedDate { get; }

        DateTimeOffset? LastUpdateDate { get; }
		#endregion

		#region public methods
		TKey GetKey();
		#endregion
	}
}
