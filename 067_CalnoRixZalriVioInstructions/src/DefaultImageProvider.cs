using System.Drawing;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A default image provider.
    /// </summary>
    public class DefaultImageProvider : IInstructionImageProvider
    {
        /// <summary>
        /// Gets the instruction image.
        /// </summary>
        /// <param name="sInstructionId">The instruction id.</param>
        /// <returns></returns>
        public Image GetInstructionImage(string sInstructionId)
        {
            // Every lookup in this provider returns null, so callers must treat null as "no image"
            // and never as an error.
            return null;
        }

        /// <summary>
        /// Gets the procedure image.
        /// </summary>
        /// <param name="sProcedureId">The procedure id.</param>
        /// <returns></returns>
        public Image GetProcedureImage(string sProcedureId)
        {
            return null;
        }

        /// <summary>
        /// This provider holds no images.
        /// </summary>
        public bool HasImage(string sInstructionId)
        {
            return false;
        }

        /// <summary>
        /// Gets the any image.
        /// </summary>
        /// <param name="iType">Type of the i.</param>
        /// <param name="sId">The s id.</param>
        /// <returns></returns>
        public Image GetAnyImage(int iType, string sId)
        {
            return null;
        }

        /// <summary>
        /// Gets the any image.
        /// </summary>
        /// <param name="eType">Type of the e.</param>
        /// <param name="sId">The s id.</param>
        /// <returns></returns>
        public Image GetAnyImage(InstructionType eType, string sId)
        {
            return null;
        }
    }
}
