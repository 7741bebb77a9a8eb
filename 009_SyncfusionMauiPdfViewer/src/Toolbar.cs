#if __IOS__ || __MACCATALYST__
using UIKit;
#endif
using Microsoft.Maui;
using Microsoft.Maui.Controls;
#if __WINUI__
using ProjectExtensions;
#endif
namespace Syncfusion.Maui.PdfViewer
{
    using Syncfusion.Maui.Toolbar;

#nullable disable

    /// <summary>
    /// Specifies Toolbar for the documents
    /// </summary>
    /// <remarks>
    /// This is the base class for <see cref="DocumentToolbar" />.
    /// </remarks>
    public abstract class Toolbar : ToolbarCollection
    {
        #region Fields
        private bool isVisible = true;
        #endregion
        #region Public properties

        /// <summary>
        /// Gets the available tools in this tool bar
        /// </summary>
        /// <value>A <see cref="ToolbarItemCollection" />.</value>
        public ToolbarItemCollection Items { get; internal set; }

        /// <summary>
        /// Gets or sets the name of toolbar.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbar is visible or not
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }

            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.ChangeVisibility(this.isVisible);
                }
            }
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// Gets or sets a value indicating whether this toolbar is added into the view.
        /// </summary>
        internal bool IsAddedInView { get; set; } = false;

        internal SfToolbar ScrollableToolbar { get; set; }
        internal SfToolbar FixedToolbar { get; set; }
        internal SfOverlayToolbar OverlayToolbar { get; set; }
        internal View FixedToolbarView{ get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Change IsVisible property in ToolBar
        /// </summary>
        /// <param name="value"></param>
        internal abstract void ChangeVisibility(bool value);

        /// <summary>
        /// Releases the item views and the toolbars holding them when the viewer is disposed.
        /// </summary>
        internal void DisposeItem()
        {
            if (this.Items != null)
            {
                foreach (ToolbarItem toolbarItem in this.Items.toolbarItems)
                {
                    toolbarItem.View?.Clear();
                }

                this.Items.toolbarItems.Clear();
                this.Items = null;
            }

            this.ScrollableToolbar?.DisposeItem();
            this.ScrollableToolbar = null;
            this.FixedToolbar?.DisposeItem();
            this.FixedToolbar = null;
            this.OverlayToolbar = null;
        }
        #endregion
    }
}
