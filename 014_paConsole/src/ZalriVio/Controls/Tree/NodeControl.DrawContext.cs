using System.Drawing;
using System.Drawing.Design;
using ZalriVio.Controls.Tree.NodeControls;

namespace ZalriVio.Controls.Tree
{
	public partial struct DrawContext
	{
		private Graphics _graphics;
		private Rectangle _position;
		private Font _font;
		private bool _drawFocus;
		private bool _enabled;

		/// <summary>
		/// The graphics object to be used
		/// </summary>
		public Graphics Graphics
		{
			// DrawContext is a struct, so these setters change only the copy they are called on;
			// the caller's copy keeps its old values.
			get
			{
				return _graphics;
			}
			set
			{
				_graphics = value;
			}
		}

		/// <summary>
		/// The cell bounds
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				// Bounds is backed by the _position field.
				return _position;
			}
			set
			{
				_position = value;
			}
		}

		/// <summary>
		/// The font that should be used
		/// </summary>
		public Font Font
		{
			get
			{
				return _font;
			}
			set
			{
				_font = value;
			}
		}

		/// <summary>
		/// The draw selection mode, see also <see cref="Tree.DrawSelectionMode"/>
		/// for more information
		/// </summary>
		public DrawSelectionMode DrawSelection
		{
			get
			{
				return _drawSelection;
			}
			set
			{
				_drawSelection = value;
			}
		}

		/// <summary>
		/// True, if this item does have the focus
		/// </summary>
		public bool DrawFocus
		{
			get
			{
				return _drawFocus;
			}
			set
			{
				_drawFocus = value;
			}
		}

		/// <summary>
		/// Gets or sets the node control whose editor is currently active
		/// </summary>
		public NodeControl CurrentEditorOwner
		{
			get
			{
				return _currentEditOwner;
			}
			set
			{
				_currentEditOwner = value;
			}
		}

		/// <summary>
		/// Undocumented flag, stored and returned unchanged like the other properties.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}
	}
}
