/*
 * Sorts grid size-column cells by the numeric size parsed from their text, as a non-generic
 * IComparer. Compare turns each value's ToString() into a float through GetSize and compares the
 * floats. If either value fails to parse, the pair is reported as equal.
 */
using System;
using System.Collections;

namespace CalnoRix.FileMasterUI.Controls
{

	/// <summary>
	/// IComparer compatible class to sort the Grid size column
	/// </summary>
	public class SizeColumnSort:IComparer
	{


		#region	Constructor

		public SizeColumnSort()
		{
		}

			#endregion
		
		#region SIZE Constants

		public static readonly UInt64 GIGA = 1024 * 1024 * 1024;
		public static readonly UInt64 MEGA = 1024 * 1024;
		public static readonly UInt64 KILO = 1024;

		#endregion

		#region	Sort Implementation
		public int Compare(object x, object y)
		{
			try
			{
				float xVal = GetSize(x.ToString());
				float yVal = GetSize(y.ToString());
				return xVal.CompareTo(yVal);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Text holding a '(' is read as a number, one character, then a two-letter unit in
		/// parentheses, and the number is scaled by the matching power of 1024. For "1.5 (GB)", '('
		/// sits at index 4, so the unit is "GB" and the number is "1.5", which gives 1.5 *
		/// 1073741824. Any other unit leaves the number unscaled.
		/// </summary>
		private float GetSize(string str)
		{
			float size;
			int pos1 = str.IndexOf('(');
			if (pos1 != -1)
			{
				string num = str.Substring(pos1 + 1, 2);
				str = str.Substring(0, pos1 - 1);
				size = float.Parse(str);
				if (num == "GB")
					size = size * GIGA;
				else if (num == "MB")
					size = size * MEGA;
				else if (num == "KB")
					size = size * KILO;
			}
			else
			{
				pos1 = str.IndexOf(" ");
				str = str.Substring(0, pos1 - 1);
				size = Convert.ToUInt64(str);
			}
			return size;
		}
		#endregion
	}
}
