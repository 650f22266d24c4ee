/*
 * Opens a stream for a connection string and tests whether its target exists.
 */
using System.IO;

namespace CalnoRix.FSData {
    public interface IStreamFactory {
        Stream OpenStream (string connectionString);

        bool CheckExistance (string connectionString);
    }
}
