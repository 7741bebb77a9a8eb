/*
 * Runs an action on each item of a sequence, in enumeration order, after rejecting a null sequence
 * or action with ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace Syncfusion.TreeView.Engine
{
    internal static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            // Both checks run before enumeration begins, so no action runs on null input.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
