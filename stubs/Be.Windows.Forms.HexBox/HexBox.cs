// Stands in for the hex editor control (namespace Be.Windows.Forms): HexBox shows the bytes of its byte
// provider as hex pairs, BytesPerLine to a line, on a multiline TextBox, and writes the pairs a user types
// back into the provider; DynamicByteProvider keeps the bytes in a growable list.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Be.Windows.Forms
{
    /// <summary>The bytes a HexBox shows and edits.</summary>
    public interface IByteProvider
    {
        long Length { get; }
        byte ReadByte(long index);
        void InsertBytes(long index, byte[] bs);
        void DeleteBytes(long index, long length);
        event EventHandler Changed;
    }

    /// <summary>The bytes of a DynamicByteProvider.</summary>
    public class ByteCollection : List<byte>
    {
        public ByteCollection(IEnumerable<byte> bytes) : base(bytes) { }
        public byte[] GetBytes() => ToArray();
    }

    /// <summary>Bytes held in memory, which grow and shrink as they are edited.</summary>
    public class DynamicByteProvider : IByteProvider
    {
        public DynamicByteProvider(byte[] data) { Bytes = new ByteCollection(data); }
        public ByteCollection Bytes { get; }
        public long Length => Bytes.Count;
        public event EventHandler Changed;
        public byte ReadByte(long index) => Bytes[(int)index];
        public void InsertBytes(long index, byte[] bs) { Bytes.InsertRange((int)index, bs); Changed?.Invoke(this, EventArgs.Empty); }
        public void DeleteBytes(long index, long length) { Bytes.RemoveRange((int)index, (int)length); Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>A hex view of a byte provider's bytes that the user can edit.</summary>
    public class HexBox : TextBox
    {
        private IByteProvider _provider;
        private bool _showing;

        public HexBox() { Multiline = true; ScrollBars = ScrollBars.Vertical; }

        public int BytesPerLine { get; set; } = 16;
        public bool UseFixedBytesPerLine { get; set; }
        public bool LineInfoVisible { get; set; }
        public Color LineInfoForeColor { get; set; }
        public Color ShadowSelectionColor { get; set; }
        public bool StringViewVisible { get; set; }
        public bool VScrollBarVisible { get; set; }

        public IByteProvider ByteProvider
        {
            get { return _provider; }
            set
            {
                if (_provider != null) _provider.Changed -= ProviderChanged;
                _provider = value;
                if (_provider != null) _provider.Changed += ProviderChanged;
                ShowBytes();
            }
        }

        private void ProviderChanged(object sender, EventArgs e) => ShowBytes();

        private void ShowBytes()
        {
            StringBuilder text = new StringBuilder();
            for (long i = 0; _provider != null && i < _provider.Length; i++)
                text.Append(_provider.ReadByte(i).ToString("X2")).Append(i % BytesPerLine == BytesPerLine - 1 ? Environment.NewLine : " ");
            _showing = true;
            try { Text = text.ToString().TrimEnd(); }
            finally { _showing = false; }
        }

        /// <summary>Writes the complete hex pairs the user typed back into the provider.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_showing || _provider == null) return;
            string hex = new string(Text.Where(Uri.IsHexDigit).ToArray());
            byte[] bytes = Enumerable.Range(0, hex.Length / 2).Select(i => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber)).ToArray();
            _provider.Changed -= ProviderChanged;
            try { _provider.DeleteBytes(0, _provider.Length); _provider.InsertBytes(0, bytes); }
            finally { _provider.Changed += ProviderChanged; }
        }
    }
}
