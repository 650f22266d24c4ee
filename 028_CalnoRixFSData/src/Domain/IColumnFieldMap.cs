/*
 * Maps a column to a field: builds its header and converts values each way.
 */
namespace CalnoRix.FSData.Domain {
    public interface IColumnFieldMap {
        FieldHeader CreateHeader ();
        object ReadObject (object field);
        object WriteObject (object column);
    }
}
