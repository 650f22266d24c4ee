namespace System
{
    using System.Reflection;

    /// <summary>
    /// An event handler that does not keep its target alive. Two of them are equal when they call
    /// the same method on the same (still living) target, so WeakEvent.Unregister finds the one
    /// that Register added.
    /// </summary>
    public class WeakEventHandler
    {
        private readonly int targetHash;

        public WeakEventHandler(MethodInfo method, object target)
        {
            Method = method;
            Target = new WeakReference(target);
            targetHash = target == null ? 0 : Runtime.CompilerServices.RuntimeHelpers.GetHashCode(target);
        }

        public MethodInfo Method { get; private set; }

        public WeakReference Target { get; private set; }

        public override bool Equals(object obj)
        {
            WeakEventHandler other = obj as WeakEventHandler;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            object target = Target.Target;
            return target != null && ReferenceEquals(target, other.Target.Target) && Method.Equals(other.Method);
        }

        public override int GetHashCode()
        {
            return Method.GetHashCode() ^ targetHash;
        }
    }
}
