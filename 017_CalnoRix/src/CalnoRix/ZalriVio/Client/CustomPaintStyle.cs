/*
 * Holds an optional drawing style for a record (header, text, image, machine record and a free
 * tag), and a painter that never supplies or stores one.
 */
using System.Drawing;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A plain property bag: each property reads and writes its backing field directly, with no
    /// validation, so any of them may be null.
    /// </summary>
    public class CustomPaintStyle
    {
        private string _header;
        private string _text;
        private Image _image;
        private paRecord _machine;
        private object _tag;

        public CustomPaintStyle()
        {
        }

        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public paRecord Machine
        {
            get { return _machine; }
            set { _machine = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
    }

    public class DefaultRecordsCustomPaint : IRecordsCustomPaint
    {
        public DefaultRecordsCustomPaint()
        {
        }

        /// <summary>
        /// The type has no fields, so this one shared instance can serve every caller.
        /// </summary>
        public static readonly DefaultRecordsCustomPaint Default = new DefaultRecordsCustomPaint();

        public CustomPaintStyle GetPaintStyle(paRecord record)
        {
            // Null means there is no custom style, whatever record is passed in.
            return null;
        }

        public void SetPaintStyle(paRecord record, CustomPaintStyle style)
        {
        }
    }
}
