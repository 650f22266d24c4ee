/*
 * Plain holder for a pod's id, name and the connection servers listed under it, with no behaviour
 * beyond get and set.
 */
using System.Collections.Generic;

namespace HorizonCommon.HorizonObjects
{
    public class HorizonPodData
    {
        private string id;
        private string name;
        /// <summary>
        /// Not created by the empty constructor, so ConnectionServers stays null until it is
        /// assigned, and readers must allow for null.
        /// </summary>
        private List<string> connectionServers;

        public HorizonPodData()
        {
            
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                this.id = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }
        public List<string> ConnectionServers
        {
            get
            {
                return connectionServers;
            }
            set
            {
                this.connectionServers = value;
            }
        }
    }
}
