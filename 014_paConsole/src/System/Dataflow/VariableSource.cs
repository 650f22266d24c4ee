namespace System.Dataflow
{
    /// <summary>
    /// A source over a variable: it holds the value it was given, and SetValue replaces that value
    /// and delivers it to the subscribers.
    /// </summary>
    public class VariableSource<T> : Source<T>
    {
        private T _value;

        public VariableSource(T value)
        {
            _value = value;
        }

        public override T Value => _value;

        public void SetValue(T value)
        {
            _value = value;
            Deliver();
        }
    }
}
