/*
 * Holds event-search definitions and loads or saves a collection of them as XML through
 * SecureStream readers and writers. Each definition has a code, a caption, an image path or image
 * bytes, a base URL and URL property parts. When asked, Load also reads each item's image from
 * disk and stores it as PNG bytes in bEventSearchImage. GetImageFromByteArr later rebuilds an
 * Image from those bytes, so they must be loaded or received first. EventSearchResponse carries a
 * list of items and a base URL for transport.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using libSecureStream;



namespace UserManagement.EventSearcher
{
#region DataContract
    [DataContract]
    public class EventSearchCollection : Collection<EventSearchItem>
    {
        #region Members
        private static readonly ILog s_oLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _sEventSearchServiceBaseUrl;
        #endregion //Members
        #region Properties

        /// <summary>
        /// XmlSerializer writes only the items of a collection type, so Save does not write this
        /// URL and Load does not restore it.
        /// </summary>
        public string sEventSearchServiceBaseUrl
        {
            get { return _sEventSearchServiceBaseUrl; }
            set { _sEventSearchServiceBaseUrl = value; }
        }
        #endregion //Properties
        #region Public Functions
        /// <summary>
        /// Returns null when the path is null, empty or missing. Any failure in reading,
        /// deserializing or loading an image is rethrown wrapped in a general Exception.
        /// </summary>
        public static EventSearchCollection Load(string filePath, bool loadImage)
        {
            EventSearchCollection result = null;

            try
            {
                // This check comes before any reading, so a missing file yields null and a warning
                // rather than an exception.
                if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {

                    s_oLog.Warn("Event searcher file is not exist.");

                    return null;
                }

                result = new EventSearchCollection();


                XmlSerializer oSerializer = new XmlSerializer(typeof(EventSearchCollection));
                StreamReader oStreamReader = SecureStream.GetStreamReader(filePath);

                result = (EventSearchCollection)oSerializer.Deserialize(oStreamReader);
                oStreamReader.Close();

                if (result != null)
                {
                    s_oLog.Debug("oEventSearchCollection is not null");

                    foreach (EventSearchItem oEventSearch in result)
                    {
                        // With loadImage true, each item's image is read from
                        // sEventSearchImagePath. The first failure aborts the whole load, because
                        // it is wrapped here and then wrapped again by the outer catch.
                        if (loadImage)
                        {
                            try
                            {
                                oEventSearch.bEventSearchImage = oEventSearch.LoadImageFromPath();
                            }
                            catch (Exception innerEx)
                            {
                                throw new Exception("Failed to load EventSearch image.", innerEx);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during load URLInfoCollection", ex);
            }

            return result;
        }

        /// <summary>
        /// Overwrites the file at sPath, since append is false, with this collection as XML. Every
        /// exception is caught and dropped, so the caller gets no sign that a save failed.
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                XmlSerializer oSerializer = new XmlSerializer(this.GetType());
                StreamWriter oStreamWriter = SecureStream.GetStreamWriter(sPath, false );

                oSerializer.Serialize(oStreamWriter, this);
                oStreamWriter.Close();
            }
            catch (Exception)
            {
            }
        }

        #endregion //Public Functions
    }
    /// <summary>
    /// Carries the items as a plain list together with the service base URL, which the XML file
    /// form of the collection does not keep.
    /// </summary>
    [DataContract]
    public class EventSearchResponse
    {
        private List<EventSearchItem> _oEventSearch;
        private string _sEventSearchServiceBaseUrl;
        [DataMember]
        public List<EventSearchItem> oEventSearch { get { return _oEventSearch; } set { _oEventSearch = value; } }
        [DataMember]
        public string sEventSearchServiceBaseUrl { get { return _sEventSearchServiceBaseUrl; } set { _sEventSearchServiceBaseUrl = value; } }
    }
    [DataContract]
    public class EventSearchItem
    {
        private string _sEventSearchCode;
        private string _sEventSearchCapture;
        private string _sEventSearchImagePath;
        private byte[] _bEventSearchImage;
        private string _sBaseURL;
        private EventSearchUrlProperty[] _lProperties;
        [DataMember]
        public string sEventSearchCode
        {
            get { return _sEventSearchCode; }
            set { _sEventSearchCode = value; }
        }
        [DataMember]
        public string sEventSearchCapture
        {
            get { return _sEventSearchCapture; }
            set { _sEventSearchCapture = value; }
        }
        [DataMember]
        public string sEventSearchImagePath
        {
            get { return _sEventSearchImagePath; }
            set { _sEventSearchImagePath = value; }
        }
        /// <summary>
        /// Filled by Load when loadImage is true, or set by the sender. GetImageFromByteArr reads
        /// it.
        /// </summary>
        [DataMember]
        public byte[] bEventSearchImage
        {
            get { return _bEventSearchImage; }
            set { _bEventSearchImage = value; }
        }
        [DataMember]
        public string sBaseURL
        {
            get { return _sBaseURL; }
            set { _sBaseURL = value; }
        }
        [DataMember]
        public EventSearchUrlProperty[] lProperties
        {
            get { return _lProperties; }
            set { _lProperties = value; }
        }
        /// <summary>
        /// Reads the image file at sEventSearchImagePath and copies it into a new Bitmap. Returns
        /// it encoded as PNG bytes, whatever the source format. A missing or unreadable file throws
        /// from Image.FromFile.
        /// </summary>
        public byte[] LoadImageFromPath()
        {
            byte[] imageBytes = null;
            using(Image img = new Bitmap(System.Drawing.Image.FromFile(this.sEventSearchImagePath)))
            using (MemoryStream oStream = new MemoryStream())
            {
                img.Save(oStream, ImageFormat.Png);
                imageBytes = oStream.ToArray();
                oStream.Close();
            }
            return imageBytes;
        }
        /// <summary>
        /// Get CU Event Icon from byte array that was sent from Middleware
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Image GetImageFromByteArr()
        {
            System.Drawing.Image oEventSearchImage = null;

            // bEventSearchImage must be set, because a null array makes the MemoryStream
            // constructor throw.
            using (MemoryStream oStream = new MemoryStream(this.bEventSearchImage))
            {
                oEventSearchImage = System.Drawing.Image.FromStream(oStream);
                oStream.Close();
            }
            return oEventSearchImage;
        }
    }
    [DataContract]
    public class EventSearchUrlProperty
    {
        private string _sPropertyCode;
        private string _sURLPart;        
        [DataMember]
        public string sPropertyCode
        {
            get { return _sPropertyCode; }
            set { _sPropertyCode = value; }
        }
        [DataMember]
        public string sURLPart
        {
            get { return _sURLPart; }
            set { _sURLPart = value; }
        }
    }
#endregion //DataContract
}
