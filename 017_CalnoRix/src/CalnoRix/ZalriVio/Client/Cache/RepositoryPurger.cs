using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Infra;
using CalnoRix.ZalriVio.CommonTypes;
using CalnoRix.ZalriVio.Client.Streaming.Components;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// Repository needs cleaning from invalid data (Assumes FILO order)
    /// </summary>
    /// <typeparam name="T">Type of element in the repository</typeparam>
    public class RepositoryPurger<T> : TickAtATimeTimerBase where T : IComparable<T>,new()
    {
        private readonly ConcurrentDeque<T> m_Repository;
        private readonly IDataValidator<T> m_DataKeysValidator;
        private readonly Action<T> m_OnRemovalAction;

        /// <summary>
        /// The interval is given in seconds and converted to milliseconds for the base timer, e.g.
        /// 30 becomes 30000.
        /// </summary>
        public RepositoryPurger(ConcurrentDeque<T> repository, IDataValidator<T> packetDescriptorValidator, Action<T> onRemovalAction, int intervalSeconds) : base((int)TimeSpan.FromSeconds(intervalSeconds).TotalMilliseconds, log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Cache.RepositoryPurger"))
        {
            m_Repository = repository;
            m_DataKeysValidator = packetDescriptorValidator;
            m_OnRemovalAction = onRemovalAction;
        }
        protected override async Task OnTickAsync(CancellationToken token)
        {
            // Runs on every tick; the token is not passed on, so a purge already under way is not
            // cancelled by it.
            await Repurge(m_Repository, m_DataKeysValidator.IsValid, m_OnRemovalAction);
        }

        private Task Repurge(ConcurrentDeque<T> repository, Func<T, bool> isValid, Action<T> onRemovalAction)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            if (isValid == null)
            {
                throw new ArgumentNullException("isValid");
            }
            if (onRemovalAction == null)
            {
                throw new ArgumentNullException("onRemovalAction");
            }

            // Repurge repository:
            // The logic is the first invalid elements changes all next elements are also invalid. Therefore we resolve it by FILO and stopping after finding the first valid element
            IList<T> removedElements = new List<T>();
            T invalidElement;
            // Pops from the pop end until the first valid element. Everything popped before it is
            // treated as invalid without checking the rest, since invalidity is assumed to carry
            // through that order.
            while (repository.TryPop(out invalidElement))
            {
                if (isValid(invalidElement))
                {
                    // The first valid element is pushed back so it stays at the same end it was
                    // popped from.
                    repository.Push(invalidElement);
                    break;
                }
                removedElements.Add(invalidElement);
            }
            // Removal callbacks run only after popping ends, in pop order. If a callback throws,
            // the later ones are skipped, although their elements are already gone from the deque.
            removedElements.ForEach(onRemovalAction);
            return Task.CompletedTask;
        }
    }
}
