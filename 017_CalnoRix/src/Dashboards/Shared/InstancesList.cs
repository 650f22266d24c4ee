/*
 * Models a named list of controller instances, identified by a Guid and keyed by instance name, as
 * stored in the computer and share collections of ControllersInstancesList. GetKey returns the Id
 * as a string, so those collections index lists by Id. The Instances property, AddInstance,
 * RemoveInstance and ClearInstances all take a private lock object. Only changes to Name raise
 * PropertyChanged; Id and the instance collection change silently.
 */
using CalnoRix.Collections;
using CalnoRix.Configuration;
using System;
using System.ComponentModel;

namespace Dashboards.Shared
{
    public class InstancesList : IKeyedItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Each read returns a new list whose Id is Guid.Empty, while the constructor gives every
        /// new list a fresh Guid.
        /// </summary>
        public static InstancesList Default
        {
            get
            {
                return new InstancesList{ Name = "Default List", Id = Guid.Empty };
            }
        }

        #region Publics
        public InstancesList()
        {
            _instances = new KeyedConfigurationCollection<ControllerInstance>();
            Name = "New List";
            Id = Guid.NewGuid();
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Assigning the same name again is ignored, so no change notification is raised
                // for it.
                if (_name == value) { return; }
                _name = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        public Guid Id
        {
            get { return _listId; }
            set { _listId = value; }
        }

        public KeyedConfigurationCollection<ControllerInstance> Instances
	    {
            get
            {
                lock (_mDataConfigInstances)
                {
                    return _instances;
                }
            }
            set
            {
                lock (_mDataConfigInstances)
                {
                    if (_instances != null)
                        _instances = value;
                }
            }
	    }

        public event PropertyChangedEventHandler PropertyChanged;
 
        /// <summary>
        /// Instances are keyed by name, so adding a name already present leaves the list unchanged
        /// and returns false; the check and the add happen inside the same lock.
        /// </summary>
        public bool AddInstance(string uniqueName)
        {
            lock (_mDataConfigInstances)
            {
                if (!Instances.ContainsKey(uniqueName))
                {
                    Instances.Add(new ControllerInstance(uniqueName));

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the name is not present and true after removing it.
        /// </summary>
        public bool RemoveInstance(string uniqueName)
        {
            lock (_mDataConfigInstances)
            {
                if (Instances.ContainsKey(uniqueName))
                {
                    Instances.Remove(uniqueName);

                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
           return Name;
        }

        /// <summary>
        /// Copies the current instances into an array before iterating, then writes each one into
        /// the new list's collection under its Name. The fresh Guid given by the constructor is
        /// then replaced by this list's Id, so the clone has the same key as the original.
        /// </summary>
        public InstancesList Clone()
        {
            InstancesList list = new InstancesList();
            ControllerInstance[] array = new ControllerInstance[Instances.Count];
            Instances.Values.CopyTo(array, 0);
            foreach (var vCtrl in array)
            {
                list.Instances[vCtrl.Name] = vCtrl;
            }
            list.Name = Name;
            list.Id = Id;
            return list;
        }
        #endregion Publics

        /// <summary>
        /// Key used by the computer and share collections and by CheckIfExist's keyed lookup.
        /// </summary>
        public string GetKey()
        {
            return Id.ToString();
        }

        /// <summary>
        /// Empties the collection in place under the lock rather than replacing it.
        /// </summary>
        public void ClearInstances()
        {
            lock (_mDataConfigInstances)
            {
                _instances.Clear();
            }
        }

        #region Privates
        private string _name;
        private Guid _listId;

        private object _mDataConfigInstances = new object();
        private KeyedConfigurationCollection<ControllerInstance> _instances = new KeyedConfigurationCollection<ControllerInstance>();
        #endregion Privates
    }
}
