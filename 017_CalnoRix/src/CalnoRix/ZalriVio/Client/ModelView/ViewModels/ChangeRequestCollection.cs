/*
 * Holds the change requests drained from BufferRequests in three lists: add, update and remove.
 * The constructor creates the lists, and their setters are private.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    public class ChangeRequestCollection
    {
        public List<RecordChangeRequest> AddRequest { get; private set; }

        public List<RecordChangeRequest> UpdateRequest { get; private set; }

        public List<RecordChangeRequest> RemoveRequest { get; private set; }

        public int Count
        {
            get
            {
                // The sum of the three lists.
                return this.AddRequest.Count + this.UpdateRequest.Count + this.RemoveRequest.Count; ;
            }
        }

        public ChangeRequestCollection()
        {
            this.AddRequest = new List<RecordChangeRequest>();
            this.UpdateRequest = new List<RecordChangeRequest>();
            this.RemoveRequest = new List<RecordChangeRequest>();   
        }
    }
}
