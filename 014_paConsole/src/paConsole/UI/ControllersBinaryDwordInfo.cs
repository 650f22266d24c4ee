namespace paConsole.UI
{
    /// <summary>
    /// The Tag of the controllers toolbar's BinaryDword operation: how the registry views show
    /// binary values (as a string or as bytes) and DWORD values (in hex or in decimal).
    /// </summary>
    public class ControllersBinaryDwordInfo
    {
        public bool IsShowBinaryValueAsString { get; set; }
        public bool IsShowDwordValueAsHex { get; set; }
    }
}
