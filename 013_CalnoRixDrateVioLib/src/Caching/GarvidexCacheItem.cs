/*
 * A mutable pair of a cache key and the evaluation result stored under it. AvtsCache files each
 * item by its Key.
 */
using CalnoRix.DrateVio.Lib.Evaluation;

namespace CalnoRix.DrateVio.Lib.Caching
{
    public class GarvidexCacheItem
    {
        GarvidexCacheItemKey _key;
        EvaluationResultItem _evalResult;

        public GarvidexCacheItem()
        {

        }

        /// <summary>
        /// Must be set before the item is passed to AvtsCache.AddToCache, which files the item
        /// under this key.
        /// </summary>
        public GarvidexCacheItemKey Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public EvaluationResultItem Result
        {
            get
            {
                return _evalResult;
            }
            set
            {
                _evalResult = value;
            }
        }
    }
}
