/*
 * Immutable event data carrying a carousel's previous and current index, both fixed at
 * construction.
 */
using System;

namespace RensaTix.Controls
{
    public sealed class SwipeCarouselViewIndexChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The indices are stored as given, with no range or equality check.
        /// </summary>
        public SwipeCarouselViewIndexChangedEventArgs(int previousIndex, int currentIndex)
        {
            PreviousIndex = previousIndex;
            CurrentIndex = currentIndex;
        }

        public int PreviousIndex { get; }

        public int CurrentIndex { get; }
    }
}
