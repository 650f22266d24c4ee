/*
 * Carries per-step loop control flags and caller state through a traversal.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class TraversialLoopContext
    {
        public TraversialLoopContext() { }

        public bool IsCancelled { get; private set; }

        public bool Skip { get; internal set; }

        public object State { get; set; }

        /// <summary>
        /// Once set, IsCancelled has no public way back to false.
        /// </summary>
        public void Break()
        {
            IsCancelled = true;
        }

        /// <summary>
        /// Nothing shown here resets Skip. Only internal code can clear it.
        /// </summary>
        public void Continue()
        {
            Skip = true;
        }
    }
}
