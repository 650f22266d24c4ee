/*
 * Data contract describing one node: its Guid, name, template name, a float usage value, when it
 * was last seen and whether it is active. Each serialized property stores its value in an m_ field
 * with a different name, for example Id in m_NodeId and Template in m_TemplateName. A [DataMember]
 * with no Name takes the property's name, so renaming a field leaves the serialized form unchanged
 * but renaming a property does not.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
  
	/// <summary/>
    [DataContract]
    public class NodeInfo
    {
		  /// <summary>
		  /// Values never set keep their defaults: Guid.Empty, null strings, DateTime.MinValue and
		  /// false.
		  /// </summary>
		  private Guid m_NodeId;
		  private string m_NodeName;
		  private string m_TemplateName;
		  /// <summary>
		  /// The explicit zero equals the float default, so a new node reports CurrentUsage 0
		  /// either way.
		  /// </summary>
		  private float m_CurrentUsage = 0;
		  private DateTime m_LastSeen;
		  private bool m_NodeIsActive;


        /// <summary/>
        public NodeInfo()
        {
        }

        /// <summary/>
        [DataMember]
        public Guid Id
        {
            get
            {
                return this.m_NodeId;
            }
            set
            {
                this.m_NodeId = value;
            }
        }

        /// <summary/>
        [DataMember]
        public string Name
        {
            get
            {
                return this.m_NodeName;
            }
            set
            {
                this.m_NodeName = value;
            }
        }

        /// <summary/>
        [DataMember]
        public string Template
        {
            get
            {
                return this.m_TemplateName;
            }
            set
            {
                this.m_TemplateName = value;
            }
        }

        /// <summary/>
        [DataMember]
        public float CurrentUsage
        {
            get
            {
                return this.m_CurrentUsage;
            }
            set
            {
                this.m_CurrentUsage = value;
            }
        }

        /// <summary/>
        [DataMember]
        public DateTime LastSeen
        {
            get
            {
                return this.m_LastSeen;
            }
            set
            {
                this.m_LastSeen = value;
            }
        }

        /// <summary/>
        [DataMember]
        public bool IsActive
        {
            get
            {
                return this.m_NodeIsActive;
            }
            set
            {
                this.m_NodeIsActive = value;
            }
        }

       
    }
}
