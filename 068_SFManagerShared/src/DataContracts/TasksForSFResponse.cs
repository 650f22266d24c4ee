/*
 * Holds the TaskInfo list that GetTasksForSF returns; the constructor starts it empty, so adding
 * needs no null check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SFDataContracts;
using System.Xml.Serialization;


namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class TasksForSFResponse
    {
        public TasksForSFResponse()
        {
            tasks = new List<TaskInfo>();
        }
        public List<TaskInfo> tasks { set; get; }

    }


    
}
