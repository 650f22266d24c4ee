/*
 * Holds a user record that also serves as a snapshot entity keyed by its long Id, with
 * field-by-field equality and a delta filter built on ModifiedDate.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using WelteRel.API;
    using System;
    using System.Collections.Generic;

    public class User : IEquatable<User>, ISnapshotEntity<long>
    {
        #region Model

        public long Id { get; set; }

        public string Sid { get; set; }

        public string Upn { get; set; }

        public string UserName { get; set; }

        public string FullName { get; set; }

        public string Domain { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                // Only ModifiedDate is named, passed as a string through nameof so that renaming
                // the property keeps this value in step.
                yield return nameof(global::Cloud.Obrotro.Monitor.Model.User.ModifiedDate);
            }
        }

        public bool Equals(User other)
        {
            // CreatedDate is left out, so two users that differ only in creation date count as
            // equal.
            return Id == other.Id &&
            Sid == other.Sid &&
            Upn == other.Upn &&
            UserName == other.UserName &&
            FullName == other.FullName &&
            Domain == other.Domain &&
            ModifiedDate == other.ModifiedDate;
        }

        public bool SatisfySnapshotCriteria => true;

        public DateTimeOffset? LastUpdateDate => this.ModifiedDate;

        public long GetKey()
        {
            return this.Id;
        }

        #endregion
    }
}
