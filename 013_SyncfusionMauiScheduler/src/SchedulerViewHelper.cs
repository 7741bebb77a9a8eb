/*
 * Stateless helpers that the scheduler's views call to classify the current view, size and place
 * headers, time slots and inline month panels, decide whether date navigation may go further, pick
 * cultures and calendars, trim text and draw recurrence icons on a canvas. No state is shared;
 * each method works only from its arguments, the view-info objects passed in and the system clock
 * or culture. A few chains tie methods together: GetHorizontalLinesCount and both
 * horizontal-position methods rely on GetTimeInterval, which relies on GetVisibleDuration, and the
 * inline month view methods all clamp the open row with the same rule (visible weeks minus two
 * above three weeks, else minus one). Many size settings use -1 as "not set", which the Get...Size
 * and Get...Height methods replace with fixed defaults.
 */
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{
    #region Helper

    internal static class SchedulerViewHelper
    {
        #region Implementation

        /// <summary>
        /// True only for TimelineDay, TimelineWeek, TimelineWorkWeek and TimelineMonth; Day, Week,
        /// WorkWeek, Month and Agenda all give false. GetTimeSlotSettings and
        /// GetDayViewSettingsBase use this to choose TimelineView over DaysView settings.
        /// </summary>
        internal static bool IsTimelineView(SchedulerView view)
        {
            return view == SchedulerView.TimelineDay || view == SchedulerView.TimelineWeek || view == SchedulerView.TimelineWorkWeek ||
                view == SchedulerView.TimelineMonth;
        }

        /// <summary>
        /// Horizontal resource layout needs a non-null, non-empty resource collection, a
        /// VisibleResourceCount other than zero, and one of Day, Week, WorkWeek or Month. The null
        /// test comes first, so a missing collection gives false instead of throwing. Negative
        /// VisibleResourceCount values pass, because only zero is excluded, and timeline views
        /// never qualify here.
        /// </summary>
        internal static bool IsHorizontalResourceViewDesktop(IResourceViewInfo schedulerViewInfo)
        {
            return schedulerViewInfo.SchedulerResources != null && schedulerViewInfo.SchedulerResources.Count > 0 &&
                   schedulerViewInfo.ResourceView.VisibleResourceCount != 0 &&
                   (schedulerViewInfo.View == SchedulerView.Day || schedulerViewInfo.View == SchedulerView.Week ||
                    schedulerViewInfo.View == SchedulerView.WorkWeek ||
                    schedulerViewInfo.View == SchedulerView.Month);
        }

        /// <summary>
        /// The number of resources laid out side by side (each with its own block of date columns), else 1.
        /// </summary>
        internal static int GetHorizontalResourceCount(IResourceViewInfo schedulerViewInfo)
        {
            // Returning 1 rather than 0 keeps products and divisions by this count valid when
            // resources are not laid out side by side.
            return IsHorizontalResourceViewDesktop(schedulerViewInfo) ? schedulerViewInfo.SchedulerResources.Count : 1;
        }

        internal static bool IsSchedulerResourceVerticalMonthView(ISchedulerViewInfo schedulerViewInfo)
        {
            // Month view with vertical navigation stacked on top of the side-by-side resource
            // test; both conditions must hold.
            return IsHorizontalResourceViewDesktop(schedulerViewInfo) && IsMonthVerticalNavigationDirection(schedulerViewInfo);
        }

        internal static bool IsMonthVerticalNavigationDirection(ISchedulerViewInfo schedulerViewInfo)
        {
            // Only Month reads MonthView.NavigationDirection; every other view gives false
            // whatever that setting holds.
            return schedulerViewInfo.View == SchedulerView.Month && schedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical;
        }

        internal static bool IsHorizontalResourceViewMobile(IResourceViewInfo schedulerViewInfo)
        {
            // Returns false for every input, so branches guarded by this check are not taken.
            return false;
        }

        internal static bool IsNonWorkingDaysHidden(ISchedulerViewInfo schedulerViewInfo)
        {
            // Each month-type view reads its own settings object: Month uses
            // MonthView.HideNonWorkingDays and TimelineMonth uses TimelineView.HideNonWorkingDays.
            // Day, Week, WorkWeek and the other timeline views give false here even though
            // GetNonWorkingDays returns days for WorkWeek.
            return (schedulerViewInfo.View == SchedulerView.Month && schedulerViewInfo.MonthView.HideNonWorkingDays) ||
                   (schedulerViewInfo.View == SchedulerView.TimelineMonth && schedulerViewInfo.TimelineView.HideNonWorkingDays);
        }

        /// <summary>
        /// Computes the total scrollable width when resources sit side by side. The viewport is
        /// split into visibleResCount equal blocks, and the result is that block width times the
        /// number of resources (Resource grouping or Month) or times dates × resources (Date
        /// grouping).
        /// </summary>
        internal static double HorizontalResourceViewDesktopViewPortWidth(ISchedulerViewInfo schedulerViewInfo, double viewPortWidth)
        {
            // A null resource collection is counted as a single resource.
            var numberOfResourceCount = schedulerViewInfo.SchedulerResources != null ? schedulerViewInfo.SchedulerResources.Count : 1;
            // A VisibleResourceCount of -1 or lower means automatic: at most three resources share
            // the viewport. With 5 resources the value becomes 3, with 2 resources it stays 2; any
            // other positive setting is used as given.
            var visibleResCount = schedulerViewInfo.ResourceView.VisibleResourceCount <= -1 ? numberOfResourceCount < 3 ? numberOfResourceCount : 3
                : schedulerViewInfo.ResourceView.VisibleResourceCount;
            // Worked case: viewport 900, 5 resources, automatic count 3. Resource grouping gives
            // 900 / 3 × 5 = 1500; Date grouping with 7 visible dates gives 900 / 3 × 35 = 10500.
            var multiplicationFactor =
                IsResourceType(schedulerViewInfo) ? numberOfResourceCount :
                schedulerViewInfo.VisibleDates.Count * numberOfResourceCount;
            // Evaluated left to right, so the division by visibleResCount happens before the
            // multiplication by the factor.
            return viewPortWidth / visibleResCount * multiplicationFactor;
        }

        internal static bool IsResourceType(IResourceViewInfo schedulerViewInfo)
        {
            // Month is treated as Resource grouping whatever ResourceGroupType says, so dates nest
            // under each resource there.
            return schedulerViewInfo.View == SchedulerView.Month ||
                   schedulerViewInfo.ResourceView.ResourceGroupType == SchedulerResourceGroupType.Resource;
        }

        internal static bool IsVerticalTimeSlotView(SchedulerView view)
        {
            // The views that draw a vertical time ruler with time slots running top to bottom.
            return (view == SchedulerView.Day || view == SchedulerView.Week || view == SchedulerView.WorkWeek);
        }

        internal static bool ShowLeadingAndTrailingDates(SchedulerMonthView schedulerMonthView)
        {
            // Any month showing fewer than six weeks always shows leading and trailing dates; only
            // the full six-week grid respects ShowLeadingAndTrailingDates. Because
            // GetNumberOfVisibleWeeks clamps to 1..6, a setting above 6 counts as 6 here.
            return GetNumberOfVisibleWeeks(schedulerMonthView) != 6 || schedulerMonthView.ShowLeadingAndTrailingDates;
        }

        internal static void InvalidateMeasure(SchedulerLayout layout)
        {
            // Runs measure and then arrange right away, using the size the layout currently holds
            // rather than queuing a new layout pass.
            layout.LayoutMeasure(layout.Width, layout.Height);
            // The arrange rectangle starts at (0, 0), so children are placed relative to the
            // layout itself, not to its parent.
            layout.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, layout.Width, layout.Height));
        }

        internal static void InvalidateArrange(SchedulerLayout layout)
        {
            // Arrange only; child sizes from the last measure are reused and only positions are
            // recomputed.
            layout.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, layout.Width, layout.Height));
        }

        internal static void InvalidateMeasure(SchedulerLayout layout, double width, double height)
        {
            // Same measure-then-arrange pass, but against the given size instead of the layout's
            // current Width and Height.
            layout.LayoutMeasure(width, height);
            layout.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, width, height));
        }

        internal static void InvalidateMeasure(Syncfusion.Maui.Core.SnapLayout layout)
        {
            // The same two-step pass for SnapLayout.
            layout.LayoutMeasure(layout.Width, layout.Height);
            layout.LayoutArrangeChildren(new Microsoft.Maui.Graphics.Rect(0, 0, layout.Width, layout.Height));
        }

        /// <summary>
        /// Decides whether paging forward may proceed, given the dates now shown and the maximum
        /// date. Each branch returns false once the last reachable day is already on screen. Agenda
        /// and any view not listed keep the initial true. visibleDates must not be empty, since
        /// every branch indexes into it.
        /// </summary>
        internal static bool IsValidNextDatesNavigation(List<DateTime> visibleDates, SchedulerView view, int numberOfVisibleWeeks, DateTime maxDate)
        {
            bool canMoveNext = true;
            switch (view)
            {
                case SchedulerView.Day:
                case SchedulerView.Week:
                case SchedulerView.TimelineDay:
                case SchedulerView.TimelineWeek:
                case SchedulerView.TimelineMonth:
                    {
                        // Day, Week and the timeline views compare with the last visible date by
                        // date only: if maxDate falls on or before it, the next page holds nothing
                        // reachable. A last visible day equal to maxDate's day gives false;
                        // maxDate one day later gives true.
                        var endDate = visibleDates[visibleDates.Count - 1];
                        if (maxDate.Date <= endDate.Date)
                        {
                            canMoveNext = false;
                        }
                    }
                    break;
                case SchedulerView.WorkWeek:
                case SchedulerView.TimelineWorkWeek:
                    {
                        // Instead of the last visible date, the end of the span is taken as the
                        // first visible date plus six days, so the check covers a full seven-day
                        // week even when fewer dates are listed.
                        var endDate = visibleDates[0].AddDays(6);
                        if (maxDate.Date <= endDate.Date)
                        {
                            canMoveNext = false;
                        }
                    }
                    break;
                case SchedulerView.Month:
                    // A six-week grid includes days from the months before and after, so the
                    // displayed month is identified by the middle date (index 21 of 42) instead of
                    // by the grid's ends.
                    if (numberOfVisibleWeeks == 6)
                    {
                        var middleDate = visibleDates[visibleDates.Count / 2];
                        // Forward is blocked when the middle date's month is the maximum month or
                        // later in the same year, or its year is already past the maximum year.
                        // Middle in month 5 with maxDate in month 5 of the same year gives false;
                        // middle in month 4 gives true.
                        if ((middleDate.Month >= maxDate.Month && middleDate.Year == maxDate.Year) || middleDate.Year > maxDate.Year)
                        {
                            canMoveNext = false;
                        }
                    }
                    else
                    {
                        // With fewer than six weeks only whole consecutive weeks are shown, so the
                        // last visible date is compared just as in the day views.
                        var endDate = visibleDates[visibleDates.Count - 1];
                        if (maxDate.Date <= endDate.Date)
                        {
                            canMoveNext = false;
                        }
                    }

                    break;
            }

            return canMoveNext;
        }

        /// <summary>
        /// Decides whether moving from the current view to a day-level view is allowed. The global
        /// AllowViewNavigation switch is checked first; after that the required AllowedViews flag
        /// depends on the current view.
        /// </summary>
        internal static bool IsAllowViewNavigation(ISchedulerViewInfo schedulerViewInfo)
        {
            if (!schedulerViewInfo.AllowViewNavigation)
            {
                return false;
            }

            if (!schedulerViewInfo.AllowViewNavigation && schedulerViewInfo.AllowedViews.HasFlag(SchedulerViews.Default))
            {
                return false;
            }

            // Agenda may go to either Day or TimelineDay, so either flag is enough.
            if (schedulerViewInfo.View == SchedulerView.Agenda)
            {
                if (schedulerViewInfo.AllowedViews.HasFlag(SchedulerViews.Day) ||
                    schedulerViewInfo.AllowedViews.HasFlag(SchedulerViews.TimelineDay))
                {
                    return true;
                }

                return false;
            }

            // Non-timeline views (Day, Week, WorkWeek, Month) need the Day flag, timeline views
            // need TimelineDay. For example, Week with AllowedViews holding only Week and Month
            // gives false.
            if (!IsTimelineView(schedulerViewInfo.View))
            {
                if (!schedulerViewInfo.AllowedViews.HasFlag(SchedulerViews.Day))
                {
                    return false;
                }
            }
            else
            {
                if (!schedulerViewInfo.AllowedViews.HasFlag(SchedulerViews.TimelineDay))
                {
                    return false;
                }
            }

            return true;
        }

        internal static int GetDefaultDayTextSize()
        {
            return 12;
        }

        internal static double GetIconWidth()
        {
            return 35.0;
        }

        /// <summary>
        /// Maps a calendar name to a new System.Globalization calendar; every call creates a fresh
        /// instance. Matching is exact and case-sensitive, and any other name, null included, falls
        /// back to the current UI culture's calendar.
        /// </summary>
        internal static System.Globalization.Calendar GetCalendar(string calendarType)
        {
            switch (calendarType)
            {
                case "Gregorian":
                    return new System.Globalization.GregorianCalendar();
                case "Hebrew":
                    return new System.Globalization.HebrewCalendar();
                case "Hijri":
                    return new System.Globalization.HijriCalendar();
                case "Korean":
                    return new System.Globalization.KoreanCalendar();
                case "Persian":
                    return new System.Globalization.PersianCalendar();
                case "Taiwan":
                    return new System.Globalization.TaiwanCalendar();
                case "ThaiBuddhist":
                    return new System.Globalization.ThaiBuddhistCalendar();
                case "Japanese":
                    return new System.Globalization.JapaneseCalendar();
                case "UmAlQura":
                    return new System.Globalization.UmAlQuraCalendar();
                default:
                    return System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.Calendar;
            }
        }

        /// <summary>
        /// Gregorian keeps the user's current UI culture so formats stay local. Other calendar
        /// types build a culture from the fixed language tag in GetLanguage and attach the matching
        /// calendar; names without a tag return the current UI culture.
        /// </summary>
        internal static System.Globalization.CultureInfo GetCultureInfo(string calendarType)
        {
            if (calendarType == "Gregorian")
            {
                return System.Globalization.CultureInfo.CurrentUICulture;
            }

            var language = GetLanguage(calendarType);
            if (string.IsNullOrEmpty(language))
            {
                return System.Globalization.CultureInfo.CurrentUICulture;
            }

            // CreateSpecificCulture expands a neutral tag such as "fa" into a specific culture, so
            // the result can carry date formats.
            var culture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
            // DateTimeFormat.Calendar only accepts calendars listed in the culture's
            // OptionalCalendars; any other calendar makes the setter throw
            // ArgumentOutOfRangeException, so each language tag must stay paired with its
            // calendar.
            culture.DateTimeFormat.Calendar = GetCalendar(calendarType);
            return culture;
        }

        /// <summary>
        /// Gives one language tag per non-Gregorian calendar; Hijri and UmAlQura share one.
        /// Gregorian and unknown names return an empty string, which GetCultureInfo treats as "use
        /// the current UI culture".
        /// </summary>
        internal static string GetLanguage(string calendarType)
        {
            switch (calendarType)
            {
                case "Hebrew":
                    return "he-IL";
                case "Hijri":
                case "UmAlQura":
                    return "ar-SA";
                case "Persian":
                    return "fa";
                case "ThaiBuddhist":
                    return "th-TH";
                case "Taiwan":
                    return "zh-TW";
                case "Korean":
                    return "ko-KR";
                case "Japanese":
                    return "ja-JP";
                default:
                    return string.Empty;
            }
        }

        internal static bool IsSmartScheduler(IAiAssistViewLayout? schedulerInfo)
        {
            // A null layout counts as not smart, so callers need no separate null check.
            if (schedulerInfo == null || !schedulerInfo.IsSmartScheduler)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gregorian returns the scheduler's own resource culture instead of the current UI
        /// culture; other types use the calendar-specific culture built by GetCultureInfo.
        /// </summary>
        internal static System.Globalization.CultureInfo GetCurrentUICultureInfo(CalendarType calendarType)
        {
            var culture = GetCultureInfo(calendarType.ToString());
            if (IsDefaultCalendar(calendarType))
            {
                return SfSchedulerResources.CultureInfo;
            }

            return culture;
        }

        internal static bool IsDefaultCalendar(CalendarType calendarType)
        {
            // Only Gregorian counts as the default calendar; every other CalendarType value gives
            // false.
            if (calendarType == CalendarType.Gregorian)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a new instance of the first generic type argument of obj's runtime type, so an
        /// object typed as a generic collection of T yields a new T. A non-generic type gives an
        /// empty argument array and indexing it throws IndexOutOfRangeException.
        /// </summary>
        [UnconditionalSuppressMessage("Trimming", "IL2062", Justification = "Type is known to have a public parameterless constructor.")]
        internal static object CreateObject(object? obj)
        {
            return CreateInstance(obj.GetType().GetGenericArguments()[0]);
        }

        /// <summary>
        /// Creates a fresh object of the same runtime type as obj through its public parameterless
        /// constructor; property values from obj are not carried over.
        /// </summary>
        [UnconditionalSuppressMessage("Trimming", "IL2072", Justification = "Type is known to have a public parameterless constructor.")]
        internal static object CreateCustomObject(object obj)
        {
            return CreateInstance(obj.GetType());
        }
        /// <summary>
        /// The DynamicallyAccessedMembers annotation tells the trimmer to keep the type's
        /// parameterless constructor and public properties. Activator.CreateInstance throws
        /// MissingMethodException when the type has no public parameterless constructor.
        /// </summary>
        internal static object CreateInstance([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor | DynamicallyAccessedMemberTypes.PublicProperties)] Type type)
        {
            return Activator.CreateInstance(type);
        }
        [UnconditionalSuppressMessage("Trimming", "IL2067", Justification = "Type is known to have a public parameterless constructor.")]
        internal static System.Reflection.PropertyInfo GetPropertyInfo(Type type, object obj)
        {
            // Forwards to the annotated overload; the suppression above covers the trimming
            // warning raised by passing an unannotated Type.
            return GetPropertyInfoCustomType(type, obj);
        }

        /// <summary>
        /// Looks up a public property whose name is obj's ToString() text, so a mapping value of
        /// "Subject" finds a property named Subject. A null obj gives null, and a name with no
        /// matching property also gives null from GetProperty. GetProperty throws
        /// AmbiguousMatchException when more than one property shares the name.
        /// </summary>
        internal static System.Reflection.PropertyInfo GetPropertyInfoCustomType([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] Type type, object obj)
        {
            if (obj == null)
            {
                return null;
            }

            var key = obj.ToString();
            return type.GetProperty(key);
        }

        [UnconditionalSuppressMessage("Trimming", "IL2067", Justification = "Type is known to have a public parameterless constructor.")]
        internal static System.Reflection.PropertyInfo GetPropertyInfo(Type type, object obj, Type returnType)
        {
            return GetPropertyInfoCustomType(type, obj, returnType);
        }

        /// <summary>
        /// Same lookup, but the property must also have the given return type; a property with the
        /// same name and a different type is not returned.
        /// </summary>
        internal static System.Reflection.PropertyInfo GetPropertyInfoCustomType([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] Type type, object obj, Type returnType)
        {
            if (obj == null)
            {
                return null;
            }

            var key = obj.ToString();
            return type.GetProperty(key, returnType);
        }

        /// <summary>
        /// Mirror of IsValidNextDatesNavigation for paging backward against minDate; the
        /// canMoveNext flag here reports whether moving back is allowed. visibleDates must not be
        /// empty, and views not listed keep true.
        /// </summary>
        internal static bool IsValidPreviousDatesNavigation(List<DateTime> visibleDates, SchedulerView view, int numberOfVisibleWeeks, DateTime minDate)
        {
            bool canMoveNext = true;
            switch (view)
            {
                case SchedulerView.Day:
                case SchedulerView.Week:
                case SchedulerView.TimelineDay:
                case SchedulerView.TimelineWeek:
                case SchedulerView.TimelineMonth:
                    {
                        // The first visible date is compared by date only: a minDate on or after
                        // it means the previous page holds nothing reachable.
                        var startDate = visibleDates[0];
                        if (minDate.Date >= startDate.Date)
                        {
                            canMoveNext = false;
                        }
                    }
                    break;
                case SchedulerView.WorkWeek:
                case SchedulerView.TimelineWorkWeek:
                    {
                        // The start of the span is taken as the last visible date minus six days,
                        // covering a full seven-day week even when fewer dates are listed.
                        var startDate = visibleDates[visibleDates.Count - 1].AddDays(-6);
                        if (minDate.Date >= startDate.Date)
                        {
                            canMoveNext = false;
                        }
                    }
                    break;
                case SchedulerView.Month:
                    if (numberOfVisibleWeeks == 6)
                    {
                        // As in the forward check, the middle date identifies the displayed month
                        // of a six-week grid that includes days from neighbouring months.
                        var middleDate = visibleDates[visibleDates.Count / 2];
                        // Backward is blocked when the middle month is the minimum month or
                        // earlier in the same year, or its year is before the minimum year.
                        // minDate in month 3 with the middle in month 3 gives false; a middle in
                        // month 4 gives true.
                        if ((middleDate.Month <= minDate.Month && middleDate.Year == minDate.Year) || middleDate.Year < minDate.Year)
                        {
                            canMoveNext = false;
                        }
                    }
                    else
                    {
                        // Fewer than six weeks shows only whole consecutive weeks, so the first
                        // visible date is compared directly.
                        var startDate = visibleDates[0];
                        if (minDate.Date >= startDate.Date)
                        {
                            canMoveNext = false;
                        }
                    }

                    break;
            }

            return canMoveNext;
        }

        internal static void DrawText(ICanvas canvas, string text, ITextElement textStyle, Microsoft.Maui.Graphics.Rect rect, Microsoft.Maui.Graphics.HorizontalAlignment horizontalAlignment = Microsoft.Maui.Graphics.HorizontalAlignment.Left,
            Microsoft.Maui.Graphics.VerticalAlignment verticalAlignment = Microsoft.Maui.Graphics.VerticalAlignment.Top)
        {
            // A negative width or height skips drawing without an error; zero-sized rectangles
            // still reach the canvas.
            if (rect.Height < 0 || rect.Width < 0)
            {
                return;
            }

            canvas.DrawText(text, rect, horizontalAlignment, verticalAlignment, textStyle);
        }

        /// <summary>
        /// Draws a circular repeat symbol inside a fontSize square whose top-left corner is rect's
        /// origin; rect's width and height are not read. Stroke width and every offset scale with
        /// fontSize. With fontSize 10: stroke 1, xPosition 5, yPosition 2, and both arcs use a 6 ×
        /// 6 box at (X + 2, Y + 2).
        /// </summary>
        internal static void DrawRecurrenceIcon(ICanvas canvas, Microsoft.Maui.Graphics.Rect rect, Microsoft.Maui.Graphics.Color color, double fontSize, bool isChangedOccurrence)
        {
            canvas.StrokeColor = color;
            canvas.StrokeSize = (float)(fontSize / 10);
            PathF path = new PathF();
            float xPosition = (float)(fontSize / 2);
            float yPosition = (float)(fontSize * 0.2);
            float doubleYPosition = yPosition * 2;
            // Top arrowhead: from the top centre (X + 5, Y) out to (X + 7, Y + 2) and back to (X +
            // 5, Y + 4) for fontSize 10; the bottom one mirrors it from the bottom centre and
            // points the other way.
            path.MoveTo((float)(rect.X + xPosition), (float)(rect.Y + 0));
            path.LineTo((float)(rect.X + xPosition + yPosition), (float)(rect.Y + yPosition));
            path.LineTo((float)(rect.X + xPosition), (float)(rect.Y + doubleYPosition));
            // MoveTo starts a second subpath, so the two arrowheads are filled as separate
            // triangles and are not joined by a line.
            path.MoveTo((float)(rect.X + xPosition), (float)(rect.Y + fontSize));
            path.LineTo((float)(rect.X + xPosition - yPosition), (float)(rect.Y + fontSize - yPosition));
            path.LineTo((float)(rect.X + xPosition), (float)(rect.Y + fontSize - doubleYPosition));
            canvas.FillColor = color;
            canvas.FillPath(path);
            // Both arcs share one bounding square inset by yPosition and are drawn open (closed is
            // false), so no chord is added; together they form the circular body between the
            // arrowheads.
            canvas.DrawArc((float)(rect.X + yPosition), (float)(rect.Y + yPosition), (float)(fontSize - doubleYPosition),
                (float)(fontSize - doubleYPosition), 220, 90, true, false);

            canvas.DrawArc((float)(rect.X + yPosition), (float)(rect.Y + yPosition), (float)(fontSize - doubleYPosition), (float)(fontSize - doubleYPosition),
                40, 270, true, false);

            // A changed occurrence gets a diagonal stroke from top-left to bottom-right across the
            // icon, inset 2 pixels from each corner.
            if (isChangedOccurrence)
            {
                float changedOccurrenceMargin = 2;
                canvas.DrawLine((float)(rect.X + changedOccurrenceMargin), (float)(rect.Y + changedOccurrenceMargin), (float)(rect.X + fontSize - changedOccurrenceMargin),
                    (float)(rect.Y + fontSize - changedOccurrenceMargin));
            }
        }

        /// <summary>
        /// Draws the recurrence icon centred vertically in rect at its trailing edge (right in LTR,
        /// left in RTL). When a span arrow icon shares that edge, the icon moves inward by
        /// GetSpanIconWidth. Returns FontSize + 2 as the height used.
        /// </summary>
        internal static double DrawCenterRecurrenceIcon(ICanvas canvas, Microsoft.Maui.Graphics.Rect rect, SchedulerAppointment appointment, SchedulerTextStyle textStyle, bool isRTL, bool isForwardSpanIcon)
        {
            double padding = 2;
            // Centring: rect height 30 with font size 12 gives yPosition 9, so the icon runs from
            // Y + 9 to Y + 21.
            double yPosition = (rect.Height - textStyle.FontSize) / 2;
            double height = textStyle.FontSize + padding;
            // With rect X 0, width 100 and font size 12: LTR without a span icon gives 100 − 12 −
            // 2 = 86, LTR with one gives 100 − 12 − 16 = 72; RTL gives 2 without a span icon and
            // 16 with one.
            var xPosition = isRTL ? (isForwardSpanIcon ? rect.X + GetSpanIconWidth(textStyle.FontSize) : rect.X + padding) : (isForwardSpanIcon ? (rect.X + rect.Width) - textStyle.FontSize - GetSpanIconWidth(textStyle.FontSize) :
                (rect.X + rect.Width) - textStyle.FontSize - padding);
            // The diagonal mark is passed as true only when RecurrenceId is set and
            // IsOccurrenceReminderDismissed is false.
            bool isRecurrence = appointment.RecurrenceId != null;
            DrawRecurrenceIcon(canvas, new Microsoft.Maui.Graphics.Rect(xPosition, rect.Y + yPosition, textStyle.FontSize, textStyle.FontSize), textStyle.TextColor,
                textStyle.FontSize, isRecurrence && !appointment.IsOccurrenceReminderDismissed);

            return height;
        }

        internal static double GetSpanIconWidth(double fontSize)
        {
            // Span icon width is the font size plus 4, for example 12 becomes 16.
            int padding = 4;
            return fontSize + padding;
        }

        /// <summary>
        /// Draws the recurrence icon in the bottom trailing corner of a time-slot appointment on
        /// top of a filled rounded square of side FontSize + 2. The icon is pulled away from the
        /// corner by half of outerCircleDiameter, which grows with the appointment's border radius.
        /// </summary>
        internal static void DrawTimeSlotRecurrenceIcon(ICanvas canvas, Microsoft.Maui.Graphics.Rect rect, SchedulerAppointment appointment, SchedulerTextStyle textStyle, bool isRTL, Microsoft.Maui.Graphics.Color iconBackgroundColor, float borderRadius)
        {
            double padding = 2;
            // The background's corner radius is 10% of rect height, capped at 2: height 15 gives
            // 1.5, height 40 gives 2.
            double cornerRadius = rect.Height * 0.1;
            cornerRadius = cornerRadius > 2 ? 2 : cornerRadius;
            double valueXAndY = 0.75f;
            double outerCircleDiameter = 0;
            // When borderRadius reaches half the smaller side (rounded up), the inset is that
            // half-side × 0.75; when it is only larger than cornerRadius, borderRadius × 0.75;
            // otherwise 0. For a 100 × 40 rect with borderRadius 8 and cornerRadius 2: 8 < 20, so
            // the diameter is 6 and the offset 3.
            if (borderRadius >= Math.Ceiling(Math.Min(rect.Width / 2, rect.Height / 2)))
            {
                outerCircleDiameter = Math.Ceiling(Math.Min(rect.Width / 2, rect.Height / 2)) * valueXAndY;
            }
            else if (borderRadius > cornerRadius)
            {
                outerCircleDiameter = borderRadius * valueXAndY;
            }

            // Offset from rect.Y: height − font − 2 − diameter / 2. Height 40, font 12 and
            // diameter 6 give 40 − 12 − 2 − 3 = 23.
            double yPosition = rect.Height - textStyle.FontSize - padding - (outerCircleDiameter / 2);
            // In LTR the background and the icon share one x, so the background's extra 2 pixels
            // stick out on the right. In RTL the background starts at X + d/2 and the icon 2
            // pixels further in.
            double backgroundXPosition = isRTL ? rect.X + (outerCircleDiameter / 2) : rect.X + rect.Width - textStyle.FontSize - padding - (outerCircleDiameter / 2);
            double iconXPosition = isRTL ? rect.X + padding + (outerCircleDiameter / 2) : rect.X + rect.Width - textStyle.FontSize - padding - (outerCircleDiameter / 2);
            canvas.FillColor = iconBackgroundColor;
            canvas.FillRoundedRectangle((float)backgroundXPosition, (float)(rect.Y + yPosition), (float)(textStyle.FontSize + padding),
                (float)(textStyle.FontSize + padding), (float)cornerRadius);
            bool isRecurrence = appointment.RecurrenceId != null;
            DrawRecurrenceIcon(canvas, new Microsoft.Maui.Graphics.Rect(iconXPosition, rect.Y + yPosition, textStyle.FontSize, textStyle.FontSize),
                textStyle.TextColor, textStyle.FontSize, isRecurrence && !appointment.IsOccurrenceReminderDismissed);
        }

        /// <summary>
        /// Splits a flags value into single views in ascending numeric order of the enum values, as
        /// Enum.GetValues returns them. Default is skipped so it never appears as a view of its
        /// own.
        /// </summary>
        internal static List<SchedulerViews> GetAllowedViewCollection(SchedulerViews allowedViews)
        {
            List<SchedulerViews> allowedViewCollection = new List<SchedulerViews>();
            foreach (SchedulerViews view in Enum.GetValues(typeof(SchedulerViews)))
            {
                if (view == SchedulerViews.Default)
                {
                    continue;
                }

                if (allowedViews.HasFlag(view))
                {
                    allowedViewCollection.Add(view);
                }
            }

            return allowedViewCollection;
        }

        /// <summary>
        /// Returns the weekdays to leave out of the current view. WorkWeek and TimelineWorkWeek
        /// always use the time-slot NonWorkingDays, TimelineMonth uses them only when its
        /// HideNonWorkingDays is set, and Month uses its own setting cast to SchedulerWeekDays when
        /// hidden. Every other case returns None.
        /// </summary>
        internal static SchedulerWeekDays GetNonWorkingDays(SchedulerView currentSchedulerView, SchedulerTimeSlotView timeSlotSettings,
            SchedulerMonthView schedulerMonthView)
        {
            var day = SchedulerWeekDays.None;
            // Short-circuiting means timeSlotSettings.HideNonWorkingDays is read only for
            // TimelineMonth, and schedulerMonthView is touched only in the Month branch.
            if ((currentSchedulerView == SchedulerView.WorkWeek) ||
                (currentSchedulerView == SchedulerView.TimelineWorkWeek) ||
                (currentSchedulerView == SchedulerView.TimelineMonth && timeSlotSettings.HideNonWorkingDays))
            {
                day = timeSlotSettings.NonWorkingDays;
            }
            else if (currentSchedulerView == SchedulerView.Month && schedulerMonthView.HideNonWorkingDays)
            {
                day = (SchedulerWeekDays)schedulerMonthView.NonWorkingDays;
            }

            return day;
        }

        /// <summary>
        /// Maps a single flag to its view; Default or a combination of flags matches no case and
        /// falls back to Day.
        /// </summary>
        internal static SchedulerView GetSchedulerViewFromAllowedView(SchedulerViews view)
        {
            switch (view)
            {
                case SchedulerViews.Day:
                    return SchedulerView.Day;
                case SchedulerViews.Week:
                    return SchedulerView.Week;
                case SchedulerViews.WorkWeek:
                    return SchedulerView.WorkWeek;
                case SchedulerViews.Month:
                    return SchedulerView.Month;
                case SchedulerViews.TimelineDay:
                    return SchedulerView.TimelineDay;
                case SchedulerViews.TimelineWeek:
                    return SchedulerView.TimelineWeek;
                case SchedulerViews.TimelineWorkWeek:
                    return SchedulerView.TimelineWorkWeek;
                case SchedulerViews.TimelineMonth:
                    return SchedulerView.TimelineMonth;
                case SchedulerViews.Agenda:
                    return SchedulerView.Agenda;
            }

            return SchedulerView.Day;
        }

        /// <summary>
        /// Reverse mapping; any view without a case gives Default. The nine listed views round-trip
        /// through both methods unchanged.
        /// </summary>
        internal static SchedulerViews GetAllowedViewFromSchedulerView(SchedulerView view)
        {
            switch (view)
            {
                case SchedulerView.Day:
                    return SchedulerViews.Day;
                case SchedulerView.Week:
                    return SchedulerViews.Week;
                case SchedulerView.WorkWeek:
                    return SchedulerViews.WorkWeek;
                case SchedulerView.Month:
                    return SchedulerViews.Month;
                case SchedulerView.TimelineDay:
                    return SchedulerViews.TimelineDay;
                case SchedulerView.TimelineWeek:
                    return SchedulerViews.TimelineWeek;
                case SchedulerView.TimelineWorkWeek:
                    return SchedulerViews.TimelineWorkWeek;
                case SchedulerView.TimelineMonth:
                    return SchedulerViews.TimelineMonth;
                case SchedulerView.Agenda:
                    return SchedulerViews.Agenda;
            }

            return SchedulerViews.Default;
        }

        /// <summary>
        /// Fixed padding per view: Day 10, Week and WorkWeek 3, Month 4, timeline views 5, and 3
        /// for any other view, Agenda included.
        /// </summary>
        internal static double GetCellPadding(SchedulerView view)
        {
            switch (view)
            {
                case SchedulerView.Day:
                    return 10;
                case SchedulerView.Week:
                case SchedulerView.WorkWeek:
                    return 3;
                case SchedulerView.Month:
                    return 4;
                case SchedulerView.TimelineDay:
                case SchedulerView.TimelineWeek:
                case SchedulerView.TimelineWorkWeek:
                case SchedulerView.TimelineMonth:
                    return 5;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Resolves the width of one time slot. NaN means unset and gives 75 for TimelineMonth, 50
        /// otherwise. -1 means fit to width: viewWidth 1200 over 24 slots gives 50. Any other
        /// value, negatives included, is used as given.
        /// </summary>
        internal static float GetTimeIntervalSize(double timeIntervalSize, SchedulerView schedulerView = SchedulerView.Day,
            double viewWidth = 0, int timeSlotCount = 0)
        {
            if (double.IsNaN(timeIntervalSize))
            {
                return schedulerView == SchedulerView.TimelineMonth ? 75 : 50;
            }
            else if (timeIntervalSize == -1)
            {
                // Callers passing -1 must supply viewWidth and a positive timeSlotCount; with both
                // left at their defaults of 0 the float division gives NaN.
                return (float)viewWidth / timeSlotCount;
            }
            else
            {
                return (float)timeIntervalSize;
            }
        }

        internal static float GetViewHeaderDayTextSize(SchedulerView schedulerView, double fontSize)
        {
            // -1 means unset and gives 14; schedulerView is not consulted.
            if (fontSize != -1)
            {
                return (float)fontSize;
            }

            return 14;
        }

        internal static float GetViewHeaderHeight(SchedulerView schedulerView, double height)
        {
            // -1 means unset: Month gets 32, Day, Week and WorkWeek get 60, and every other view
            // (timeline, Agenda) gets 40.
            if (height != -1)
            {
                return (float)height;
            }

            if (schedulerView == SchedulerView.Month)
            {
                return 32;
            }

            if (IsVerticalTimeSlotView(schedulerView))
            {
                return 60;
            }

            return 40;
        }

        internal static double GetTimelineAppointmentHeight(double appointmentHeight, SchedulerView view)
        {
            // -1 means unset: TimelineMonth gets 40, other timeline views 50.
            if (appointmentHeight != -1)
            {
                return appointmentHeight;
            }

            if (view == SchedulerView.TimelineMonth)
            {
                return 40;
            }

            return 50;
        }

        /// <summary>
        /// Radius of the circle behind today's date: half the larger text dimension plus 5, capped
        /// at the distance from the top edge to the text's vertical middle less one. Text 16 × 12
        /// at top 4 gives a middle at 10, an uncapped radius of 13 and a result of 9.
        /// </summary>
        internal static float GetTodayCircleRadius(string text, double textTopPosition, float fontSize, Microsoft.Maui.Controls.FontAttributes fontAttributes, string fontFamily)
        {
            var textSize = StringExtensions.Measure(text, fontSize, fontAttributes, fontFamily);
            textTopPosition += textSize.Height * 0.5f;
            var radius = textSize.Width > textSize.Height ? textSize.Width / 2 : textSize.Height / 2;
            radius += 5;
            radius = (textTopPosition - 1) > radius ? radius : textTopPosition - 1;
            return (float)radius;
        }

        internal static DateTime GetDisplayDate(DateTime displayDate, DateTime minDate, DateTime maxDate)
        {
            // An inverted range (min after max) returns displayDate unchanged instead of clamping
            // to either bound.
            if (minDate > maxDate)
            {
                return displayDate;
            }

            // Otherwise displayDate is clamped into [minDate, maxDate], keeping each bound's time
            // of day.
            if (displayDate < minDate)
            {
                return minDate;
            }

            if (displayDate > maxDate)
            {
                return maxDate;
            }

            return displayDate;
        }

        internal static int GetNumberOfVisibleWeeks(SchedulerMonthView schedulerMonthView)
        {
            // Clamps the month's week count to 1..6: 0 becomes 1 and 8 becomes 6.
            if (schedulerMonthView.NumberOfVisibleWeeks < 1)
            {
                return 1;
            }

            if (schedulerMonthView.NumberOfVisibleWeeks > 6)
            {
                return 6;
            }

            return schedulerMonthView.NumberOfVisibleWeeks;
        }

        /// <summary>
        /// Uses a half-open range [min, max), so a selectedDate equal to maxDisplayDate is out of
        /// range. With isDateBeyondMinMaxDates the lower bound is the minimum's midnight: for a
        /// minimum of 10:00, 08:00 on the same day is out without the flag and in with it.
        /// </summary>
        internal static bool IsOutOfMinMaxDateRange(DateTime minDisplayDate, DateTime maxDisplayDate, DateTime selectedDate, bool isDateBeyondMinMaxDates = false)
        {
            if (isDateBeyondMinMaxDates)
            {
                return selectedDate < minDisplayDate.Date || selectedDate >= maxDisplayDate;
            }

            return minDisplayDate > selectedDate || maxDisplayDate <= selectedDate;
        }

        /// <summary>
        /// Number of time slots in one day. TimelineMonth has one cell per day; other views divide
        /// the visible minutes by the adjusted interval. StartHour 9, EndHour 17 and 30 minutes
        /// give 480 / 30 = 16.
        /// </summary>
        internal static int GetHorizontalLinesCount(SchedulerTimeSlotView timeSlotSettings, SchedulerView view)
        {
            if (view == SchedulerView.TimelineMonth)
            {
                return 1;
            }

            var visibleDuration = GetVisibleDuration(timeSlotSettings) * 60d;
            var timeInterval = GetTimeInterval(timeSlotSettings);
            return (int)(visibleDuration / timeInterval);
        }

        /// <summary>
        /// Defaults to 24 hours unless 0 ≤ StartHour ≤ EndHour ≤ 24, in which case it is EndHour −
        /// StartHour. Equal hours give 0, and a null settings object gives 24.
        /// </summary>
        internal static double GetVisibleDuration(SchedulerTimeSlotView timeSlotSettings)
        {
            var visibleDuration = 24d;
            if (timeSlotSettings != null && timeSlotSettings.StartHour >= 0 && timeSlotSettings.EndHour <= 24 && timeSlotSettings.StartHour <= timeSlotSettings.EndHour)
            {
                visibleDuration = timeSlotSettings.EndHour - timeSlotSettings.StartHour;
            }

            return visibleDuration;
        }

        /// <summary>
        /// Adjusts TimeInterval so it divides the visible minutes exactly. A valid interval that
        /// does not divide them is raised one minute at a time until it does: 480 minutes with 25
        /// becomes 30. A negative interval or one longer than the visible span gives 60.
        /// </summary>
        internal static double GetTimeInterval(SchedulerTimeSlotView timeSlotSettings)
        {
            var visibleDuration = GetVisibleDuration(timeSlotSettings) * 60d;
            var timeInterval = timeSlotSettings.TimeInterval.TotalMinutes;
            // An interval of 0 makes visibleDuration % 0 NaN, which fails the equality, so the
            // loop below raises it to 1 and 1 is returned.
            if (timeInterval >= 0 && timeInterval <= visibleDuration && visibleDuration % timeInterval == 0)
            {
                return timeInterval;
            }
            else if (timeInterval >= 0 && timeInterval <= visibleDuration)
            {
                do
                {
                    timeInterval++;
                }
                while (visibleDuration % timeInterval != 0);

                return timeInterval;
            }

            return 60;
        }

        internal static int GetCompactWidth()
        {
            // Fixed width threshold of 640.
            return 640;
        }

        /// <summary>
        /// Month and multi-day headers show only the first letter of the default day name ("Mon"
        /// becomes "M"); a custom format or a non-Gregorian calendar keeps the full string.
        /// Single-day headers are upper-cased in the current culture. Week and WorkWeek count as
        /// multi-day unless numberOfVisibleDays is exactly 1, so the default 0 still qualifies.
        /// </summary>
        internal static string GetViewHeaderDayText(SchedulerView schedulerView, string dayFormat, string dayString, CalendarType calendarType, int numberOfVisibleDays = 0)
        {
            if (schedulerView == SchedulerView.Month || ((numberOfVisibleDays != 1) && (schedulerView == SchedulerView.Week || schedulerView == SchedulerView.WorkWeek))
                || numberOfVisibleDays > 1)
            {
                if (!IsDefaultCalendar(calendarType))
                {
                    return dayString;
                }

                if (dayFormat != "default")
                {
                    return dayString;
                }

                // Substring(0, 1) throws on an empty dayString.
                return dayString.Substring(0, 1);
            }

            return dayString.ToUpper();
        }

        /// <summary>
        /// Gregorian follows the view's effective flow direction, and a null view counts as
        /// left-to-right. Hebrew, Hijri, UmAlQura and Persian always give right-to-left whatever
        /// the flow direction; every other calendar gives left-to-right.
        /// </summary>
        internal static bool IsRTL(View view, CalendarType calendarType)
        {
            if (IsDefaultCalendar(calendarType))
            {
                if (view == null)
                {
                    return false;
                }

                // EffectiveFlowDirection is a flags value, so the right-to-left bit is masked out
                // rather than compared for equality.
                if ((((IVisualElementController)view).EffectiveFlowDirection & EffectiveFlowDirection.RightToLeft) == EffectiveFlowDirection.RightToLeft)
                {
                    return true;
                }

                return false;
            }
            else if (calendarType == CalendarType.Hebrew || calendarType == CalendarType.Hijri || calendarType == CalendarType.UmAlQura || calendarType == CalendarType.Persian)
            {
                return true;
            }

            return false;
        }

        internal static float GetMonthWeekNumberWidth(bool showWeekNumber)
        {
            // Reserves a 30-pixel column for week numbers only when they are shown.
            return showWeekNumber ? 30 : 0;
        }

        internal static float GetDateTimeVerticalPosition(float timeSlotHeight, DateTime dateTime, double timeInterval, double startHour)
        {
            // Minutes after StartHour divided by the interval give the slot count, multiplied by
            // the slot height. 10:30 with StartHour 9, a 30-minute interval and 50-pixel slots
            // gives 90 / 30 × 50 = 150; times before StartHour come out negative.
            return (float)((dateTime.TimeOfDay - TimeSpan.FromHours(startHour)).TotalMinutes / timeInterval * timeSlotHeight);
        }

        /// <summary>
        /// Returns the horizontal offset of a date-time in a timeline or horizontal resource view,
        /// then mirrors it for right-to-left layouts. TimelineMonth and resource layouts place by
        /// day index alone; other timelines also add the time of day.
        /// </summary>
        internal static double GetDateTimeHorizontalPosition(ISchedulerViewInfo schedulerViewInfo, DateTime dateTime, int dayIndex, int visibleDatesCount, double viewPortWidth)
        {
            double xPosition;
            bool isHorizontalResourceView = (IsVerticalTimeSlotView(schedulerViewInfo.View) && IsHorizontalResourceViewDesktop(schedulerViewInfo));
            // In the horizontal resource layout each column is the total resource width divided by
            // dates × resources; otherwise the timeline's configured interval width is used.
            double viewPortSize = isHorizontalResourceView ? HorizontalResourceViewDesktopViewPortWidth(schedulerViewInfo, viewPortWidth) : 0;
            var timeIntervalSize = !isHorizontalResourceView ? GetTimeIntervalSize(schedulerViewInfo.TimelineView.TimeIntervalWidth, schedulerViewInfo.View)
            : viewPortSize / (visibleDatesCount * schedulerViewInfo.SchedulerResources?.Count ?? 1);
            if (schedulerViewInfo.View == SchedulerView.TimelineMonth)
            {
                // TimelineMonth has one column per day, so the time of day is ignored.
                xPosition = dayIndex * timeIntervalSize;
            }
            else if (isHorizontalResourceView)
            {
                xPosition = dayIndex * timeIntervalSize;
            }
            else
            {
                // Minutes since StartHour plus one full visible day for each day before dayIndex,
                // divided by the interval, times the slot width. StartHour 8, EndHour 18,
                // 60-minute slots 100 wide, dayIndex 1 at 10:00: (120 + 600) / 60 × 100 = 1200.
                xPosition = ((dateTime.TimeOfDay - TimeSpan.FromHours(schedulerViewInfo.TimelineView.StartHour)).TotalMinutes +
                             (dayIndex * (schedulerViewInfo.TimelineView.EndHour - schedulerViewInfo.TimelineView.StartHour) * 60)) /
                             GetTimeInterval(schedulerViewInfo.TimelineView) * timeIntervalSize;
            }
            // For right-to-left the offset is counted from the right edge. In timeline views the
            // total width is recomputed as slots × slot width × dates; when less than one viewport
            // remains after x, x is clamped to the start of the last full viewport, not below 0.
            // Total 2400, viewport 800: x 1200 gives 400, x 1800 gives 1600.
            if (schedulerViewInfo.IsRTLLayout)
            {
                if (!isHorizontalResourceView)
                {
                    viewPortSize = GetHorizontalLinesCount(schedulerViewInfo.TimelineView, schedulerViewInfo.View) * timeIntervalSize * visibleDatesCount;
                }

                if (!isHorizontalResourceView && (viewPortWidth + xPosition) >= viewPortSize)
                {
                    xPosition = Math.Max(0, viewPortSize - viewPortWidth);
                }
                else
                {
                    // The horizontal resource path always mirrors without the clamp, so its result
                    // can be negative.
                    xPosition = viewPortSize - xPosition - viewPortWidth;
                }
            }

            return xPosition;
        }
        /// <summary>
        /// With 3 dates and 2 resources, dateIndex 0 and resIndex 1 give index 3 under Resource
        /// grouping (second resource block) and index 1 under Date grouping (second resource under
        /// the first date).
        /// </summary>
        internal static int GetHorizontalResourceDateIndex(ISchedulerViewInfo resourceViewInfo, int dateIndex, int visibleDatesCount, int resourceCount, int resIndex)
        {
            int index;
            //To render visible dates under each resource when GroupResource type is 'resource'.
            if (IsResourceType(resourceViewInfo))
            {
                index = (resIndex * visibleDatesCount) + dateIndex;
            }
            else
            {
                // To render visible resource under each dates when GroupResource type is 'date'.
                index = (dateIndex * resourceCount) + resIndex;
            }

            return index;
        }
        /// <summary>
        /// Same placement as GetDateTimeHorizontalPosition but with a known cell width and no RTL
        /// handling. In TimelineMonth an end date carrying any time past midnight reaches the next
        /// day's boundary, so an appointment ending at 12:00 on dayIndex 3 with 100-pixel cells
        /// ends at 400, while one ending exactly at midnight ends at 300.
        /// </summary>
        internal static float FindDateTimeHorizontalPosition(float cellWidth, DateTime dateTime, int dayIndex, SchedulerTimeSlotView timeSlotSettings, bool isTimelineMonth = false, bool isMaxDate = false)
        {
            if (isTimelineMonth)
            {
                if (isMaxDate)
                {
                    if (dateTime.TimeOfDay.TotalMilliseconds > 0)
                    {
                        dayIndex++;
                    }
                }
                return (dayIndex * cellWidth);
            }
            // Same formula as the non-month timeline branch above: minutes since StartHour plus
            // whole visible days, over the adjusted interval, times the cell width.
            return (float)(((dateTime.TimeOfDay - TimeSpan.FromHours(timeSlotSettings.StartHour)).TotalMinutes +
                            (dayIndex * (timeSlotSettings.EndHour - timeSlotSettings.StartHour) * 60)) /
                            GetTimeInterval(timeSlotSettings) * cellWidth);
        }

        /// <summary>
        /// Single-day layout means exactly one visible day in any non-month view, or Day view with
        /// 0 or 1 days, so Day's default 0 counts as single. Week with 0 gives false, and Day with
        /// 2 gives false.
        /// </summary>
        internal static bool IsSingleNumberOfDay(SchedulerView view, int numberOfVisibleDays)
        {
            return (numberOfVisibleDays == 1 && (view != SchedulerView.Month && view != SchedulerView.TimelineMonth)) ||
                    (view == SchedulerView.Day && !(numberOfVisibleDays > 1));
        }

        /// <summary>
        /// In single-day layout the header column is as wide as the time ruler but at least 50;
        /// otherwise it spans the total width.
        /// </summary>
        internal static double GetTimeRulerBasedViewHeaderWidth(double timeRulerSize, int numberOfVisibleDays, SchedulerView schedulerView, double totalWidth)
        {
            if (SchedulerViewHelper.IsSingleNumberOfDay(schedulerView, numberOfVisibleDays))
            {
                return timeRulerSize > 50 ? timeRulerSize : 50;
            }

            return totalWidth;
        }

        /// <summary>
        /// Single-day layout without side-by-side resources places the all-day panel at 0;
        /// otherwise it starts below the DaysView header height, with -1 resolved by
        /// GetViewHeaderHeight.
        /// </summary>
        internal static double GetAllDayTopPosition(ISchedulerViewInfo schedulerViewInfo)
        {
            if (!IsHorizontalResourceViewDesktop(schedulerViewInfo) &&
                IsSingleNumberOfDay(schedulerViewInfo.View, schedulerViewInfo.DaysView.NumberOfVisibleDays))
            {
                return 0;
            }
            else
            {
                return GetViewHeaderHeight(schedulerViewInfo.View, schedulerViewInfo.DaysView.ViewHeaderSettings.Height);
            }
        }

        internal static Color BrushToColorConverter(Brush color)
        {
            // A null result from ToColor becomes Transparent, so callers always get a colour.
            return ((Paint)color).ToColor() ?? Colors.Transparent;
        }

        /// <summary>
        /// Shows the current-time line only when it is enabled, the view is not Month or
        /// TimelineMonth, and the current time converted to the scheduler's time zone lies within
        /// StartHour..EndHour inclusive. Null settings give false. The result reads DateTime.Now,
        /// so it changes as time passes.
        /// </summary>
        internal static bool CanShowCurrentTimeIndicator(SchedulerTimeSlotView timeSlotSettings, SchedulerView view, TimeZoneInfo schedulerTimeZoneInfo)
        {
            if (timeSlotSettings == null || !timeSlotSettings.ShowCurrentTimeIndicator || view == SchedulerView.Month || view == SchedulerView.TimelineMonth)
            {
                return false;
            }

            double time = SchedulerDateTimeHelper.ConvertDateTimeToSchedulerTimeZone(DateTime.Now, TimeZoneInfo.Local, schedulerTimeZoneInfo).TimeOfDay.TotalHours;
            if (time >= timeSlotSettings.StartHour && time <= timeSlotSettings.EndHour)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pixels per hour are 60 / interval × slot size; the current hour fraction times that,
        /// minus StartHour times that, gives the offset. A 30-minute interval with 50-pixel slots
        /// gives 100 per hour, so 10:15 with StartHour 8 lands at 225.
        /// </summary>
        internal static float GetTimeIndicatorPosition(float timeIntervalSize, double timeInterval, double startHour, TimeZoneInfo schedulerTimeZone)
        {
            var currentTime = SchedulerDateTimeHelper.ConvertDateTimeToSchedulerTimeZone(DateTime.Now, TimeZoneInfo.Local, schedulerTimeZone);
            var totalMinutes = 60 / timeInterval * timeIntervalSize;
            return ((currentTime.Hour + (currentTime.Minute / 60.0f) + (currentTime.Second / 3600.0f)) * (float)totalMinutes)
                    - ((float)startHour * (float)totalMinutes);
        }

        /// <summary>
        /// Shortens single-line text to fit a width with a ".." suffix. Text is returned as is for
        /// negative sizes, when it already fits, or when the font size alone exceeds the width.
        /// Otherwise one character is dropped per measurement until the shortened text plus ".."
        /// fits, so the cost grows with text length.
        /// </summary>
        internal static string TrimText(string text, double width, float fontSize, SchedulerTextStyle schedulerTextStyle)
        {
            if (fontSize < 0 || width < 0)
            {
                return text;
            }

            // A copy of the style carries the requested size so the caller's style object is not
            // changed by measuring.
            SchedulerTextStyle textStyle = GetSchedulerTextStyle(schedulerTextStyle, fontSize);
            var textSize = StringExtensions.Measure(text, (ITextElement)textStyle);
            if (textSize.Width < width || fontSize > width)
            {
                return text;
            }

            var newText = text;
            // The + 1 on the truncated width keeps one pixel of slack before the text counts as
            // fitting.
            while (((int)textSize.Width + 1) > width)
            {
                newText = newText.Substring(0, newText.Length - 1);
                textSize = StringExtensions.Measure(newText + "..", (ITextElement)textStyle);
            }

            return newText + "..";
        }

        /// <summary>
        /// Fits text into a width × height box, letting each line wrap over as many rows as fit,
        /// and adds no ellipsis. Negative sizes return the text unchanged; null or empty returns an
        /// empty string.
        /// </summary>
        internal static string TrimTextDayView(string text, double width, double height, float fontSize, SchedulerTextStyle schedulerTextStyle)
        {
            if (fontSize < 0 || width < 0 || height < 0)
            {
                return text;
            }

            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            SchedulerTextStyle textStyle = GetSchedulerTextStyle(schedulerTextStyle, fontSize);

            // Each segment is measured in turn; trimming stops at the first segment that would
            // overflow the height. Each kept segment loses characters until its one-line width
            // fits rows × width, where rows come from the whole height: height 60 with 15-pixel
            // lines gives 4 rows, so a 100-wide box allows about 400.
            if (text.Contains("\r\n") || text.Contains("\n"))
            {
                var texts = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                var resultTexts = new List<string>();
                double totalHeight = 0;

                foreach (var item in texts)
                {
                    var textSizeInner = StringExtensions.Measure(item, (ITextElement)textStyle);
                    if (totalHeight + textSizeInner.Height > height)
                    {
                        break;
                    }

                    var currentText = item;
                    var lines = (int)(height / textSizeInner.Height);
                    while (((int)textSizeInner.Width + 1) > (lines * width) && currentText.Length > 0)
                    {
                        currentText = currentText.Substring(0, currentText.Length - 1);
                        textSizeInner = StringExtensions.Measure(currentText, (ITextElement)textStyle);
                    }

                    resultTexts.Add(currentText);
                    totalHeight += textSizeInner.Height;
                }

                // Segments are rejoined with Environment.NewLine, so "\r\n" and "\n" separators
                // may come back as the other form.
                return string.Join(Environment.NewLine, resultTexts);
            }
            else
            {
                var textSizeFull = StringExtensions.Measure(text, (ITextElement)textStyle);
                // A single line taller than the box returns an empty string rather than a partial
                // line.
                if (textSizeFull.Height > height)
                {
                    return string.Empty;
                }

                var newText = text;
                var lines = (int)(height / textSizeFull.Height);
                while (((int)textSizeFull.Width + 1) > (lines * width) && newText.Length > 0)
                {
                    newText = newText.Substring(0, newText.Length - 1);
                    textSizeFull = StringExtensions.Measure(newText, (ITextElement)textStyle);
                }

                return newText;
            }
        }

        /// <summary>
        /// Shortens a week label such as "Week 12" to fit. The full text is returned when it fits,
        /// an empty string when the font size exceeds the width, and the text unchanged when it has
        /// no space. Otherwise the localized week word loses one character at a time with ".."
        /// before the number, giving "We..12"; once the word is used up only the number remains.
        /// </summary>
        internal static string TrimWeekNumberText(double weekNumberViewWidth, string text, IHeader hearInfo)
        {
            var weekNumberStyle = hearInfo.WeekNumberStyle;
            var fontSize = GetWeekNumberFontSize(weekNumberStyle, hearInfo.View, hearInfo.DaysViewNumberOfVisibleDays);
            var textSize = StringExtensions.Measure(text, (float)fontSize, weekNumberStyle.TextStyle.FontAttributes, weekNumberStyle.TextStyle.FontFamily);
            if (textSize.Width < weekNumberViewWidth)
            {
                return text;
            }
            else if (fontSize > weekNumberViewWidth)
            {
                return string.Empty;
            }

            var texts = text.Split(" ", StringSplitOptions.None);
            if (texts == null || texts.Length <= 1)
            {
                return text;
            }

            // The last space-separated token is taken as the number, and the prefix comes from the
            // localized resource rather than from text itself.
            var weekLength = texts[texts.Length - 1];
            var weeks = SfSchedulerResources.GetLocalizedString("Week");
            if (string.IsNullOrEmpty(weeks))
            {
                return text;
            }

            while (textSize.Width > weekNumberViewWidth)
            {
                if (weeks.Length == 0)
                {
                    return weekLength;
                }

                weeks = weeks.Substring(0, weeks.Length - 1);
                textSize = StringExtensions.Measure(weeks + ".." + weekLength, (float)fontSize, weekNumberStyle.TextStyle.FontAttributes, weekNumberStyle.TextStyle.FontFamily);
            }

            return weeks + ".." + weekLength;
        }

        /// <summary>
        /// Builds a new style with the source's colour, attributes, scaling and family and the
        /// given size; the source style is left unchanged.
        /// </summary>
        internal static SchedulerTextStyle GetSchedulerTextStyle(SchedulerTextStyle textStyle, double fontSize)
        {
            return new SchedulerTextStyle()
            {
                TextColor = textStyle.TextColor,
                FontSize = fontSize,
                FontAttributes = textStyle.FontAttributes,
                FontAutoScalingEnabled = textStyle.FontAutoScalingEnabled,
                FontFamily = textStyle.FontFamily
            };
        }

        /// <summary>
        /// -1 means unset: Month gets 14, multi-day Week or WorkWeek (days other than 1) and Day
        /// with more than one day get 14, and everything else gets 12. This is the same multi-day
        /// rule GetViewHeaderDayText uses.
        /// </summary>
        internal static float GetWeekNumberFontSize(SchedulerWeekNumberStyle weekNumberStyle, SchedulerView schedulerView, int numberOfVisibleDays)
        {
            if (weekNumberStyle.TextStyle.FontSize != -1)
            {
                return (float)weekNumberStyle.TextStyle.FontSize;
            }
            else if (schedulerView == SchedulerView.Month)
            {
                return 14;
            }
            else if ((numberOfVisibleDays != 1 && (schedulerView == SchedulerView.Week || schedulerView == SchedulerView.WorkWeek))
                || (schedulerView == SchedulerView.Day && numberOfVisibleDays > 1))
            {
                return 14;
            }

            return 12;
        }

        internal static string GetHeaderWeekNumberText(IHeader headerInfo)
        {
            var weekStartDate = SchedulerDateTimeHelper.GetWeekStartDate(headerInfo.VisibleDates);
            var weekNumber = GetWeekNumber(headerInfo.CalendarType, weekStartDate, headerInfo.FirstDayOfWeek);
            // The localized word, one space and the number; TrimWeekNumberText relies on that
            // space to find the number.
            return SfSchedulerResources.GetLocalizedString("Week") + " " + weekNumber.ToString();
        }

        /// <summary>
        /// Non-Gregorian calendars use their own GetWeekOfYear with the FirstDay rule, where week 1
        /// starts on the first day of the year. For Gregorian the current UI culture's calendar is
        /// used when it is not a GregorianCalendar; otherwise SchedulerDateTimeHelper's own
        /// numbering applies.
        /// </summary>
        internal static int GetWeekNumber(CalendarType calendarType, DateTime dateTime, DayOfWeek firstDayOfWeek)
        {
            var weekNumber = 0;

            if (!IsDefaultCalendar(calendarType))
            {
                var calendar = GetCalendar(calendarType.ToString());
                weekNumber = calendar.GetWeekOfYear(dateTime, System.Globalization.CalendarWeekRule.FirstDay, firstDayOfWeek);
            }
            else
            {
                // To get week number based on current culture when calendar type is Gregorian.
                var calendar = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.Calendar;
                // Calendar classes keep Object.ToString, so this compares full type names against
                // a fresh GregorianCalendar.
                if (calendar.ToString() != GetCalendar(calendarType.ToString()).ToString())
                {
                    return calendar.GetWeekOfYear(dateTime, System.Globalization.CalendarWeekRule.FirstDay, firstDayOfWeek);
                }
                else
                {
                    weekNumber = SchedulerDateTimeHelper.GetWeekNumberOfYear(dateTime);
                }
            }

            return weekNumber;
        }

        internal static SchedulerTimeSlotView GetTimeSlotSettings(ISchedulerViewInfo schedulerViewInfo)
        {
            // Timeline views read TimelineView; every other view, Month and Agenda included, reads
            // DaysView.
            return IsTimelineView(schedulerViewInfo.View) ? schedulerViewInfo.TimelineView : schedulerViewInfo.DaysView;
        }

        /// <summary>
        /// Picks the date-time to scroll to. A date equal to the selected, minimum or maximum date
        /// is kept as is. On the same day as the current display date its time of day is carried
        /// over, except when that time is exactly one second. Today and the vertical time-slot
        /// views keep the given time; everything else is cut to midnight.
        /// </summary>
        internal static DateTime GetMoveToDateTime(DateTime displayDate, ISchedulerViewInfo schedulerViewInfo)
        {
            if (displayDate.Equals(schedulerViewInfo.SelectedDate) ||
                displayDate.Equals(schedulerViewInfo.MinimumDateTime) ||
                displayDate.Equals(schedulerViewInfo.MaximumDateTime))
            {
                return displayDate;
            }
            else if (schedulerViewInfo.DisplayDate.Date.Equals(displayDate.Date)
                && schedulerViewInfo.DisplayDate.TimeOfDay.TotalSeconds != 1)
            {
                return displayDate.Date.Add(schedulerViewInfo.DisplayDate.TimeOfDay);
            }
            else if (displayDate.Date.Equals(DateTime.Now.Date) || IsVerticalTimeSlotView(schedulerViewInfo.View))
            {
                return displayDate;
            }
            else
            {
                return displayDate.Date;
            }
        }

        /// <summary>
        /// A BindingContext already set by the template is kept; only a view without one gets info.
        /// Flow direction is always set from isRTL. Content that is not a View makes the cast throw
        /// InvalidCastException.
        /// </summary>
        internal static View? CreateTemplateView(DataTemplate template, object info, bool isRTL)
        {
            View? view = (View?)template.CreateContent();
            if (view!.BindingContext == null)
            {
                view.BindingContext = info;
            }

            view.FlowDirection = isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

            return view;
        }

        internal static double GetMinimumFontSize(double fontSize)
        {
            // Font sizes below 10 are raised to 10; larger sizes pass through.
            if (fontSize < 10)
            {
                fontSize = 10;
            }

            return fontSize;
        }

        /// <summary>
        /// Style for the day name in a view header. Size and attributes come from DayTextStyle,
        /// with -1 resolved to 14. A disabled date takes colour, family and scaling from the
        /// disabled style; otherwise today's date (local clock) uses the today highlight brush
        /// colour.
        /// </summary>
        internal static SchedulerTextStyle GetViewHeaderDayTextStyle(ISchedulerViewInfo viewHeaderInfo, DateTime dateTime, bool isDisabledDate)
        {
            SchedulerTextStyle textStyle = new SchedulerTextStyle();
            var viewHeaderSettings = viewHeaderInfo.DaysView.ViewHeaderSettings;
            textStyle.FontSize = GetViewHeaderDayTextSize(viewHeaderInfo.View, viewHeaderSettings.DayTextStyle.FontSize);
            textStyle.FontAttributes = viewHeaderSettings.DayTextStyle.FontAttributes;
            textStyle.FontAutoScalingEnabled = viewHeaderSettings.DayTextStyle.FontAutoScalingEnabled;
            if (isDisabledDate)
            {
                textStyle.TextColor = viewHeaderInfo.DisabledDateTextStyle.TextColor;
                textStyle.FontFamily = viewHeaderInfo.DisabledDateTextStyle.FontFamily;
                textStyle.FontAutoScalingEnabled = viewHeaderInfo.DisabledDateTextStyle.FontAutoScalingEnabled;
            }
            else
            {
                textStyle.TextColor = dateTime.Date == DateTime.Now.Date ? BrushToColorConverter(viewHeaderInfo.TodayHighlightBrush) : viewHeaderSettings.DayTextStyle.TextColor;
                textStyle.FontFamily = viewHeaderSettings.DayTextStyle.FontFamily;
                textStyle.FontAutoScalingEnabled = viewHeaderSettings.DayTextStyle.FontAutoScalingEnabled;
            }

            return textStyle;
        }

        /// <summary>
        /// Style for the date number in a view header, with -1 resolved to 16. Disabled dates come
        /// first, then today, then the normal date style. The today test compares the full dateTime
        /// with today's midnight, so only a value at exactly midnight matches.
        /// </summary>
        internal static SchedulerTextStyle GetViewHeaderDateTextStyle(ISchedulerViewInfo viewHeaderInfo, DateTime dateTime, bool isDisabledDate)
        {
            SchedulerTextStyle textStyle = new SchedulerTextStyle();
            var viewHeaderSettings = viewHeaderInfo.DaysView.ViewHeaderSettings;
            textStyle.FontSize = GetViewHeaderDateTextSize(viewHeaderSettings.DateTextStyle.FontSize);
            textStyle.FontAttributes = viewHeaderSettings.DateTextStyle.FontAttributes;
            textStyle.FontAutoScalingEnabled = viewHeaderSettings.DateTextStyle.FontAutoScalingEnabled;
            if (isDisabledDate)
            {
                textStyle.TextColor = viewHeaderInfo.DisabledDateTextStyle.TextColor;
                textStyle.FontFamily = viewHeaderInfo.DisabledDateTextStyle.FontFamily;
                textStyle.FontAutoScalingEnabled = viewHeaderInfo.DisabledDateTextStyle.FontAutoScalingEnabled;
            }
            else if (dateTime == DateTime.Now.Date)
            {
                textStyle.TextColor = viewHeaderInfo.TodayTextStyle.TextColor;
                textStyle.FontFamily = viewHeaderInfo.TodayTextStyle.FontFamily;
                textStyle.FontAutoScalingEnabled = viewHeaderInfo.TodayTextStyle.FontAutoScalingEnabled;
            }
            else
            {
                textStyle.TextColor = viewHeaderInfo.DaysView.ViewHeaderSettings.DateTextStyle.TextColor;
                textStyle.FontFamily = viewHeaderInfo.DaysView.ViewHeaderSettings.DateTextStyle.FontFamily;
                textStyle.FontAutoScalingEnabled = viewHeaderInfo.DaysView.ViewHeaderSettings.DateTextStyle.FontAutoScalingEnabled;
            }

            return textStyle;
        }

        internal static float GetViewHeaderDateTextSize(double fontSize)
        {
            // -1 means unset and gives 16.
            if (fontSize != -1)
            {
                return (float)fontSize;
            }

            return 16;
        }

        internal static double GetDefaultMonthDayFontSize()
        {
            return 14;
        }

        internal static Color GetContrastColor(Color color)
        {
            // Luminosity above 0.7 gets black text, anything else white; a null colour makes the
            // lifted comparison false and gives white. Luminosity 0.8 gives black.
            if (color?.GetLuminosity() > 0.7)
            {
                return Colors.Black;
            }

            return Colors.White;
        }

        internal static bool IsDateWithinVisibleDates(DateTime dateTime, DateTime visibleStart, DateTime visibleEnd)
        {
            // Includes the start and excludes the end: [visibleStart, visibleEnd).
            return (dateTime == visibleStart || (visibleStart < dateTime && dateTime < visibleEnd));
        }

        /// <summary>
        /// In a six-week grid whose first date belongs to the previous month, the first row is
        /// leading days, so the date one week later is returned to land inside the current month.
        /// With fewer weeks, or a first date already in the month, the first date is returned.
        /// </summary>
        internal static DateTime GetMonthViewHeaderDates(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates, int currentMonth, int numberOfVisibleWeeks)
        {
            if (visibleDates[0].Month == currentMonth || numberOfVisibleWeeks != 6)
            {
                return visibleDates[0];
            }

            return visibleDates[0].Date.AddDays(7);
        }

        internal static object? GetFirstItem(System.Collections.IEnumerable collection)
        {
            var enumerator = collection.GetEnumerator();
            // An empty collection gives null, so a null result may mean either no items or a first
            // item that is null.
            return (enumerator != null && enumerator.MoveNext()) ? enumerator.Current : null;
        }

        /// <summary>
        /// An explicit slot width (anything but -1, NaN included, which resolves to 50 or 75) sets
        /// the total to slots × slot width × dates: 24 × 50 × 7 = 8400. With -1 the given width is
        /// kept.
        /// </summary>
        internal static double GetTimelineTotalWidth(ISchedulerViewInfo schedulerViewInfo, double width, int timeSlotCount, int visibleDatesCount)
        {
            if (schedulerViewInfo.TimelineView.TimeIntervalWidth != -1)
            {
                var size = GetTimeIntervalSize(schedulerViewInfo.TimelineView.TimeIntervalWidth, schedulerViewInfo.View);
                width = timeSlotCount * size * visibleDatesCount;
            }

            return width;
        }

        internal static double GetViewPortWidth(double width)
        {
            // The virtual viewport spans three times the visible width.
            return width * 3;
        }

        /// <summary>
        /// Timeline header height is the view header height (timeline settings, -1 becomes 40) plus
        /// the time ruler height, except for TimelineMonth, which has no time ruler row.
        /// </summary>
        internal static double GetTimelineHeaderLayoutHeight(ISchedulerViewInfo schedulerViewInfo)
        {
            var viewHeaderHeight = GetViewHeaderHeight(schedulerViewInfo.View, schedulerViewInfo.TimelineView.ViewHeaderSettings.Height);
            var timeRulerHeight = 0.0;
            if (schedulerViewInfo.View != SchedulerView.TimelineMonth)
            {
                timeRulerHeight = schedulerViewInfo.TimelineView.TimeRulerHeight;
            }

            return viewHeaderHeight + timeRulerHeight;
        }

        internal static string GetDefaultDayFormat(SchedulerViewHeaderSettings viewHeaderSettings)
        {
            // The "default" marker maps to the abbreviated day-name pattern "ddd"; any other
            // format string passes through.
            if (viewHeaderSettings.DayFormat == "default")
            {
                return "ddd";
            }

            return viewHeaderSettings.DayFormat;
        }

        /// <summary>
        /// Detaches the old element and attaches the new one to the scheduler; either may be null.
        /// </summary>
        internal static void SetParent(Element? oldElement, Element? newElement, SfScheduler parentElement)
        {
            if (oldElement != null)
            {
                oldElement.Parent = null;
            }

            if (newElement != null)
            {
                newElement.Parent = parentElement;
            }
        }

        internal static double GetHeaderArrowBeforePadding()
        {
            // Fixed padding before the header arrow.
            return 10;
        }

        internal static double GetHeaderTextAndDropArrowPadding()
        {
            // Fixed gap between header text and the drop-down arrow.
            return 24;
        }

        internal static double GetDatePickerCalendarWidthPadding()
        {
            // Fixed extra width added to the date picker calendar.
            return 12;
        }

        internal static double GetDatePickerHeightPadding()
        {
            // Fixed extra height added to the date picker.
            return 8;
        }

        /// <summary>
        /// An explicit background brush wins; otherwise Month and all other views each get their
        /// own fixed colour.
        /// </summary>
        internal static Color GetWeekNumberBackground(SchedulerView view, SchedulerWeekNumberStyle weekNumberStyle)
        {
            if (weekNumberStyle.Background != null)
            {
                return BrushToColorConverter(weekNumberStyle.Background);
            }
            else if (view == SchedulerView.Month)
            {
                return Color.FromArgb("#F7F2Fb");
            }

            return Color.FromArgb("#E7E0EC");
        }

        internal static bool EnableLiquidGlassEffect(IHeader headerInfo)
        {
            // Returns false for every header.
            return false;
        }

        /// <summary>
        /// Extension form of GetTimeSlotSettings that reads straight from the scheduler:
        /// TimelineView for timeline views, DaysView otherwise.
        /// </summary>
        internal static SchedulerTimeSlotView GetDayViewSettingsBase(this SfScheduler scheduler)
        {
            if (SchedulerViewHelper.IsTimelineView(scheduler.View))
            {
                return scheduler.TimelineView;
            }
            else
            {
                return scheduler.DaysView;
            }
        }
        /// <summary>
        /// Returns the row slot where the inline appointment panel opens below the date it shows,
        /// or -1. It is the date's row plus one, clamped to the last slot that still leaves room
        /// for the panel.
        /// </summary>
        internal static int CalculateRowPosition(MonthViewLayout monthViewLayout)
        {
            // A null inline date becomes MinValue, which is not among the visible dates, so
            // IndexOf returns -1.
            DateTime currentDate = monthViewLayout.CurrentInlineViewDate ?? DateTime.MinValue;
            int columnCount = NonWorkingDaysHelper.GetVisibleColumnCount(monthViewLayout.SchedulerViewInfo.MonthView);
            // Integer division turns the date's flat index into its row. A missing date gives
            // IndexOf = -1, and -1 / columnCount is 0 in C#, so a missing date is mapped to row
            // -1 directly. The check below catches that case.
            int dateIndex = monthViewLayout.VisibleDates.IndexOf(currentDate);
            int selectedRow = dateIndex < 0 ? -1 : dateIndex / columnCount;
            var visibleWeeks = GetNumberOfVisibleWeeks(monthViewLayout.SchedulerViewInfo.MonthView);
            if (selectedRow < 0 || visibleWeeks == 1)
            {
                return -1;
            }

            int tappedIndex = selectedRow + 1;
            // Above three weeks the panel spans two rows, so the slot is capped at weeks − 2,
            // otherwise at weeks − 1. With 6 weeks, row 1 gives 2 and row 5 gives 4; with 3 weeks,
            // row 2 gives 2.
            int maxRowCount = visibleWeeks - (visibleWeeks > 3 ? 2 : 1);
            if (selectedRow >= maxRowCount)
            {
                tappedIndex = maxRowCount;
            }

            return tappedIndex;
        }

        /// <summary>
        /// Top of the inline panel: header height plus one cell height per row slot. Header 40,
        /// month height 600 and 6 weeks give 100-pixel cells, so slot 2 starts at 240. With one
        /// week it stays at the header.
        /// </summary>
        internal static double CalculateInlineViewYPosition(double viewHeaderHeight, int visibleWeeks, double monthViewHeight, double inlineViewHeight, int index)
        {
            double startYPosition = viewHeaderHeight;
            if (visibleWeeks > 1)
            {
                var cellHeight = monthViewHeight / visibleWeeks;
                startYPosition += cellHeight * index;
            }
            return startYPosition;
        }

        /// <summary>
        /// The panel takes two rows above three weeks, one row for two or three weeks and none for
        /// one, matching the row cap in CalculateRowPosition.
        /// </summary>
        internal static double CalculateInlineViewHeight(int visibleWeeks, double cellHeight)
        {
            if (visibleWeeks > 3)
            {
                return cellHeight * 2;
            }
            else if (visibleWeeks <= 1)
            {
                return 0;
            }
            return cellHeight;
        }
        /// <summary>
        /// Height is padding + n × appointmentHeight + (n − 1) × spacing + padding, never less than
        /// one appointment. Three 20-pixel items with spacing 4 give 12 + 60 + 8 + 12 = 92. An
        /// empty list gives 12 − 4 + 12 = 20 before that floor; a null list gives 0.
        /// </summary>
        internal static double GetInlineAppointmentViewHeight(List<SchedulerAppointment> appointments, float appointmentHeight, float spacing)
        {
            if (appointments == null)
            {
                return 0;
            }

            float padding = GetMonthInlineAppointmentPadding();
            double height = padding;
            float verticalSpacing = spacing;

            foreach (var appointment in appointments)
            {
                height += appointmentHeight;
            }

            height += (appointments.Count - 1) * verticalSpacing + padding;
            return height < appointmentHeight
             ? appointmentHeight
             : height;
        }

        /// <summary>
        /// Without side-by-side resources every column qualifies; with them, only the tapped column
        /// that equals the first column of the given resource block.
        /// </summary>
        internal static bool HasResourceView(ISchedulerViewInfo viewInfo, int inlineCol, int actualCol)
        {
            if (!IsHorizontalResourceViewDesktop(viewInfo))
            {
                return true;
            }

            return inlineCol == actualCol;
        }

        /// <summary>
        /// True when the tapped slot is the capped last slot: weeks − 2 above three weeks,
        /// otherwise weeks − 1. With 6 weeks, slot 4 matches.
        /// </summary>
        internal static bool IsSkipFirstRowRenderer(ISchedulerViewInfo schedulerViewInfo, int tappedIndex)
        {
            return schedulerViewInfo.MonthView.NumberOfVisibleWeeks > 3 ? (tappedIndex == (schedulerViewInfo.MonthView.NumberOfVisibleWeeks - 2))
                : (tappedIndex == (schedulerViewInfo.MonthView.NumberOfVisibleWeeks - 1));
        }
        /// <summary>
        /// Only above three weeks, when the tapped slot is weeks − 1; with 6 weeks, slot 5 matches.
        /// </summary>
        internal static bool IsSkipSecondRowRenderer(ISchedulerViewInfo schedulerViewInfo, int tappedIndex)
        {
            return schedulerViewInfo.MonthView.NumberOfVisibleWeeks > 3 && tappedIndex == (schedulerViewInfo.MonthView.NumberOfVisibleWeeks - 1);
        }
        /// <summary>
        /// Draws a vertical grid line at xPosition that skips the inline panel. Below the capped
        /// slot the line is split around the panel: header 40, cells 100, tapped row 1 and panel
        /// 200 give segments 40→240 and 440→bottom. Otherwise the panel sits at the bottom and one
        /// segment runs from the header to its top.
        /// </summary>
        internal static void DrawVerticalLineWithInlineView(ICanvas canvas, float xPosition, float viewHeaderHeight, float monthCellHeight, float inlineViewHeight,
                                                            RectF dirtyRect, int tappedRow, int numberOfVisibleWeeks)
        {
            int tappedIndex = numberOfVisibleWeeks - (numberOfVisibleWeeks > 3 ? 2 : 1);
            if (tappedRow < tappedIndex)
            {
                float yPosition = ((tappedRow + 1) * monthCellHeight) + viewHeaderHeight;
                canvas.DrawLine(new PointF(xPosition, viewHeaderHeight), new PointF(xPosition, yPosition));
                canvas.DrawLine(new PointF(xPosition, yPosition + inlineViewHeight), new PointF(xPosition, dirtyRect.Height));
            }
            else
            {
                float yPosition = dirtyRect.Height - inlineViewHeight;
                canvas.DrawLine(new PointF(xPosition, viewHeaderHeight), new PointF(xPosition, yPosition));
            }
        }

        /// <summary>
        /// Shifts a y-position while the inline panel is open, for mapping a point back to a date;
        /// it moves by the same amounts as the hover method below but with the opposite sign. Rows
        /// below an uncapped tapped row move up by the panel height; at the capped slots they move
        /// down by half the panel (above three weeks) or by the whole panel.
        /// </summary>
        internal static void AdjustYPositionForDateCalculationWithInlineView(
            ISchedulerViewInfo viewInfo,
            (bool isTapped, int tappedRow, int tappedCol) result,
            int selectedRow,
            int resourceIndex,
            int columnCount,
            double inlineViewHeight,
            ref double startYPosition)
        {
            // Applies only when a row is tapped, its index is valid and the resource block matches
            // the tapped column, so other resources' rows stay unshifted.
            if (result.isTapped && result.tappedRow >= 0 && HasResourceView(viewInfo, result.tappedCol, resourceIndex * columnCount))
            {
                var visibleWeeks = GetNumberOfVisibleWeeks(viewInfo.MonthView);
                int maxRowCount = visibleWeeks - (visibleWeeks > 3 ? 2 : 1);
                if (selectedRow > result.tappedRow && result.tappedRow < maxRowCount)
                {
                    startYPosition -= inlineViewHeight;
                }
                else if (IsSkipFirstRowRenderer(viewInfo, result.tappedRow))
                {
                    if (visibleWeeks > 3)
                    {
                        startYPosition += inlineViewHeight / 2;
                    }
                    else
                    {
                        startYPosition += inlineViewHeight;
                    }
                }
                else if (IsSkipSecondRowRenderer(viewInfo, result.tappedRow))
                {
                    startYPosition += inlineViewHeight;
                }
            }
        }
        /// <summary>
        /// Shifts a y-position for selection and hover drawing while the inline panel is open; each
        /// shift is the negative of the one in the date method above, so applying both leaves y
        /// unchanged.
        /// </summary>
        internal static void AdjustYPositionForSelectionHoverWithInlineView(
            ISchedulerViewInfo viewInfo,
            (bool isTapped, int tappedRow, int tappedCol) result,
            int selectedRow,
            int resourceIndex,
            int columnCount,
            double inlineViewHeight,
            ref double startYPosition)
        {
            if (result.isTapped && result.tappedRow >= 0 && HasResourceView(viewInfo, result.tappedCol, resourceIndex * columnCount))
            {
                var visibleWeeks = GetNumberOfVisibleWeeks(viewInfo.MonthView);
                int maxRowCount = visibleWeeks - (visibleWeeks > 3 ? 2 : 1);
                if (selectedRow > result.tappedRow && result.tappedRow < maxRowCount)
                {
                    startYPosition += inlineViewHeight;
                }
                else if (IsSkipFirstRowRenderer(viewInfo, result.tappedRow))
                {
                    if (visibleWeeks > 3)
                    {
                        startYPosition -= inlineViewHeight / 2;
                    }
                    else
                    {
                        startYPosition -= inlineViewHeight;
                    }
                }
                else if (IsSkipSecondRowRenderer(viewInfo, result.tappedRow))
                {
                    startYPosition -= inlineViewHeight;
                }
            }
        }

        internal static float GetMonthInlineAppointmentPadding()
        {
            // Fixed padding applied both above and below the appointment list in
            // GetInlineAppointmentViewHeight.
            return 12;
        }

        internal static bool IsTransparent(Brush? brush)
        {
            // Only a SolidColorBrush equal to Brush.Transparent counts; null and every other brush
            // type give false.
            return brush is SolidColorBrush solidBrush && solidBrush.Equals(Brush.Transparent);
        }
        #endregion
    }

    #endregion
}
