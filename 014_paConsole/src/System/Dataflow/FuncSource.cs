namespace System.Dataflow
{
    /// <summary>
    /// A source whose value is computed by a function each time it is read or delivered.
    /// </summary>
    public class FuncSource<T> : Source<T>
    {
        private readonly Func<T> _func;

        public FuncSource(Func<T> func)
        {
            _func = func;
        }

        public override T Value => _func();
    }
}
