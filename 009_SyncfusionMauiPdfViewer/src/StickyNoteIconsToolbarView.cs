/*
 * A toolbar with no visibility logic whose DisposeItem releases item views and both SfToolbar
 * instances. Because the method is not virtual, it replaces Toolbar.DisposeItem only when called
 * through this type. It runs the same release steps for the scrollable toolbar and then for the
 * fixed toolbar. ChangeVisibility is empty, so setting IsVisible only stores the flag.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class StickyNoteIconsToolbarView : Toolbar
    {
        internal void DisposeItem()
        {
            // Items are cleared inside this block. The same loop in the fixed-toolbar block
            // therefore runs only when the scrollable toolbar was already null or the list was
            // empty.
            if (this.ScrollableToolbar != null)
            {
                ToolbarItemCollection toolbarItems = this.Items;
                if (toolbarItems != null && toolbarItems.Count > 0)
                {
                    foreach (var toolbarItem in toolbarItems.toolbarItems)
                    {
                        ToolbarItem container = toolbarItem;
                        if (container != null)
                        {
                            // Only RadioButton and Border views are cleared. Views of other types
                            // are dropped with the list without being cleared.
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

                    // After the list is emptied, Items is set to null, so any later GetByName call
                    // through Items would fail.
                    toolbarItems.toolbarItems.Clear();
                    this.Items = null;
                    toolbarItems = null;
                }

                // The SfToolbar releases its own content before the reference is dropped.
                this.ScrollableToolbar.DisposeItem();
                this.ScrollableToolbar = null;
            }

            // The fixed toolbar is released independently, whether or not a scrollable toolbar
            // existed.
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
        /// Left empty, so toggling IsVisible has no visual effect for this toolbar.
        /// </summary>
        internal sealed override void ChangeVisibility(bool e)
        {
        }
    }
}
