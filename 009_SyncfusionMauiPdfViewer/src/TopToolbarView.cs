/*
 * The top toolbar, which also keeps references to its undo, redo and zoom items. DisposeItem takes
 * the place of Toolbar.DisposeItem when called through this type. It clears RadioButton and Border
 * item views, empties the item list and sets Items to null, then releases the scrollable toolbar
 * and after it the fixed toolbar. The undo, redo and zoom references are not reset by DisposeItem.
 * ChangeVisibility is empty.
 */
using Syncfusion.Maui.Toolbar;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class TopToolbarView : Toolbar
    {
        /// <summary>
        /// Undo and redo are held as SfToolbarItem instances, unlike ZoomView, which is a
        /// ToolbarItem from this namespace.
        /// </summary>
        internal SfToolbarItem UndoView { get; set; }

        internal SfToolbarItem RedoView { get; set; }

        internal ToolbarItem ZoomView { get; set; }

        internal void DisposeItem()
        {
            if (this.ScrollableToolbar != null)
            {
                // If this block empties the list, the fixed-toolbar block below finds Items null
                // and skips straight to releasing its toolbar.
                ToolbarItemCollection toolbarItems = this.Items;
                if (toolbarItems != null && toolbarItems.Count > 0)
                {
                    foreach (var toolbarItem in toolbarItems.toolbarItems)
                    {
                        ToolbarItem container = toolbarItem;
                        if (container != null)
                        {
                            // Only these two view types are cleared. Views of other types are
                            // removed from the list without being cleared.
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

                    // The list is cleared first and then detached, so the ToolbarItem objects are
                    // no longer reachable from Items.
                    toolbarItems.toolbarItems.Clear();
                    this.Items = null;
                    toolbarItems = null;
                }

                // The SfToolbar releases its own content before this reference is nulled.
                this.ScrollableToolbar.DisposeItem();
                this.ScrollableToolbar = null;
            }

            // This runs even if no scrollable toolbar existed, and in that case it performs the
            // item cleanup itself.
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
        /// Empty, so setting IsVisible only records the flag.
        /// </summary>
        internal sealed override void ChangeVisibility(bool e)
        {
        }
    }
}
