/*
 * Defines two data-contract classes that carry view state as plain property bags with no
 * behaviour. Only members marked DataMember are serialized, so State is left out of any serialized
 * copy.
 */
using CalnoRix.ZalriVio.Client.DataView.Grids;
using CalnoRix.ZalriVio.Client.DataView.Persistence;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    [DataContract()]
    public class ViewModelInfo
    {
        [DataMember()]
        public Guid Id { get; set; } = Guid.Empty;

        [DataMember()]
        public String TableName { get; set; }
        [DataMember()]
        public String FilterExpression { get; set; }
        [DataMember()]
        public bool IsIdnetity { get; set; } = false;
        [DataMember()]
        public bool IsRelation { get; set; } = false;
        [DataMember()]
        public bool IsInFront { get; set; } = false;
        [DataMember()]
        public RecordIdentity RecordId { get; set; }
        [DataMember()]
        public String RecordString { get; set; }

        [DataMember()]
        public String RelationName { get; set; }

        [DataMember()]
        public String ResourceName { get; set; }

        [DataMember()]
        public bool IsAssoication { get; set; } = false;

        /// <summary>
        /// Has no DataMember attribute, so it is dropped on serialization and comes back null after
        /// a round trip; the internal setter means only this assembly can assign it.
        /// </summary>
        public String State { get; internal set; }
    }

    [DataContract()]
    public class EventsViewInfo
    {
        /// <summary>
        /// All three strings default to null until set.
        /// </summary>
        [DataMember()]
        public string ModelState { get; set; }

        [DataMember()]
        public string HiddenFilter { get; set; }
        [DataMember()]
        public string TypeFilter { get; set; }
    }
}
