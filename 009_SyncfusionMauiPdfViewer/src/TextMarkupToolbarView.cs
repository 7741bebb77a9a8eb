/*
 * Releases the text markup toolbar's item views and its SfToolbar instances. DisposeItem is not
 * virtual, so it takes the place of Toolbar.DisposeItem only when called through this type. The
 * same teardown runs first for the scrollable toolbar and then for the fixed one. ChangeVisibility
 * is empty, so IsVisible changes only update the stored flag.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class TextMarkupToolbarView : Toolbar
    {
        internal void DisposeItem()
        {
            if (this.ScrollableToolbar != null)
            {
                // When both toolbars exist, only this block sees the items, because it sets Items
                // to null before the fixed-toolbar block runs.
                ToolbarItemCollection toolbarItems = this.Items;
                if (toolbarItems != null && toolbarItems.Count > 0)
                {
                    foreach (var toolbarItem in toolbarItems.toolbarItems)
                    {
                        ToolbarItem container = toolbarItem;
                        if (container != null)
                        {
                            // Each RadioButton or Border item view is cleared. Other view types
                            // are not cleared, but they still leave the list below.
                            if (container.View is RadioButton button)
                            {
                                button.Clear();
                                button = null;
                            }
                            else if (container.View is Border border)
                            {
                                border.Clear();
                                border = null;
                            }
                        }
                    }

                    // Empties the item list and sets Items to null, so Count and GetByName are no
                    // longer reachable through this toolbar.
                    toolbarItems.toolbarItems.Clear();
                    this.Items = null;
                    toolbarItems = null;
                }

                // The SfToolbar is told to release its own content before this reference is
                // cleared.
                this.ScrollableToolbar.DisposeItem();
                this.ScrollableToolbar = null;
            }

            // The fixed toolbar goes through the same teardown, whether or not a scrollable
            // toolbar was present.
            if (this.FixedToolbar != null)
            {
                ToolbarItemCollection toolbarItems = this.Items;
                if (toolbarItems != null && toolbarItems.Count > 0)
                {
                    foreach (var toolbarItem in toolbarItems.toolbarItems)
                    {
                        ToolbarItem container = toolbarItem;
                        if (container != null)
                        {
                            if (container.View is RadioButton button)
                            {
                                button.Clear();
                                button = null;
                            }
                            else if (container.View is Border border)
                            {
                                border.Clear();
                                border = null;
                            }
                        }
                    }

                    toolbarItems.toolbarItems.Clear();
                    this.Items = null;
                    toolbarItems = null;
                }

                this.FixedToolbar.DisposeItem();
                this.FixedToolbar = null;
            }
        }

        /// <summary>
        /// Intentionally a no-op, so the IsVisible setter changes only the stored flag.
        /// </summary>
        internal sealed override void ChangeVisibility(bool e)
        {
        }
    }
}
