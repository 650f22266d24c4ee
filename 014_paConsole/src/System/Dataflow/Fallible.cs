namespace System.Dataflow
{
    /// <summary>
    /// The outcome of a check: a success, or a failure with the message that tells the user why.
    /// </summary>
    public class Fallible
    {
        private Fallible(bool isSuccess, string message)
        {
            IsSuccess = isSuccess;
            Message = message;
        }

        public bool IsSuccess { get; }

        public string Message { get; }

        public static Fallible Success(string message) => new Fallible(true, message);

        public static Fallible Failure(string message) => new Fallible(false, message);
    }
}
