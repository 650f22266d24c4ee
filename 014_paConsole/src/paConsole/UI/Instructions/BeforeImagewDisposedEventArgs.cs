/*
 * Event data that pairs an instruction id with an Image. The constructor stores both through
 * settable properties. Nothing here copies or disposes the image; it stays owned by whoever raised
 * the event.
 */
using System;
using System.Drawing;
using CalnoRix.ZalriVio.Instructions;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Common;
using CalnoRix.General;
using System.Management;
using ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Analytic;

namespace paConsole.UI.Instructions
{
    public class BeforeImagewDisposedEventArgs : EventArgs
    {
        private string _instructionId;
        private Image _img;

        /// <summary>
        /// Both values are assigned through the property setters, so handlers may also replace them
        /// later.
        /// </summary>
        public BeforeImagewDisposedEventArgs(string instructionId, Image image)
        {
            this.InstructionId = instructionId;
            this.Img = image;
        }

        public string InstructionId
        {
            get
            {
                return _instructionId;
            }
            set
            {
                _instructionId = value;
            }
        }

        public Image Img
        {
            get
            {
                return _img;
            }
            set
            {
                _img = value;
            }
        }
    }
}
