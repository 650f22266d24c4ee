namespace HorizonRestProvider
{
    /// <summary>
    /// Outcome of one REST call or one conversion step. Data is meant for use only when IsSuccess
    /// is set; ErrorMessage says why it is not.
    /// </summary>
    public class Result<T>
    {
        public bool IsSuccess { get; set; }
        public T Data { get; set; }
        public string ErrorMessage { get; set; }
    }
}
