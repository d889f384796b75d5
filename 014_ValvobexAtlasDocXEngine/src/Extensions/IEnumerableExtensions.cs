using System;
using System.Collections.Generic;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.DocXEngine.TemplateParts;

namespace Valvobex.Atlas.DocXEngine.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Lazily yields the first element for each key and keeps source order. Later elements with
        /// an already seen key are dropped.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Returns the zero-based position of the first element that is the same reference, or -1
        /// if none is.
        /// </summary>
        public static int IndexOfElement<T>(this IEnumerable<T> source, T element)
           where T : class
        {
            int i = 0;
            foreach (T t in source)
            {
                if (t == element)
                {
                    return i; // you've found your item, return
                }
                ++i;
            }
            return -1;    // you have iterated through the entire IEnumerable without finding your item so return some error value
        }


    }
}
