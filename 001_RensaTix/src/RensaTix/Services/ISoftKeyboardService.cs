/*
 * Tracks soft keyboard visibility and height, with start/stop listening and a change event.
 */
using System;

namespace RensaTix.Services;

public interface ISoftKeyboardService
{
    void StartListening();
    void StopListening();

    bool IsVisible { get; }
    double CurrentHeight { get; }

    event EventHandler<KeyboardVisibilityChangedEventArgs> VisibilityChanged;
}
