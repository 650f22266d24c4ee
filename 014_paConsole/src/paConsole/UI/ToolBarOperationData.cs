namespace paConsole.UI
{
    /// <summary>
    /// One toolbar operation: whether it is allowed now, and its state (Tag, for example a toggle's
    /// bool). Changing either raises the matching event of the collection that holds it.
    /// </summary>
    public class ToolBarOperationData<T> where T : struct
    {
        private readonly ToolBarOperationCollection<T> _owner;
        private bool _allowed = true;
        private object _tag;

        internal ToolBarOperationData(ToolBarOperationCollection<T> owner, T operationType)
        {
            _owner = owner;
            OperationType = operationType;
        }

        public T OperationType { get; private set; }

        public bool Allowed
        {
            get { return _allowed; }
            set
            {
                if (_allowed == value) return;
                _allowed = value;
                _owner.OnAllowedChanged(this);
            }
        }

        /// <summary>
        /// Invokes this operation through its collection.
        /// </summary>
        public void Invoke()
        {
            _owner.InvokeOperation(OperationType);
        }

        public object Tag
        {
            get { return _tag; }
            set
            {
                if (Equals(_tag, value)) return;
                _tag = value;
                _owner.OnStateChanged(this);
            }
        }
    }
}
