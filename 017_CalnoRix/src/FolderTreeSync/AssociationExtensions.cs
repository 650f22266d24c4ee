/*
 * Extension helpers for association responses and records. The parallel helpers run a selector or
 * action over a sequence with Parallel.ForEach, which blocks until every item is done. The
 * per-item logic lives in small closure classes, and results go into a ConcurrentBag that is
 * copied to an array at the end. The other helpers filter responses by failure or node-not-found,
 * map unregister matches to responses, and build association keys, hash-derived GUIDs and
 * order-based bit flags.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.HashFunction.xxHash;
using System.Data.HashFunction;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal static class AssociationExtensions
    {
        /// <summary>
        /// Lazy query: nothing is read until enumerated. Only responses whose Failure is false
        /// contribute their NodeId.
        /// </summary>
        public static IEnumerable<string> SelectSuccessfulNodeIds(this IEnumerable<AssociationBaseResponse> responses)
        {
            return from response in responses where !response.Failure select response.NodeId;
        }

        /// <summary>
        /// Each item's selector runs on a thread-pool worker. A thrown exception becomes a failed
        /// TResult, so the output has one result per input item. Results come back in completion
        /// order, not source order, because the bag does not preserve insertion order.
        /// </summary>
        public static IEnumerable<TResult> ParallelSelect<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) where TResult : AssociationBaseResponse, new()
        {
            ParallelSelectClosure<TSource, TResult>  closure = new ParallelSelectClosure<TSource, TResult>();
            closure.Selector = selector;
            closure.Results = new ConcurrentBag<TResult>();
            ParallelLoopResult  loopResult = Parallel.ForEach(source, new Action<TSource>(closure.ProcessItem));
            return closure.Results.ToArray();
        }

        /// <summary>
        /// Same failure handling as ParallelSelect, but each result is paired with its source item.
        /// Callers can therefore match results back to inputs even though the order is lost.
        /// </summary>
        public static IEnumerable<Tuple<TSource, TResult>> ParallelSelectTuples<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector) where TResult : AssociationBaseResponse, new()
        {
            ParallelSelectTuplesClosure<TSource, TResult>  closure = new ParallelSelectTuplesClosure<TSource, TResult>();
            closure.Selector = selector;
            closure.Results = new ConcurrentBag<Tuple<TSource, TResult>>();
            Parallel.ForEach(source, new Action<TSource>(closure.ProcessItemWithKey));
            return closure.Results.ToArray();
        }

        /// <summary>
        /// The flag is copied into the closure's IgnoreErrors field. When it is true, an item's
        /// exception is rethrown and Parallel.ForEach reports it wrapped in an AggregateException.
        /// When it is false, the exception is dropped and the remaining items still run.
        /// </summary>
        public static void ParallelForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action, bool throwOnError = true)
        {
            ParallelForEachClosure<TSource>  closure = new ParallelForEachClosure<TSource>();
            closure.Action = action;
            closure.IgnoreErrors = throwOnError;
            ParallelLoopResult  loopResult = Parallel.ForEach(source, new Action<TSource>(closure.ProcessItem));
        }

        /// <summary>
        /// TResult has no response constraint here, so no failure result can be built. An item
        /// whose selector throws with the flag false simply has no tuple, and the output can be
        /// shorter than the input.
        /// </summary>
        public static IEnumerable<Tuple<TSource, TResult>> ParallelSelectTuplesLenient<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, bool throwOnError = true)
        {
            ParallelSelectTuplesLenientClosure<TSource, TResult>  closure = new ParallelSelectTuplesLenientClosure<TSource, TResult>();
            closure.Selector = selector;
            closure.IgnoreErrors = throwOnError;
            closure.Results = new ConcurrentBag<Tuple<TSource, TResult>>();
            ParallelLoopResult  loopResult = Parallel.ForEach(source, new Action<TSource>(closure.ProcessItemLenient));
            return closure.Results.ToArray();
        }

        /// <summary>
        /// Each response's ExamineResponse call goes through ExamineResponsesClosure, which
        /// collects exceptions instead of stopping at the first one. If any were collected, they
        /// are all thrown together as one AggregateException.
        /// </summary>
        public static void ExamineResponses(this IEnumerable<AssociationBaseResponse> responses)
        {
            ExamineResponsesClosure  closure = new ExamineResponsesClosure();
            closure.Exceptions = new List<Exception>();
            IEnumerable<AssociationBaseResponse>  examined = responses.ForEach(new Action<AssociationBaseResponse>(closure.ExamineItem));
            if (closure.Exceptions.Count > 0)
            {
                throw new AggregateException(closure.Exceptions);
            }
        }

        public static IEnumerable<UnregisterMatchResponse> ToUnregisterResponses(this IEnumerable<Tuple<ExternalMatchInfo, UnregisterMatchResponse>> matches)
        {
            // The mapper delegate is created on first use and stored in a static field, so later
            // calls reuse it. Each tuple's Item2 is ignored, and a new deleted response is built
            // from Item1 alone.
            return matches.Select(DelegateCache.UnregisterMapper ?? (DelegateCache.UnregisterMapper = DelegateCache.Instance.ToUnregisterResponse));
        }

        public static IEnumerable<TSource> ExcludeNodeNotFound<TSource>(this IEnumerable<TSource> responses) where TSource : AssociationBaseResponse
        {
            // Lazy filter: the IsNodeNotFoundError check runs per element only when the result is
            // enumerated.
            return responses.Where(response => !response.IsNodeNotFoundError());
        }

        /// <summary>
        /// Builds a 16-byte GUID from the text's UTF-16 bytes by concatenating two 64-bit xxHash
        /// values, computed with seeds 0 and 1. Equal strings always give equal GUIDs, and any case
        /// difference changes the input bytes.
        /// </summary>
        public static Guid ToXxHashGuid(this string text)
        {
            HashClosure  closure = new HashClosure();
            IxxHash[]  hashers = new IxxHash[2];
            hashers[0] = xxHashFactory.Instance.Create(new xxHashConfig { HashSizeInBits = 64, Seed = 0uL });
            hashers[1] = xxHashFactory.Instance.Create(new xxHashConfig { HashSizeInBits = 64, Seed = 1uL });
            closure.Hash = Encoding.Unicode.GetBytes(text);
            // ToArray finishes both hashes before the assignment replaces the field.
            // ComputeHashBytes therefore still reads the encoded text, not its own output.
            closure.Hash = hashers.SelectMany<IxxHash, byte>(closure.ComputeHashBytes).ToArray();
            return new Guid(closure.Hash);
        }

        public static Guid ToAssociationGuid(this NamedAssoicationJoinDescriptor descriptor, string name)
        {
            // The GUID depends on the name plus all four descriptor parts, through the key string
            // below.
            return ToAssociationKey(descriptor, name).ToXxHashGuid();
        }

        public static string ToAssociationKey(this NamedAssoicationJoinDescriptor descriptor, string name)
        {
            // With name "n", Table1 "A", Property1 "x", Table2 "B" and Property2 "y", the result
            // is "n:A.x=B.y".
            return name + ':' + descriptor.Table1 + '.' + descriptor.Property1 + '=' + descriptor.Table2 + '.' + descriptor.Property2;
        }

        public static int ToBitFlag(this AssociationIdInfo association)
        {
            // Order 0 gives 1 and Order 3 gives 8. C# masks an int shift count to its low five
            // bits, so Order 32 yields 1 again and Order 31 gives the sign bit.
            return 1 << association.Order;
        }

        /// <summary>
        /// ORs the flag of every association. For orders 0 and 2 the result is 1 | 4 = 5;
        /// duplicates add nothing, and an empty sequence gives 0.
        /// </summary>
        public static int CombineBitFlags(this IEnumerable<AssociationIdInfo> associations)
        {
            int  flags = 0;
            using (IEnumerator<AssociationIdInfo>  enumerator = associations.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AssociationIdInfo  association = enumerator.Current;
                    flags |= association.ToBitFlag();
                }
            }
            return flags;
        }

        /// <summary>
        /// Uses the same 1 &lt;&lt; Order rule as ToBitFlag, but on ExternalMatchInfo. Orders 1 and
        /// 1 give 2, and orders 1 and 3 give 10.
        /// </summary>
        public static int CombineMatchFlags(this IEnumerable<ExternalMatchInfo> matches)
        {
            int  flags = 0;
            using (IEnumerator<ExternalMatchInfo>  enumerator = matches.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ExternalMatchInfo  match = enumerator.Current;
                    flags |= 1 << match.Order;
                }
            }
            return flags;
        }

        public static bool HasDifferentNodeId(this AssociationIdInfo first, AssociationIdInfo second)
        {
            // The compare ignores case, so "abc" and "ABC" count as the same node and this returns
            // false. The comparison uses the current culture.
            return string.Compare(first.NodeId, second.NodeId, true) != 0;
        }

        // Nested Types
        [Serializable]
        private sealed class DelegateCache
        {
            // Fields
            public static Func<AssociationBaseResponse, bool> SuccessFilter;
            public static Func<AssociationBaseResponse, string> NodeIdSelector;
            /// <summary>
            /// Lazily filled by ToUnregisterResponses; a race between threads at most creates the
            /// delegate twice.
            /// </summary>
            public static Func<Tuple<ExternalMatchInfo, UnregisterMatchResponse>, UnregisterMatchResponse> UnregisterMapper;
            public static readonly AssociationExtensions.DelegateCache Instance;

            // Methods
            static DelegateCache()
            {
                // A single shared instance is the target for the cached instance-method delegates.
                AssociationExtensions.DelegateCache.Instance = new AssociationExtensions.DelegateCache();
            }

            public DelegateCache()
            {
            }

            internal bool IsNotFailure(AssociationBaseResponse response)
            {
                return !response.Failure;
            }

            internal string SelectNodeId(AssociationBaseResponse response)
            {
                return response.NodeId;
            }

            internal UnregisterMatchResponse ToUnregisterResponse(Tuple<ExternalMatchInfo, UnregisterMatchResponse> match)
            {
                // The association is rebuilt from the match's record id, order and node id.
                // Deleted is set to true unconditionally.
                return new UnregisterMatchResponse { 
                    NodeId = match.Item1.NodeId, 
                    Association = new AssociationIdInfo(match.Item1.RecordId, match.Item1.Order, match.Item1.NodeId), 
                    Deleted = true
                 };
            }
        }

        /// <summary>
        /// Per-type holder for a node-not-found predicate delegate, with one static instance for
        /// each response type T.
        /// </summary>
        [Serializable]
        private sealed class TypedDelegateCache<T> where T : AssociationBaseResponse
        {
            // Fields
            public static Func<T, bool> NotNodeNotFoundPredicate;
            public static readonly AssociationExtensions.TypedDelegateCache<T> Instance;

            // Methods
            static TypedDelegateCache()
            {
                AssociationExtensions.TypedDelegateCache<T>.Instance = new AssociationExtensions.TypedDelegateCache<T>();
            }

            public TypedDelegateCache()
            {
            }

            internal bool IsNotNodeNotFound(T response)
            {
                return !response.IsNodeNotFoundError();
            }
        }

        /// <summary>
        /// Holds the selector and the shared bag for ParallelSelect. Its ProcessItem runs
        /// concurrently on many threads, so Results must be the thread-safe bag.
        /// </summary>
        private sealed class ParallelSelectClosure<TSource, TResult> where TResult : AssociationBaseResponse, new()
        {
            // Fields
            public ConcurrentBag<TResult> Results;
            public Func<TSource, TResult> Selector;

            // Methods
            public ParallelSelectClosure()
            {
            }

            internal void ProcessItem(TSource item)
            {
                try
                {
                    // The selector runs before Add, so a throw leaves nothing in the bag and the
                    // catch adds the failure entry instead.
                    this.Results.Add(this.Selector(item));
                }
                catch (AssociationException exception)
                {
                    // Domain exceptions keep their own ErrorCode and message.
                    this.Results.Add(new TResult { Failure = true, ErrorCode = exception.ErrorCode, ErrorMessage = exception.Message });
                }
                catch (Exception exception2)
                {
                    // Any other exception is reported with ErrorCode 1 and its message.
                    this.Results.Add(new TResult { Failure = true, ErrorCode = 1, ErrorMessage = exception2.Message });
                }
            }
        }

        /// <summary>
        /// Like ParallelSelectClosure, but it stores the input item beside each result or failure.
        /// </summary>
        private sealed class ParallelSelectTuplesClosure<TSource, TResult> where TResult : AssociationBaseResponse, new()
        {
            // Fields
            public ConcurrentBag<Tuple<TSource, TResult>> Results;
            public Func<TSource, TResult> Selector;

            // Methods
            public ParallelSelectTuplesClosure()
            {
            }

            internal void ProcessItemWithKey(TSource item)
            {
                try
                {
                    this.Results.Add(Tuple.Create<TSource, TResult>(item, this.Selector(item)));
                }
                catch (AssociationException exception)
                {
                    this.Results.Add(Tuple.Create<TSource, TResult>(item, new TResult { Failure = true, ErrorCode = exception.ErrorCode, ErrorMessage = exception.Message }));
                }
                catch (Exception exception2)
                {
                    this.Results.Add(Tuple.Create<TSource, TResult>(item, new TResult { Failure = true, ErrorCode = 1, ErrorMessage = exception2.Message }));
                }
            }
        }

        /// <summary>
        /// State for ParallelForEach. IgnoreErrors holds the caller's throwOnError value unchanged.
        /// </summary>
        private sealed class ParallelForEachClosure<TSource>
        {
            // Fields
            public Action<TSource> Action;
            public bool IgnoreErrors;

            // Methods
            public ParallelForEachClosure()
            {
            }

            internal void ProcessItem(TSource item)
            {
                try
                {
                    this.Action(item);
                }
                catch (Exception exception)
                {
                    // A true flag sends the exception on to Parallel.ForEach. A false flag
                    // swallows it, so that item's work is just missing.
                    if (this.IgnoreErrors)
                    {
                        throw exception;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other tuple closure, this one has no way to build a failure result, so errors
        /// can only be rethrown or dropped.
        /// </summary>
        private sealed class ParallelSelectTuplesLenientClosure<TSource, TResult>
        {
            // Fields
            public ConcurrentBag<Tuple<TSource, TResult>> Results;
            public Func<TSource, TResult> Selector;
            public bool IgnoreErrors;

            // Methods
            public ParallelSelectTuplesLenientClosure()
            {
            }

            internal void ProcessItemLenient(TSource item)
            {
                try
                {
                    this.Results.Add(Tuple.Create<TSource, TResult>(item, this.Selector(item)));
                }
                catch (Exception exception)
                {
                    if (this.IgnoreErrors)
                    {
                        // Rethrowing here makes Parallel.ForEach stop scheduling new items and
                        // surface an AggregateException.
                        throw exception;
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions is a plain List, which is only correct while ExamineItem is called on one
        /// thread at a time.
        /// </summary>
        private sealed class ExamineResponsesClosure
        {
            // Fields
            public List<Exception> Exceptions;

            // Methods
            public ExamineResponsesClosure()
            {
            }

            internal void ExamineItem(AssociationBaseResponse response)
            {
                try
                {
                    response.ExamineResponse();
                }
                catch (Exception exception)
                {
                    this.Exceptions.Add(exception);
                }
            }
        }

        private sealed class HashClosure
        {
            // Fields
            public byte[] Hash;

            // Methods
            public HashClosure()
            {
            }

            /// <summary>
            /// Hashes the current contents of Hash and returns the hasher's 8-byte result for the
            /// given seed.
            /// </summary>
            internal IEnumerable<byte> ComputeHashBytes(IxxHash hasher)
            {
                return hasher.ComputeHash(this.Hash).Hash;
            }
        }
    }
}
