/*
 * Pairs a success flag with optional typed data; both are fixed by the constructor.
 */
namespace AwsCollector.Workspaces.Models
{
    public class ExtendedSdkResponse<TDataType>
    {
        /// <summary>
        /// Omitting data leaves Data at default, which is null for reference types.
        /// </summary>
        public ExtendedSdkResponse(bool success, TDataType data = default(TDataType))
        {
            Success = success;
            Data = data;
        }
        
        public bool Success { get; }
        public TDataType Data { get; }
    }
}
