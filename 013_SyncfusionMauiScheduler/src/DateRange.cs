using System;







namespace Syncfusion.Maui.Scheduler

{
    /// <summary>

    /// Represents the range of values between the start and end date.

    /// </summary>

    internal class DateRange

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="DateRange" /> class.

        /// </summary>

        /// <param name="startDate">Initializes the start date value of the date range.</param>

        /// <param name="endDate">Initializes the end date value of the date range.</param>

        internal DateRange(DateTime startDate, DateTime endDate)

        {

            // No check enforces that startDate precedes endDate; callers must pass them in order,
            // and both properties stay writable afterwards.
            StartDate = startDate;

            EndDate = endDate;

        }



        /// <summary>

        /// Gets or sets the start date of the date range.

        /// </summary>

        internal DateTime StartDate { get; set; }



        /// <summary>

        /// Gets or sets the end date of the date range.

        /// </summary>

        internal DateTime EndDate { get; set; }

    }

}
