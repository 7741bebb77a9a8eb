namespace Syncfusion.Maui.PdfViewer
{
    using System.ComponentModel;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// A custom entry that handles the positioning and focus control of an editable bookmark.
    /// </summary>
    /// <remarks>
    /// This entry is designed to dynamically update its position and focus state based on bookmark data.
    /// It monitors changes in bookmarking and binding context state and adjusts its visibility and focus accordingly.
    /// </remarks>
    internal sealed class CustomBookmarkEditEntry : Entry
    {
        /// <summary>
        /// The binding context whose property changes this entry currently listens to.
        /// </summary>
        private CustomBookmarkBindingContext? subscribedBindingContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomBookmarkEditEntry"/> class.
        /// </summary>
        internal CustomBookmarkEditEntry()
        {
            // The entry learns about edit mode only by subscribing to each
            // CustomBookmarkBindingContext it is given. Binding contexts of other types are
            // ignored.
            this.BindingContextChanged += this.CustomBookmarkEditEntry_BindingContextChanged;
        }

        /// <summary>
        /// Handles changes in the binding context for this entry.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data containing the updated binding context.</param>
        private void CustomBookmarkEditEntry_BindingContextChanged(object? sender, System.EventArgs e)
        {
            if (this.subscribedBindingContext is not null)
            {
                this.subscribedBindingContext.PropertyChanged -= this.CustomBookmarkEditEntry_PropertyChanged;
                this.subscribedBindingContext = null;
            }

            if (BindingContext is CustomBookmarkBindingContext customBookmarkBindingContext)
            {
                customBookmarkBindingContext.PropertyChanged += this.CustomBookmarkEditEntry_PropertyChanged;
                this.subscribedBindingContext = customBookmarkBindingContext;
            }
        }

        /// <summary>
        /// Handles changes in the properties of the custom bookmark binding context.
        /// </summary>
        /// <param name="sender">The source of the event, expected to be a <see cref="CustomBookmarkBindingContext"/>.</param>
        /// <param name="e">Event data containing information about the changed property.</param>
        private void CustomBookmarkEditEntry_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // This is compared as a string literal, so renaming IsAllowEdit on the binding context
            // would stop edit mode from reaching this entry.
            if (e.PropertyName == "IsAllowEdit")
            {
                if (sender is CustomBookmarkBindingContext customBookmarkBindingContext)
                {
                    if (customBookmarkBindingContext.IsAllowEdit)
                    {
                        this.Focus();

                        if (customBookmarkBindingContext.Bookmark is not null)
                        {
                            // Text is reloaded from the bookmark's Name each time editing starts,
                            // replacing whatever the entry held before.
                            this.Text = customBookmarkBindingContext.Bookmark.Name;
                        }

                        // The selection is set after Text so its length matches the reloaded name.
                        // For "Intro" the first 5 characters are selected, and a null Text selects
                        // nothing.
                        this.CursorPosition = 0;
                        this.SelectionLength = this.Text?.Length ?? 0;
                    }
                    else
                    {
                        this.Unfocus();
                    }
                }
            }
        }
    }
}
