/*
 * A plain list of FileDataRow objects that adds no members of its own.
 */
using System.Collections.Generic;

namespace CalnoRix.FSData.Domain
{
    public class FileDataRowCollection: List<FileDataRow>
    {
        public FileDataRowCollection() : base()
        {
        }
    }
}
