/*
 * Holds one counter value of an incident and turns it into text and a painted cell. The paint
 * style comes from the schema entry for TableName and CounterName, with the renderer default as a
 * fallback. That style sets the number format and the display type. ToString picks either the
 * formatted value or the stored incident text, depending on the stress level. PaintCounter draws
 * that text centred in a cell in the severity colour, and counters compare by Value so they can be
 * sorted.
 */
namespace CalnoRix.ZalriVio.Incidents
{
	using System;
	using System.Drawing;

	using CalnoRix.Common;
	using CalnoRix.ZalriVio.Schema;
	using CalnoRix.ZalriVio.Client;
	using CalnoRix.ZalriVio.Common;
	using global::ZalriVio.Common.Enums;

	public class IncidentValueCounter : IComparable
	{
		#region Public Properties

		public float Value { get; set; }

		public string advancedIncidentValue { get; set; }

		public eRecordSeverityLevel RecordStressLevel { get; set; }

		public eSeverityLevel CounterSeverity { get; set; }

		/// <summary>
		/// Gets or sets the name of the table.
		/// </summary>
		/// <value>The name of the table.</value>
		public string TableName { get; set; }

		/// <summary>
		/// Gets or sets the name of the counter.
		/// </summary>
		/// <value>The name of the counter.</value>
		public string CounterName { get; set; }
		#endregion Public Properties

		#region Protected Fields

		/// <summary>
		/// If specified this Paint Style will be used instead of counter's
		/// </summary>
		protected CounterPaintStyle __paintStyle;

		#endregion Protected Fields

		#region Private Properties

		/// <summary>
		/// Recomputed on every access by looking up the schema field, then its "CounterDescriptor"
		/// setting, then that descriptor's paint style. A missing field, descriptor or style falls
		/// back to CounterRenderer.DefaultCounterPaintStyle.
		/// </summary>
		private CounterPaintStyle oPaintStyle
		{
			get
			{
				//First check if there is a value for counter paint style in the schema.
				CounterPaintStyle oPS = null;
				ZalriVioFieldDescriptor oCounter = ZalriVioSchemaFactory.Schema.GetField(TableName, CounterName);
				if (oCounter != null)
				{
					ZalriVio.Client.CounterDescriptor oCounterDescriptor = oCounter.Settings["CounterDescriptor"] as ZalriVio.Client.CounterDescriptor;
					if (oCounterDescriptor != null)
						oPS = oCounterDescriptor.PaintStyle;
				}
				if (oPS == null)
					oPS = CounterRenderer.DefaultCounterPaintStyle;

				return oPS;
			}
		}
		#endregion Private Properties

		#region Public Properties
		public float DisplayValue
		{
			get
			{
				return GetDisplayValue(oPaintStyle.DisplayBy, Value);
			}
		}

		public eCounterDisplayType DisplayType
		{
			get { return oPaintStyle.DisplayType; }
		}

		public string DisplayFormat
		{
			get
			{
				// A null or empty format in the paint style counts as unset, so the general
				// renderer format is used instead.
				if (!string.IsNullOrEmpty(oPaintStyle.NumberFormat))
					return oPaintStyle.NumberFormat;

				return CounterRenderer.GeneralSettings.sNumberFormat;
			}
		}

		public Color SeverityColor
		{
			get
			{
				switch (RecordStressLevel)
				{
					case eRecordSeverityLevel.Info:
						return Color.Lime;
					case eRecordSeverityLevel.Normal:
					case eRecordSeverityLevel.Warning:
						return Color.Orange;
					case eRecordSeverityLevel.Error:
					case eRecordSeverityLevel.Critical:
						return Color.Red;
					case eRecordSeverityLevel.Blackout:
						return Color.Black;
					default:
						return Color.Lime;
				}
			}
		}

		public Font Font
		{
			get { return CounterRenderer.GeneralSettings.oTextFont; }
		}
		#endregion Public Properties

		#region Private Methods

		private float GetDisplayValue(CounterProperties property, float value)
		{
			return Value;
		}

		#endregion Private Methods

		#region Formatting Methods

		//---------------------------------------------------------------------------------


		public string FormatValue(float value)
		{
			// The comparison is case-sensitive, and only an exact match sends the value to the
			// memory-size formatter. Any other format is treated as a numeric format string under
			// invariant culture, so the decimal separator is always a dot.
			if (string.Compare(DisplayFormat, CounterConfig.MemoryNumberFormat, false) == 0)
				return MemorySize.ToMemoryFormat(value);

			return value.ToString(DisplayFormat, System.Globalization.CultureInfo.InvariantCulture);
		}

		//---------------------------------------------------------------------------------
		//	Formats and returns a string representing counter's value.
		//---------------------------------------------------------------------------------
		public override string ToString()
		{
			// A Blackout counter shows its advancedIncidentValue text, which may be null, instead
			// of the number.
			if (RecordStressLevel != eRecordSeverityLevel.Blackout)
				return FormatValue(Value);
			else
				return advancedIncidentValue;
		}

		//---------------------------------------------------------------------------------

		private Color GetBackgroundColor(bool isFirstRecordOfSameObject)
		{
			return isFirstRecordOfSameObject ? Color.FromArgb(252, 252, 252) : Color.White;
		}

		#endregion Formatting Methods

		#region Public Methods

		public void PaintCounter(Graphics graphics, Rectangle bounds)
		{
			string sText = ToString();

			// clears background
			using (SolidBrush oGridBrush = new SolidBrush(GetBackgroundColor(false)))
			{
				// GetBackgroundColor(false) always gives white, so this clears the cell to white
				// before drawing.
				graphics.FillRectangle(oGridBrush, bounds);
			}

			Color forColor = SeverityColor;

			//first find starting point
			PointF oPaintPoint = new PointF();
			oPaintPoint.X = bounds.X;
			oPaintPoint.Y = bounds.Y;
			SizeF oSize = graphics.MeasureString(sText, Font);
			// Centres the text horizontally. Text wider than the cell gives a negative delta, so
			// it starts left of the bounds.
			float fDeltaX = (bounds.Width - oSize.Width);
			oPaintPoint.X += fDeltaX / 2;

			float fHeight = bounds.Height;
			float fDeltaY = (fHeight - oSize.Height);
			float fPaintPointY = oPaintPoint.Y + fDeltaY / 2;

			// Vertical centring is kept only if the text's bottom stays above the cell's bottom.
			// For example, with Y 10 and height 20, text 14 high gives delta 6 and Y 13; since 27
			// is less than 30, it is centred. Text 24 high gives Y 8; since 32 is not below 30,
			// the text stays at Y 10.
			if (fPaintPointY + oSize.Height < bounds.Y + bounds.Height)
				oPaintPoint.Y = fPaintPointY;

			using (SolidBrush oTextBrush = new SolidBrush(forColor))
			{
				graphics.DrawString(sText, Font, oTextBrush, oPaintPoint);
			}
		}
		#endregion Public Methods

		public int CompareTo(object obj)
		{
			// Null or any object that is not a counter compares as smaller, so it sorts before
			// real counters.
			IncidentValueCounter oCounter = obj as IncidentValueCounter;
			if (oCounter == null)
				return 1;
			if (Value > oCounter.Value)
				return 1;
			// If either Value is NaN, both checks fail and the result is -1.
			if (Value == oCounter.Value)
				return 0;
			return -1;
		}
	}
}
