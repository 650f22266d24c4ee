/*
 * Keeps one current text per key and raises NotificationChanged whenever a key's text is added,
 * changed or removed. SetNotification is the entry point for changes: an empty text routes to
 * DeleteNotification, and a text equal to the stored one raises nothing. Dictionary access and the
 * creation of Instance share one static lock, and the event is raised only after that lock is
 * released.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Client
{
    public class NotificationLableFactory
    {
        #region singelton
        private static NotificationLableFactory __instance = null;
        /// <summary>
        /// The constructor is public, so instances besides Instance can be made; they share the
        /// static lock but each has its own dictionary and event.
        /// </summary>
        public NotificationLableFactory()
        {
           
        }
        private static object __singletonLockObject = new object();
        public static NotificationLableFactory Instance
        {
            get
            {
                lock (__singletonLockObject)
                {
                    if (__instance == null)
                    {
                        __instance = new NotificationLableFactory();
                    }
                    return __instance;
                }
            }
        }
        #endregion

        public event EventHandler<NotificationLableEventArgs> NotificationChanged;
        
        private void OnNotificationLableArgs(NotificationLableEventArgs e)
        {
            if (NotificationChanged != null)
                NotificationChanged(this, e);
        }

        /// <summary>
        /// Holds the same args objects that are passed to handlers and returned by
        /// TryGetNotificaton, so later text changes are visible through references taken earlier.
        /// </summary>
        private Dictionary<string, NotificationLableEventArgs> notificationEventArgsDictionary = new Dictionary<string, NotificationLableEventArgs>();

        public void SetNotification(string key, string text)
        {   
            if (string.IsNullOrEmpty(key))
                return;

            try
            {


                if (string.IsNullOrEmpty(text))
                {
                    DeleteNotification(key);
                }
                else
                {
                    NotificationLableEventArgs notificationEventArgs = null;
                    lock (__singletonLockObject)
                    {
                        if (!notificationEventArgsDictionary.TryGetValue(key, out notificationEventArgs))
                        {
                            notificationEventArgs = new NotificationLableEventArgs();
                            notificationEventArgs.Key = key;
                            notificationEventArgs.Text = text;
                            notificationEventArgsDictionary[key] = notificationEventArgs;
                        }
                        else
                        {
                            // string.Compare uses a culture-sensitive comparison; a match counts
                            // as no change and returns before any event is raised.
                            if(string.Compare(notificationEventArgs.Text, text) == 0)
                            {
                                return;
                            }
                            notificationEventArgs.Text = text;
                        }
                    }
                    // Raised outside the lock; an exception from a handler is caught below and
                    // logged instead of reaching the caller.
                    OnNotificationLableArgs(notificationEventArgs); 
                }
            }
            catch(Exception ex)
            {
                ZalriVioStore.Log.Error("Error occurred while changing notifications..", ex);
            }
        }

        private void DeleteNotification(string key)
        {
            NotificationLableEventArgs notificationEventArgs;
            lock (__singletonLockObject)
            {
                if (!notificationEventArgsDictionary.TryGetValue(key, out notificationEventArgs))
                {
                    return;
                }
                bool removed = notificationEventArgsDictionary.Remove(key);
            }

            // The removed object keeps its key but gets a null Text, which is how handlers can
            // tell a removal from a change; a key that is not present raises nothing.
            notificationEventArgs.Text = null;
            OnNotificationLableArgs(notificationEventArgs);
        }

        /// <summary>
        /// Returns the stored object itself; a null or empty key gives false with e set to null.
        /// </summary>
        public bool TryGetNotificaton(string key, out NotificationLableEventArgs e)
        {
            e = null;
            if (string.IsNullOrEmpty(key))
                return false;

            lock (__singletonLockObject)
            {
                return notificationEventArgsDictionary.TryGetValue(key, out e);
            }
        }
        
    }
    public class NotificationLableEventArgs : EventArgs
    {
        string key;
        string text;

        public NotificationLableEventArgs()
        {

        }
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
