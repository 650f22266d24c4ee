using System.Drawing;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Gives the icon of an instruction or a procedure; null when there is none.
    /// </summary>
    public interface IInstructionImageProvider
    {
        Image GetInstructionImage(string sInstructionId);

        Image GetProcedureImage(string sProcedureId);

        Image GetAnyImage(int iType, string sId);

        Image GetAnyImage(InstructionType eType, string sId);

        /// <summary>
        /// True when the provider holds an image of its own for the instruction.
        /// </summary>
        bool HasImage(string sInstructionId);
    }
}
