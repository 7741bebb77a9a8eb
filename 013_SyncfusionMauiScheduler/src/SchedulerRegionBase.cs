using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Scheduler;

/// <summary>
/// Represents a base class for scheduler regions, providing properties for timing, recurrence, 
/// and resource-related functionality for SchedulerRegionBase class.
/// </summary>
public class SchedulerRegionBase : Element, INotifyPropertyChanged
{
    #region Fields

    /// <summary>
    /// Represents the start time of an event or appointment within a scheduler region.
    /// </summary>
    private DateTime startTime;

    /// <summary>
    /// Represents the end time of an event or appointment within a scheduler region.
    /// </summary>
    private DateTime endTime;

    /// <summary>
    /// Represents the recurrence rule for the scheduler region.
    /// </summary>
    private string recurrenceRule;

    /// <summary>
    /// Represents an observable collection of exception dates
    /// for a recurring event.
    /// </summary>
    private ObservableCollection<DateTime>? recurrenceExceptionDates;

    /// <summary>
    /// Represents an observable collection of resource IDs associated with a scheduler region.
    /// </summary>
    private ObservableCollection<object>? resourceIds;

    #endregion

    #region Constructors

    /// <summary>
    /// Represents the region in scheduler.
    /// </summary>
    public SchedulerRegionBase()
    {
        // Start and end read the clock separately, so a new region is zero-length or its EndTime
        // lies a few ticks past its StartTime.
        this.startTime = DateTime.Now;
        this.endTime = DateTime.Now;
        this.recurrenceRule = string.Empty;
        // Exception dates start as an empty collection, but resourceIds is left unset, so
        // ResourceIds returns null until a collection is assigned.
        this.recurrenceExceptionDates = new ObservableCollection<DateTime>();
    }

    #endregion

    #region Events

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    /// <remarks>
    /// This event is part of the <see cref="System.ComponentModel.INotifyPropertyChanged"/> interface 
    /// and is used to notify listeners that a property value has changed.
    /// </remarks>
    [SuppressMessage("Style", "IDE1006:The naming style is incorrect.", Justification = "Style would be proper as per our coding guidelines.")]
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Occurs when a property value changes in the scheduler.
    /// </summary>
    /// <remarks>
    /// This event is internal and is used to notify when a property of the scheduler has changed.
    /// It can be handled to perform actions or updates in response to property changes.
    /// </remarks>
    [SuppressMessage("Style", "IDE1006:The naming style is incorrect.", Justification = "Style would be proper as per our coding guidelines.")]
    internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the start time for the region in the scheduler.
    /// </summary>
    /// <value>Defaults to <see cref="DateTime.Now"/>.</value>
    public DateTime StartTime
    {
        get
        {
            return this.startTime;
        }

        set
        {
            // DateTime equality compares ticks only, so a value that differs just in Kind counts
            // as unchanged and raises no notice.
            if (this.startTime == value)
            {
                return;
            }

            // The old value is captured before assignment because only SchedulerPropertyChanged
            // carries it; PropertyChanged sends just the name.
            object oldValue = this.startTime;
            this.startTime = value;
            this.RaisePropertyChanged("StartTime", oldValue);
        }
    }

    /// <summary>
    /// Gets or sets the end time for the region in the scheduler.
    /// </summary>
    /// <value>Defaults to <see cref="DateTime.Now"/>.</value>
    public DateTime EndTime
    {
        get
        { 
            return this.endTime;
        }

        set
        {
            if (this.endTime == value)
            {
                return;
            }

            object oldValue = this.endTime;
            this.endTime = value;
            this.RaisePropertyChanged("EndTime", oldValue);
        }
    }

    /// <summary>
    /// Gets or sets the recurrence rule to repeat the region in the Scheduler.
    /// </summary>
    /// <value>Defaults to <see cref="string.Empty"/>.</value>
    public string RecurrenceRule
    {
        get
        { 
            return this.recurrenceRule;
        }

        set
        {
            // Strings are compared by value. Null is accepted and differs from an empty rule, so
            // switching between the two raises a notice.
            if (this.recurrenceRule == value)
            {
                return;
            }

            object oldValue = this.recurrenceRule;
            this.recurrenceRule = value;
            this.RaisePropertyChanged("RecurrenceRule", oldValue);
        }
    }

    /// <summary>
    /// Gets or sets the list of dates to be excluded from the repeated region in the Scheduler.
    /// </summary>
    /// <value>Defaults to <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/>.</value>
    public ObservableCollection<DateTime> RecurrenceExceptionDates
    {
        get 
        { 
            return this.recurrenceExceptionDates!;
        }

        set
        {
            // Collections are compared by reference. Assigning another collection with the same
            // dates still notifies, while adding or removing dates in the current one raises
            // nothing here.
            if (this.recurrenceExceptionDates == value)
            {
                return;
            }

            // This may be null if null was assigned earlier; the null-forgiving operator only
            // silences the compiler.
            object oldValue = this.recurrenceExceptionDates!;
            this.recurrenceExceptionDates = value;
            this.RaisePropertyChanged("RecurrenceExceptionDates", oldValue);
        }
    }

    /// <summary>
    /// Gets or sets the list of resources ids mapped with this region in the Scheduler.
    /// </summary>
    /// <value>Defaults to null.</value>
    public ObservableCollection<object> ResourceIds
    {
        get
        { 
            return this.resourceIds!;
        }

        set
        {
            if (this.resourceIds == value)
            {
                return;
            }

            // On the first assignment the old value is null, since resourceIds starts unset.
            object oldValue = this.resourceIds!;
            this.resourceIds = value;
            this.RaisePropertyChanged("ResourceIds", oldValue);
        }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="propertyName">propertyName</param>
    /// <param name="oldValue">oldValue</param>
    internal void RaisePropertyChanged(string propertyName, object? oldValue)
    {
        // Public listeners are notified before the internal scheduler handler, and each event is
        // skipped when it has no subscribers.
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
    }
    #endregion
}
