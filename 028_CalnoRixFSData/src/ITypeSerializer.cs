/*
 * Converts values to and from bytes, reading from a stream or from an array at an offset, and
 * measures field lengths.
 */
using System.IO;

namespace CalnoRix.FSData {
    public interface ITypeSerializer {
        byte[] GetBytes (object obj, IContext context);
        object GetObject (Stream stream, IContext context);
        object GetObject (byte[] data, IContext context, int start);

        int GetFieldLength (Stream stream, IContext context);
    }
}
