/*
 * Reads performance counter values, keeping each PdhCounter across calls so later reads reuse it,
 * and caching category objects by name. GetPerfCounterValues lists a category's instances and
 * reads each in parallel through GetPerfCounterValue, so both methods share the same counter
 * cache.
 */
using Embedded;
using PdhWrapper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace HyperVCollector;

public class PerfCounterCache
{
    #region Non-Public Members

    /// <summary>
    /// Only the category object is cached; its instance names are fetched again on every
    /// GetPerfCounterValues call, so new or removed instances show up.
    /// </summary>
    private ConcurrentDictionary<string, PerformanceCounterCategory> _perfCounterCategoryCache = new();

    private ConcurrentDictionary<Tuple<string, string, string>, PdhCounter> _perfCounterCache = new();

    #endregion

    public double GetPerfCounterValue(string category, string counter, string instance = null)
    {
        // A null instance is keyed as an empty string, so calls with null and with "" share one
        // cached counter.
        Tuple<string, string, string> key = Tuple.Create(category, counter, instance ?? string.Empty);
        PdhCounter perfCounter;
        if (!_perfCounterCache.TryGetValue(key, out perfCounter))
        {
            perfCounter = new PdhCounter(category, counter, instance);
            _perfCounterCache[key] = perfCounter;
            perfCounter.GetValue(); // throw away first calculation based on PDH documentation, otherwise first calculation will be 0 or wrong.
        }

        return perfCounter.GetValue();
    }

    public IDictionary<string, double> GetPerfCounterValues(string category, string counter, bool execludeTotal = true, Func<string, bool> excludeByNamePredicate = null)
    {
        PerformanceCounterCategory perfCounterCategory;
        if (!_perfCounterCategoryCache.TryGetValue(category, out perfCounterCategory))
        {
            perfCounterCategory = new PerformanceCounterCategory(category);
            _perfCounterCategoryCache[category] = perfCounterCategory;
        }

        var instanceNames = perfCounterCategory.GetInstanceNames();
        ConcurrentDictionary<string, double> result = new ConcurrentDictionary<string, double>();
        // Instances are read in parallel, which is why the result is a ConcurrentDictionary.
        instanceNames.AsParallel().ForAll(instanceName =>
        {
            if ((execludeTotal && instanceName == "_Total") ||
                (excludeByNamePredicate?.Invoke(instanceName) ?? false))
            {
                //strip out the _Total and other excluded counters
                return;
            }

            try
            {
                // An instance whose read throws is left out of the result instead of failing the
                // whole call.
                double counterValue = GetPerfCounterValue(category, counter, instanceName);
                result[instanceName] = counterValue;
            }

            catch
            {
                //error getting perf counter - for example:
                //  if processor doesn't support - then preformance counter will fail.
            }
        });

        return result;
    }
}
