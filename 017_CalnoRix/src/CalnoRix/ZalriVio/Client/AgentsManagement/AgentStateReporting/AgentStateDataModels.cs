using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    /// <summary>
    /// Represents the exception that is thrown when the agent state service is not configured yet.
    /// </summary>
    public class AgentStateServiceIsNotConfiguredException : Exception
	{
	}

    /// <summary>
    /// Represents information source data.
    /// </summary>
    public class InformationSourceData
    {
        private readonly InformationSourceInfo _informationSourceInfo;
        private readonly DateTime _creationTimestamp;

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationSourceData"/> class.
        /// </summary>
        /// <param name="informationSourceInfo">The information source info.</param>
        /// <param name="creationTimestamp">Time and date when the information source was added.</param>
        public InformationSourceData(
            InformationSourceInfo informationSourceInfo,
            DateTime creationTimestamp)
        {
            _informationSourceInfo =
                informationSourceInfo ?? throw new ArgumentNullException(nameof(informationSourceInfo));
            _creationTimestamp = creationTimestamp;
        }

        /// <summary>
        /// Gets the ID of the information source.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        public Guid Id => InformationSourceInfo.Id;

        /// <summary>
        /// Gets the information source info.
        /// </summary>
        /// <value>
        /// The information source info.
        /// </value>
        public InformationSourceInfo InformationSourceInfo => _informationSourceInfo;

        /// <summary>
        /// Gets the time and date when the information source was added.
        /// </summary>
        /// <value>
        /// The creation timestamp.
        /// </value>
        public DateTime CreationTimestamp => _creationTimestamp;

        /// <summary>
        /// Overloads rather than overrides Equals, so collections using object equality or
        /// GetHashCode still compare by reference.
        /// </summary>
        public bool Equals(InformationSourceData other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Two entries for the same source count as different if they were added at different
            // times.
            return InformationSourceInfo.Equals(other.InformationSourceInfo) &&
                   CreationTimestamp == other.CreationTimestamp;
        }
    }

    /// <summary>
    /// Represents information of an agent's information source.
    /// </summary>
    public class InformationSourceInfo
    {
        private readonly Guid _id;
        private readonly string _type;
        private readonly string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationSourceInfo"/> class.
        /// </summary>
        /// <param name="id">The information source ID.</param>
        /// <param name="type">The information source type.</param>
        /// <param name="name">The name of the information source.</param>
        public InformationSourceInfo(Guid id, string type, string name)
        {
            _id = id;
            _type = type;
            _name = name;
        }

        /// <summary>
        /// Gets the information source ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        public Guid Id => _id;

        /// <summary>
        /// Gets the information source type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type => _type;

        /// <summary>
        /// Gets the name of the information source.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => _name;

        /// <summary>
        /// Value equality over id, type and name; like InformationSourceData, this does not
        /// override object.Equals or GetHashCode.
        /// </summary>
        public bool Equals(InformationSourceInfo other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // String comparison is ordinal and case-sensitive, and two null names or types compare
            // equal.
            return Id == other.Id &&
                   Type == other.Type &&
                   Name == other.Name;
        }

    }
}
