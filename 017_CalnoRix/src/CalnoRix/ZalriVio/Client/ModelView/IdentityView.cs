namespace CalnoRix.ZalriVio.Client.ModelView
{
    using System;
    using System.ServiceModel;
    using System.Linq;
    using System.Text;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records;

    /// <summary>
    /// Context is the thing that is passed around the programs. 
    /// It is a god object. It is a state of a moment. 
    /// It is passed from caller to view manager to a selected view. 
    /// It is immutable after it crossed the outside bariers of the code.
    /// It is different than View Manager because it represents the context
    /// of the request while the view manager is the responsible of the
    /// entire process from point of view of the UI. It also acts as a filter
    /// for any odd context and contains a refference to the appropriate view.
    /// </summary>
    public class ViewContext
    {
        /// <summary>
        /// All members are settable, so nothing here stops changes after the context is handed on.
        /// </summary>
        public IViewManager           ViewManager     { get; set; }
        public IRecordsDB             DB              { get; set; }
        public IServiceProvider       ServiceProvider { get; set; }
        public ViewDescriptor         Descriptor      { get; set; }
        public IModel                 Model           { get; set; }
        public Observables.DBRecordObservable Observable { get; set; }
    }

    /// <summary>
    /// For now there is no predefine list of Views or
    /// their logical semnatic names. These temp names are currently
    /// implemented.
    /// [TableName].[RelationName]
    /// [TableName]([Id])
    /// [TableName]([Id]).[RelationName]
    /// WCF DataContract Serialization. For transient passing around.
    /// This is basically a view context or a context view
    /// </summary>    
    [System.Runtime.Serialization.DataContract]
    public class ViewDescriptor
    {
        /// <summary>
        /// Only members marked DataMember travel through DataContract serialization. A property
        /// added without the attribute is left at its default on the receiving side.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string TableName { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string FilterExpression { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool IsIdnetity { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        public bool IsRelation { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        public CalnoRix.ZalriVio.Client.RecordIdentity RecordId { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        public string RelationName { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ResourceName { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        public bool IsAssoication { get; set; }

        /// <summary>
        /// Creates a Canonical Semtic Name for the Identity View
        /// The canonical descriptor is rooted on the top table
        /// and the second parameter is the <code>Guid</code> 
        /// identity.
        /// </summary>
        /// <returns>A Semtic canonical descriptor address</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // A null TableName appends nothing, so the result can start directly with '('.
            sb.Append(TableName);
            // With neither flag set, the name is just TableName. FilterExpression, ResourceName
            // and IsAssoication never take part in the name, so two descriptors can differ and
            // still render the same.
            if (IsIdnetity || IsRelation)
            {
                // Runs when IsIdnetity or IsRelation is set, so RecordId must then be non-null.
                // RecordGuid is written in the default Guid format, so the name carries 32 hex
                // digits with hyphens inside the parentheses.
                sb.Append('(').Append(RecordId.RecordGuid.ToString()).Append(')');
            }

            // Relation names always follow the identity part, giving Table(Id).Relation. A
            // relation without an Id cannot be produced here, because IsRelation also forces the
            // parentheses.
            if ( IsRelation )
            {
                sb.Append('.').Append(RelationName);
            }
            return sb.ToString();
        }
    }


}
