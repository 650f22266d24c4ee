/*
 * Pairs a value of type T with a description and an ordering index.
 */
namespace paConsole.UI.ExportConfigUI.Mapper.Interfaces
{
    public interface IEnumMapperModel<T>
    {
        string Description { get; set; }

        int OrderIndex { get; set; }

        T OriginalEntityType { get; set; }
    }
}
