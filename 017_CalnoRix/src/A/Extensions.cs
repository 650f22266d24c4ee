/*
 * Wraps association calls in helpers: a lookup that turns one error code into null, parallel
 * runners that turn exceptions into failed responses, filters and checks over response lists, a
 * string-to-Guid hash for join keys, and bit masks over association orders. The parallel helpers
 * run items through Parallel.ForEach into a ConcurrentBag and return an array, so all work is done
 * before they return and results come back in no set order. Their output can then be narrowed with
 * GetSucceededNodeIds or ExcludeNodeNotFound, or checked in one pass with ExamineResponses.
 */
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Data.HashFunction.xxHash;

namespace A
{
    internal static class AssociationNodeManagerExtensions
    {
        public static IAssociationNode TryGetAssociationNode(this IAssociationNodeManager manager, string nodeId, NamedAssociationDescriptor descriptor)
        {
            try
            {
                return manager.GetAssociationNode(nodeId, descriptor);
            }
            catch (AssociationException ex)
            {
                // Only error code 5 becomes a null result. Any other AssociationException, and any
                // other exception type, reaches the caller unchanged.
                if (ex.ErrorCode == 5)
                {
                    return null;
                }
                throw;
            }
        }
    }
    internal static class AssociationResponseExtensions
    {
        public static IEnumerable<string> GetSucceededNodeIds(this IEnumerable<AssociationBaseResponse> responses)
        {
            // Lazy filter: nothing is read until the result is enumerated, and it is read again on
            // each enumeration.
            return from response in responses
                   where !response.Failure
                   select response.NodeId;
        }
        public static IEnumerable<TResponse> ExecuteParallel<TItem, TResponse>(this IEnumerable<TItem> items, Func<TItem, TResponse> execute) where TResponse : AssociationBaseResponse, new()
        {
            ConcurrentBag<TResponse> results = new ConcurrentBag<TResponse>();
            // Every item adds exactly one response to the bag, whether execute succeeds or throws,
            // so the result count equals the input count.
            Parallel.ForEach(items, (Action<TItem>)delegate (TItem item)
            {
                try
                {
                    results.Add(execute(item));
                }
                catch (AssociationException ex)
                {
                    // A failure response is built with new TResponse, so its NodeId is never set
                    // and it cannot be matched back to its item.
                    results.Add(new TResponse
                    {
                        Failure = true,
                        ErrorCode = ex.ErrorCode,
                        ErrorMessage = ex.Message
                    });
                }
                catch (Exception ex)
                {
                    // Exceptions that are not AssociationException are reported with the fixed
                    // ErrorCode 1 and only their message.
                    results.Add(new TResponse
                    {
                        Failure = true,
                        ErrorCode = 1,
                        ErrorMessage = ex.Message
                    });
                }
            });
            return results.ToArray();
        }
        /// <summary>
        /// Same as ExecuteParallel, but each response is paired with its input item, so a failed
        /// response can still be traced to the item that caused it.
        /// </summary>
        public static IEnumerable<Tuple<TItem, TResponse>> ExecuteParallelWithItems<TItem, TResponse>(this IEnumerable<TItem> items, Func<TItem, TResponse> execute) where TResponse : AssociationBaseResponse, new()
        {
            ConcurrentBag<Tuple<TItem, TResponse>> results = new ConcurrentBag<Tuple<TItem, TResponse>>();
            Parallel.ForEach(items, (Action<TItem>)delegate (TItem item)
             {
                 try
                 {
                     results.Add(Tuple.Create(item, execute(item)));
                 }
                 catch (AssociationException ex)
                 {
                     results.Add(Tuple.Create(item, new TResponse
                     {
                         Failure = true,
                         ErrorCode = ex.ErrorCode,
                         ErrorMessage = ex.Message
                     }));
                 }
                 catch (Exception ex)
                 {
                     results.Add(Tuple.Create(item, new TResponse
                     {
                         Failure = true,
                         ErrorCode = 1,
                         ErrorMessage = ex.Message
                     }));
                 }
             });
            return results.ToArray();
        }
        /// <summary>
        /// With throwOnError true, any failure makes Parallel.ForEach throw an AggregateException
        /// once running iterations finish. With false, failures are dropped without any record.
        /// </summary>
        public static void ForEachParallel<TItem>(this IEnumerable<TItem> items, Action<TItem> action, bool throwOnError = true)
        {
            Parallel.ForEach(items, delegate (TItem item)
            {
                try
                {
                    action(item);
                }
                catch (Exception ex)
                {
                    if (throwOnError)
                    {
                        throw ex;
                    }
                }
            });
        }
        /// <summary>
        /// A failing item adds no pair. With throwOnError false, the result can be shorter than the
        /// input and gives no sign of which items were left out.
        /// </summary>
        public static IEnumerable<Tuple<TItem, TResult>> SelectParallel<TItem, TResult>(this IEnumerable<TItem> items, Func<TItem, TResult> selector, bool throwOnError = true)
        {
            ConcurrentBag<Tuple<TItem, TResult>> results = new ConcurrentBag<Tuple<TItem, TResult>>();
            Parallel.ForEach(items, delegate (TItem item)
            {
                try
                {
                    results.Add(Tuple.Create(item, selector(item)));
                }
                catch (Exception ex)
                {
                    if (throwOnError)
                    {
                        throw ex;
                    }
                }
            });
            return results.ToArray();
        }
        public static void ExamineResponses(this IEnumerable<AssociationBaseResponse> responses)
        {
            List<Exception> errors;
            errors = new List<Exception>();
            // Every response is examined even after one throws, so one AggregateException reports
            // all failures together. An empty sequence throws nothing.
            responses.ForEach(delegate (AssociationBaseResponse response)
            {
                try
                {
                    response.ExamineResponse();
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }
            });
            if (errors.Count > 0)
            {
                throw new AggregateException(errors);
            }
        }
        public static IEnumerable<UnregisterMatchResponse> ToDeletedResponses(this IEnumerable<Tuple<ExternalMatchInfo, UnregisterMatchResponse>> matches)
        {
            // Only the match info in Item1 is used. Item2 is ignored, and every output is marked
            // Deleted.
            return from match in matches
                   select new UnregisterMatchResponse
                   {
                       NodeId = match.Item1.NodeId,
                       Association = new AssociationIdInfo(match.Item1.RecordId, match.Item1.Order, match.Item1.NodeId),
                       Deleted = true
                   };
        }
        public static IEnumerable<T> ExcludeNodeNotFound<T>(this IEnumerable<T> responses) where T : AssociationBaseResponse
        {
            return from response in responses
                   where !response.IsNodeNotFoundError()
                   select response;
        }
        /// <summary>
        /// Hashes the UTF-16 bytes of text with two 64-bit xxHash runs, seeds 0 and 1. The two
        /// 8-byte hashes are joined into the 16 bytes a Guid needs, so the same text always gives
        /// the same Guid. Case matters: "a" and "A" give different Guids.
        /// </summary>
        public static Guid ToHashGuid(this string text)
        {
            List<IxxHash> hashers;
            hashers = new List<IxxHash>
            {
                xxHashFactory.Instance.Create(new xxHashConfig
                {
                    HashSizeInBits = 64,
                    Seed = 0uL
                }),
                xxHashFactory.Instance.Create(new xxHashConfig
                {
                    HashSizeInBits = 64,
                    Seed = 1uL
                })
            };
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            bytes = (from hasher in hashers
                     from hashByte in hasher.ComputeHash(bytes).Hash
                     select hashByte).ToArray();
            return new Guid(bytes);
        }
        /// <summary>
        /// Equal descriptors and prefix always map to the same Guid, because the Guid is just the
        /// hash of the text key from GetJoinKey.
        /// </summary>
        public static Guid GetJoinGuid(this NamedAssoicationJoinDescriptor descriptor, string prefix)
        {
            return descriptor.GetJoinKey(prefix).ToHashGuid();
        }
        public static string GetJoinKey(this NamedAssoicationJoinDescriptor descriptor, string prefix)
        {
            // Example: prefix "p", Table1 "A", Property1 "x", Table2 "B", Property2 "y" gives
            // "p:A.x=B.y".
            return prefix + ":" + descriptor.Table1 + "." + descriptor.Property1 + "=" + descriptor.Table2 + "." + descriptor.Property2;
        }
        public static int GetOrderMask(this AssociationIdInfo association)
        {
            // Order 3 gives 8. C# uses only the low five bits of an int shift count, so Order 32
            // gives 1 again.
            return 1 << association.Order;
        }
        public static int GetCombinedOrderMask(this IEnumerable<AssociationIdInfo> associations)
        {
            int num;
            num = 0;
            // ORs one bit per order. Orders 0 and 3 give 1 | 8 = 9, duplicate orders add nothing,
            // and an empty sequence gives 0.
            foreach (AssociationIdInfo association in associations)
            {
                num |= association.GetOrderMask();
            }
            return num;
        }
        public static int GetMatchOrderMask(this IEnumerable<ExternalMatchInfo> matches)
        {
            int num;
            num = 0;
            foreach (ExternalMatchInfo match in matches)
            {
                num |= 1 << match.Order;
            }
            return num;
        }
        public static bool IsDifferentNode(this AssociationIdInfo association, AssociationIdInfo other)
        {
            // Compares node ids ignoring case, using the current culture. Two null ids count as
            // the same node.
            return string.Compare(association.NodeId, other.NodeId, ignoreCase: true) != 0;
        }
    }
}
