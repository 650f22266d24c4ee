using System;
using System.Windows.Forms;

namespace CalnoRix.General
{   
    //! Holds and distributes information about application loading progress
    /*!
            \ingroup CalnoRixCommonLIB
            \brief Holds and distributes information about application loading progress
    */    
    public static class ApplicationLoadInformation
    {
        ///<exclude/>
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger("ApplicationLoadInformation");
        //! defines an event called after change of info
        /*! Occurs after setting text or category while a loading text is set. The handler can be used to display the loading information text*/
        public static event EventHandler<LoadingInfoChangedEventArgs> LoadingInfoChanged;
        //! Occurs when the splash screen was closed and the GUI of the main executable assembly is shown.
        /*! This event can be used to update a specific GUI part or to move the splash screen to the current screen or maximize the progress bar*/
        public static event EventHandler SplashScreenClosedEvent;
        /// <summary>
        /// Category and Text are written through these fields directly. Their private setters are
        /// never used.
        /// </summary>
        private static string _category;
        //! category of loading part, whitch is currently executing - static property
        /*! Getting and setting the value of the loading part category*/
        public static string Category
        {
            get
            {
                return _category;
            }
            private set
            {
                _category = value;
            }
        }
        private static string _text;
        //! current loading information text - static property
        /*! The text is set by SetText or SetInfo, which fire the LoadingInfoChanged event*/
        public static string Text
        {
            get
            {
                return _text;
            }
            private set
            {
                _text = value;
            }
        }
        //! used to set the category of loading progress
        /*!
            Sets the category of the current loading information and call the ApplicationLoadInformation.LoadingInfoChanged event
                \param category current category of the loading part
        */        
        public static void SetCategory(string category)
        {
            _category = category;
            // The text is cleared, so the event fired below reaches no handler until SetText or
            // SetInfo supplies new text. Only the log line shows the category change.
            _text = null;
            FireLoadingInfoChanged();
        }
        //! sets the text of displayed loading information
        /*!
            Use this method to change the text of loading information and
            at the same time call the ApplicationLoadInformation.LoadingInfoChanged event
                \param text to be displayed at the loading progress bar
                \param url an arror icon will be hown on text and this url will be opened if the user clicked here
        */
        public static void SetText(string text, string url = "") {
            // The url defaults to an empty string, which means the loading text is not clickable.
            _text = text;
            FireLoadingInfoChanged(url);
        }
        //! set category and text in one call -> using FireLoadingInfoChanged once
        public static void SetInfo(string category, string text)
        {
            _category = category;
            _text = text;
            FireLoadingInfoChanged();
        }        
        /// <summary>
        /// The log line is written on every call. Handlers are called only when there is a
        /// subscriber and Text is not null.
        /// </summary>
        private static void FireLoadingInfoChanged(string url="")
        {
            log.DebugFormat("{0} : {1}", Category, Text);
            if (LoadingInfoChanged != null)
            {
                if (Text != null)
                {
                    // The sender is always null because the class is static. SetCategory and
                    // SetInfo always pass an empty url.
                    LoadingInfoChanged(null, new LoadingInfoChangedEventArgs
                    {
                        Text = Text,
                        Url = url
                    });
                }
            }
        }

        //! Fires the SplashScreenClosedEvent and can be handled to move the splash screen to the current screen or maximize the progress bar
        /*!
                    This methods should be called after executing the splash screen Close method.
        */
        public static void FireSplashScreenClosedEvent()
        {
            if (SplashScreenClosedEvent != null)
            {
                // Handlers receive null for both sender and EventArgs, so they must not read the
                // event arguments.
                SplashScreenClosedEvent(null, null);
            }
        }
    }
}
