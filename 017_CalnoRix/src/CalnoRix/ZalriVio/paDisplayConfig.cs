/*
 * Holds display timing and colour settings for process rows: two delays with defaults of 5 and
 * 300, and three colours for new, successfully ended and failed processes. Only the new-or-deleted
 * delay raises evntScreenDelayChanged, and only when its value actually changes.
 */
using System.Drawing;

namespace CalnoRix.ZalriVio
{
	public class paDisplayConfig
	{
		private const int DEFAULT_SCREEN_DELAY_FOR_NEW_OR_DELETED_PROCESSES = 5;
		private const int DEFAULT_SCREEN_DELAY_FOR_FAILED_PROCESSES = 300;

		private int _screenDelayForNewOrDeletedProcesses = DEFAULT_SCREEN_DELAY_FOR_NEW_OR_DELETED_PROCESSES;
		private int _screenDelayForFailedProcesses = DEFAULT_SCREEN_DELAY_FOR_FAILED_PROCESSES;
		private Color _newProcessColor = Color.LightGoldenrodYellow;
		private Color _succesfulEndedProcessColor = Color.LightSkyBlue;
		private Color _failureEndedProcessColor = Color.OrangeRed;
		
		public event Servers.dlgGeneral evntScreenDelayChanged;
		
		/// <summary>
		/// DEFAULT VALUE = 5 
		/// </summary>
		public int iScreenDelayForNewOrDeletedProcesses
		{
			get => _screenDelayForNewOrDeletedProcesses;
			set
			{
				// Assigning the current value returns early, so subscribers are never told of a
				// change that did not happen.
				if (_screenDelayForNewOrDeletedProcesses == value)
				{
					return;
				}

				_screenDelayForNewOrDeletedProcesses = value;
				// The null check skips the call when no handler is subscribed.
				if (evntScreenDelayChanged != null)
				{
					evntScreenDelayChanged();
				}
			}
		}

		/// <summary>
		/// DEFAULT VALUE = 300 
		/// </summary>
		public int iScreenDelayForFailedProcesses
		{
			get => _screenDelayForFailedProcesses;
			// Changing this delay notifies no one; code that relies on it sees the new value only
			// on its next read.
			set => _screenDelayForFailedProcesses = value;
		}


		/// <summary>
		/// DEFAULT VALUE = LightGoldenrodYellow 
		/// </summary>
		public Color oNewProcessColor
		{
			get => _newProcessColor;
			set => _newProcessColor = value;
		}

		/// <summary>
		/// DEFAULT VALUE = LightSkyBlue
		/// </summary>

		public Color oSuccesfulEndedProcessColor
		{
			get => _succesfulEndedProcessColor;
			set => _succesfulEndedProcessColor = value;
		}

		/// <summary>
		/// DEFAULT VALUE = OrangeRed
		/// </summary>
		public Color oFailureEndedProcessColor
		{
			get => _failureEndedProcessColor;
			set => _failureEndedProcessColor = value;
		}

		/// <summary>
		/// Each read returns a new instance holding the field-initialiser defaults, with no event
		/// handlers attached.
		/// </summary>
		public static paDisplayConfig DefaultDisplayConfg
		{
			get
			{
				paDisplayConfig ans = new paDisplayConfig();
				return ans;
			}
		}
	}
}
