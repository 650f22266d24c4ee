/*
 * Timer-driven purge of a ConcurrentDeque. On each tick it pops records while they fail validation
 * and stops at the first valid one, which it pushes back. Only then does it run the removal action
 * on every popped invalid record, in pop order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.CommonTypes;
using CalnoRix.ZalriVio.Infra;

namespace CalnoRix.ZalriVio.Client.Cache
{
    public partial class RepositoryPurger<T> : TickAtATimeTimerBase
        where T : IComparable<T>, new()
    {
        /// <summary>
        /// The interval is turned into whole milliseconds for the base timer; 30 seconds becomes
        /// 30000.
        /// </summary>
        public RepositoryPurger(ConcurrentDeque<T> repository, IDataValidator<T> packetDescriptorValidator, Action<T> onRemovalAction, int intervalSeconds) 
            : base((int)TimeSpan.FromSeconds(intervalSeconds).TotalMilliseconds, LogManager.GetLogger("CalnoRix.ZalriVio.Client.Cache.RepositoryPurger"))
        {
            Repository = repository;
            DataExpirationValidator = packetDescriptorValidator;
            OnRemovalAction = onRemovalAction;
        }

        /// <summary>
        /// Each tick runs one purge pass with the stored repository, validator and removal action.
        /// </summary>
        protected override async Task OnTickAsync(System.Threading.CancellationToken token)
        {
            await Extract(Repository, DataExpirationValidator.IsValid, OnRemovalAction);
        }

        private Task Extract(ConcurrentDeque<T> repository, Func<T, bool> isValid, Action<T> onRemovalAction)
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

            var dequedAndInvalidPackets = new List<T>();
            T record;

            // Scanning stops at the first valid record, so invalid records behind it stay until a
            // later pass. An empty deque ends the loop at once.
            while (repository.TryPop(out record))
            {
                if (isValid(record))
                {
                    // The valid record is pushed back so the deque keeps it.
                    repository.Push(record);
                    break;
                }
                else
                {
                    dequedAndInvalidPackets.Add(record);
                }
            }

            // Removal actions run only after popping ends, so they never overlap the scan.
            dequedAndInvalidPackets.ForEach(onRemovalAction);

            // The work is synchronous; the task is already complete when returned.
            return Task.CompletedTask;
        }
    }
}
