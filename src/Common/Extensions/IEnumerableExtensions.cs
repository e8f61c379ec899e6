/*
 * Adds helpers to any sequence: callbacks per element, with or without a running index, random
 * shuffling and picking, and joining elements into one separator-delimited string.
 */
namespace Common.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> callback)
        {
            foreach (T element in enumerable)
            {
                callback(element);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T, int> callback)
        {
            // The index counts from 0 in enumeration order, so a three-element list gets 0, 1, 2.
            int i = 0;
            foreach (T element in enumerable)
            {
                callback(element, i);
                i++;
            }
        }

        public static T PickRandom<T>(this IEnumerable<T> source)
        {
            // Single throws if the source is empty, because Take(1) then yields nothing.
            return source.PickRandom(1).Single();
        }

        public static IEnumerable<T> PickRandom<T>(this IEnumerable<T> source, int count)
        {
            return source.Shuffle().Take(count);
        }

        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            // Each element is keyed by a fresh Guid; the ordering is deferred, so each enumeration
            // draws new keys and gives a new order.
            return source.OrderBy(x => Guid.NewGuid());
        }

        public static string Join<T>(this IEnumerable<T> enumerable, string seperator)
        {
            // Stays null for a null or empty sequence; only the first element is written without a
            // leading separator, e.g. 1, 2, 3 with "," gives "1,2,3".
            string result = null;
            if (enumerable == null)
            {
                return result;
            }

            foreach (T obj in enumerable)
            {
                result += result == null ? obj.ToString() : seperator + obj.ToString();
            }

            return result;
        }

        public static string Join<T>(this IEnumerable<T> enumerable, char seperator)
        {
            return enumerable.Join(seperator.ToString());
        }

        public static string Print<T>(this IEnumerable<T> enumerable)
        {
            return enumerable.Join(",");
        }
    }
}
