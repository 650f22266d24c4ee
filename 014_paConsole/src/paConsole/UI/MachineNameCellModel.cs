/*
 * A Syncfusion grid static cell model that shows string values in upper case and draws with
 * MachineNameCellRenderer.
 */
using Syncfusion.Windows.Forms.Grid;
using System;
using System.Runtime.Serialization;

namespace paConsole.UI
{
    public class MachineNameCellModel : GridStaticCellModel
    {
        /// <summary>
        /// Deserialization constructor that hands the serialized state to the base model.
        /// </summary>
        protected MachineNameCellModel(SerializationInfo info, StreamingContext context) : base(info,context)
        {

        }

        public MachineNameCellModel(GridModel grid)
           : base(grid)
        {

        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new MachineNameCellRenderer(control, this);           
        }

        public override string GetFormattedText(GridStyleInfo style, object value, int textInfo)
        {

            // The as cast gives null for non-string values and for null, so both fall through to
            // the base formatting.
            string s = value as string;           
            if (s != null)
            {
                return  s.ToUpper();
            }
            return base.GetFormattedText(style, value, textInfo);
        }
    }
}
