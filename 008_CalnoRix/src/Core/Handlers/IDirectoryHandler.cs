namespace CalnoRix.Core.Handlers
{
    public interface IDirectoryHandler
    {
        bool IsExist(string path);
    }
}
