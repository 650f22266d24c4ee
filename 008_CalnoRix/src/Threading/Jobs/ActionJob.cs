using CalnoRix.Threading.Declarations;

namespace CalnoRix.Threading.Jobs
{
    /// <summary>
    /// A job of a method without arguments (see Runspace.Create).
    /// </summary>
    public class ActionJob : Job
    {
        protected internal ActionJob(Runspace runspace, JobActionMethod method, object tag)
            : base(runspace, method, tag)
        {
        }

        public Job Begin()
        {
            return BeginCore();
        }
    }

    /// <summary>
    /// A job of a method with one argument, given to Begin.
    /// </summary>
    public class ActionJob<T> : Job
    {
        protected internal ActionJob(Runspace runspace, JobActionMethod<T> method)
            : base(runspace, method, null)
        {
        }

        public Job Begin(T arg)
        {
            return BeginCore(new object[] { arg });
        }
    }

    /// <summary>
    /// A job of a method with two arguments, given to Begin.
    /// </summary>
    public class ActionJob<T1, T2> : Job
    {
        protected internal ActionJob(Runspace runspace, JobActionMethod<T1, T2> method)
            : base(runspace, method, null)
        {
        }

        public Job Begin(T1 arg1, T2 arg2)
        {
            return BeginCore(new object[] { arg1, arg2 });
        }
    }
}
