using System;

namespace CalnoRix.General
{
    //! passes the text of loading information changed event
    /*!
            \ingroup CalnoRixCommonLIB
            \brief passes the text of loading information changed event
            
            @see ApplicationLoadInformation.LoadingInfoChanged
    */
    public class LoadingInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A new instance is built for every event. Setting Text here does not change
        /// ApplicationLoadInformation.Text.
        /// </summary>
        private string _text;

        //! The displayed loading info text
        /*!
            used to get and set the current displayed text
            \return The loading info text
        */
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// An empty string means no link. ApplicationLoadInformation passes an empty string, never
        /// null, by default.
        /// </summary>
        private string _url;

        //! if a url is defined an arror icon is displayed and if the user clicks this will be opened
        /*!
         * used to set/get if the current loading information text is clickable, so that the url will be opened if the user clicks here
            \return the url if defined
        */
        public string Url
        { 
            get { return _url; }
            set { _url = value; }
        }
    }
}
