namespace Syncfusion.Maui.Scheduler

{

    /// <summary>

    /// Provides mapping for a custom resources.

    /// </summary>

    public class SchedulerResourceMapping

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="SchedulerResourceMapping"/> class.

        /// </summary>

        public SchedulerResourceMapping()

        {

            // Every mapping starts empty instead of null, so an unset name is an empty string; all
            // four names are documented as required and must be set to the property names of the
            // custom resource class.
            this.Id = string.Empty;

            this.Name = string.Empty;

            // Holds the name of the colour property, not a colour value.
            this.Background = string.Empty;

            this.Foreground = string.Empty;

        }



        /// <summary>

        /// Gets or sets the resource unique identification number(required).

        /// </summary>

        public string Id { get; set; }



        /// <summary>

        /// Gets or sets the resource name  (required).

        /// </summary>

        public string Name { get; set; }



        /// <summary>

        /// Gets or sets the resource background color  (required).

        /// </summary>

        public string Background { get; set; }



        /// <summary>

        /// Gets or sets the resource foreground color  (required).

        /// </summary>

        public string Foreground { get; set; }

    }

}
