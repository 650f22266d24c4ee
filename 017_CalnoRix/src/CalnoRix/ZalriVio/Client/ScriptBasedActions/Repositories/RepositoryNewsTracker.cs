/*
 * Counts script items the user has not yet seen for one notification label, and remembers seen
 * items in the registry. Each tracker keeps its pending item ids and the distinct root ids they
 * belong to; the label shows the number of roots. Seen state is one integer per item id under a
 * current-user key, and each tracker type sets its own bits in it. TrackItem adds pending items,
 * MarkAsSeen records and clears them, and Reset clears them.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
  public  class RepositoryNewsTracker
    {
        //  Key: Item ID
        //  Value: bool (Use unknown, may be used in the future due to popularities)
        private Dictionary<string, bool> itemsSeenLaterThanUser = new Dictionary<string, bool>();
        /// <summary>
        /// Distinct roots of the pending items; Count reads this set, so several versions of one
        /// root count once.
        /// </summary>
        private HashSet<string> rootItemsSeenLaterThanUser = new HashSet<string>();
        private object syncRoot = new object();
        /// <summary>
        /// Relative to HKEY_CURRENT_USER. Each value name is an item id and its data holds the
        /// seen-flag bits.
        /// </summary>
        private const string RepositoryNewsTrackerKey = @"Software\CalnoRix\ZalriVio\Preferences\SBA\Tracker";
        /// <summary>
        /// Static, unlike syncRoot, so registry access from all tracker instances is serialised.
        /// </summary>
        private static object lockRoot = new object();

        public RepositoryNewsTracker(string lableKey, SBATrackerType type)
        {
            LableKey = lableKey;
            TrackerType = type;
        }

        /// <summary>
        /// The Key of the notification lable.
        /// </summary>
        public string LableKey { get; private set; }
        /// <summary>
        /// Flag bits this tracker tests and sets in the registry values.
        /// </summary>
        public SBATrackerType TrackerType { get; private set; }

        /// <summary>
        /// Gets a count of new items to the user.
        /// </summary>
        public int Count{ get { return this.rootItemsSeenLaterThanUser.Count; } }
        /// <summary>
        /// Empty ids are ignored, as are items already pending or already marked seen for this
        /// tracker's type. A new version of a root already counted is recorded but changes neither
        /// the count nor the label. Example: tracking A1 and A2 of root A, then B1 of root B, gives
        /// Count 1, 1, 2 and updates the label twice.
        /// </summary>
        public void TrackItem(string rootId, string sbaId)
        {
            if (string.IsNullOrEmpty(rootId) || string.IsNullOrEmpty(sbaId))
            {
                return;
            }

            lock (syncRoot)
            {
                if (itemsSeenLaterThanUser.ContainsKey(sbaId) || !IsNewToUser(sbaId, this.TrackerType))
                {
                    return;
                }

                itemsSeenLaterThanUser[sbaId] = false;

                if (rootItemsSeenLaterThanUser.Contains(rootId))
                {
                    return;
                }

                rootItemsSeenLaterThanUser.Add(rootId);
            }

            NotificationLableFactory.Instance.SetNotification(LableKey, this.Count.ToString());
            FireNotificationsChanged();
        }

        /// <summary>
        /// With nothing pending it returns without raising the event. Otherwise it copies the
        /// pending ids, clears both sets and the label, then records the copied ids in the registry
        /// outside the instance lock.
        /// </summary>
        public void MarkAsSeen()
        {
            List<string> seenItems = null;

            lock (syncRoot)
            {
                if (this.itemsSeenLaterThanUser.Count == 0)
                {
                    return;
                }

                seenItems = new List<string>(itemsSeenLaterThanUser.Keys);
                this.itemsSeenLaterThanUser.Clear();
                this.rootItemsSeenLaterThanUser.Clear();

                NotificationLableFactory.Instance.SetNotification(LableKey, null);
            }

            if (seenItems != null)
            {
                MarkAsSeen(seenItems, this.TrackerType);
            }
            FireNotificationsChanged();
        }

        /// <summary>
        /// Forgets pending items without writing to the registry, so they can be tracked again; the
        /// label is left as it is.
        /// </summary>
        public void Reset()
        {
            lock (syncRoot)
            {
                this.itemsSeenLaterThanUser.Clear();
                this.rootItemsSeenLaterThanUser.Clear();
            }
            FireNotificationsChanged();
        }

        /// <summary>
        /// Returns true when the key does not exist yet or when the item's stored value shares no
        /// bit with the flags; a missing value reads as 0. Any exception makes the item count as
        /// not new.
        /// </summary>
        public static bool IsNewToUser(string item, SBATrackerType flags)
        {
            try
            {
                lock (lockRoot)
                {
                    using (RegistryKey trackerKey = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RepositoryNewsTrackerKey, false))
                    {
                        if (trackerKey == null)
                        {
                            return true;
                        }
                        var state = global::System.Convert.ToInt32(trackerKey.GetValue(item, 0));
                        if(( state & (int)flags )!= 0)
                        {
                            return false;
                        }

                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the key if needed and ORs the type into each item's stored value, keeping the
        /// bits of other types. For example, a stored 1 with a type value of 2 becomes 3. A null
        /// list and empty ids are skipped, and exceptions are swallowed.
        /// </summary>
        public static void MarkAsSeen(IEnumerable<string> items, SBATrackerType type)
        {
            try
            {
                if (items == null)
                {
                    return;
                }

                lock (lockRoot)
                {
                    using (RegistryKey trackerKey = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RepositoryNewsTrackerKey))
                    {
                        foreach (string item in items)
                        {
                            if (string.IsNullOrEmpty(item))
                            {
                                continue;
                            }

                           var state = global::System.Convert.ToInt32(trackerKey.GetValue(item, 0));
                           state |= (int)type;
                            trackerKey.SetValue(item, state);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Carries no data; listeners read Count for the new state.
        /// </summary>
        public event EventHandler NotificationChanged;
        private void FireNotificationsChanged()
        {
            if (this.NotificationChanged != null)
            {
                this.NotificationChanged(this, EventArgs.Empty);
            }
        }
    }
}
