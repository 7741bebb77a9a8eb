using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a section in the comments panel that groups annotations by page.
    /// </summary>
    internal sealed class CommentPageSection : VerticalStackLayout
    {
        #region Fields

        /// <summary>
        /// The page number for this section.
        /// </summary>
        public int PageNumber { get; }

        /// <summary>
        /// The header grid containing the page title and expand icon.
        /// </summary>
        private readonly Grid headerGrid;

        /// <summary>
        /// The label displaying the page title.
        /// </summary>
        private readonly Label pageTitleLabel;

        /// <summary>
        /// The label displaying the expand/collapse icon.
        /// </summary>
        private readonly Label expandIcon;
        /// <summary>
        /// Resolved once per section and reused in every title update; falls back to the literal
        /// text when no localized value is returned.
        /// </summary>
        private readonly string page = CalvaRoResources.GetLocalizedString("Page") ?? "Page";

        /// <summary>
        /// The container for annotations on this page.
        /// </summary>
        internal StackLayout annotationsContainer;

        /// <summary>
        /// The parent CommentsPanel instance.
        /// </summary>
        private readonly CommentsPanel parentPanel;

        /// <summary>
        /// Thin line always shown directly under the header.
        /// </summary>
        private readonly BoxView headerSeparator;

        /// <summary>
        /// Thin line under the list; visible only while the section is expanded.
        /// </summary>
        private readonly BoxView contentSeparator;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of annotations in this page section.
        /// </summary>
        public int AnnotationCount => this.annotationsContainer?.Children.Count ?? 0;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentPageSection"/> class.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="panel">The parent CommentsPanel.</param>
        public CommentPageSection(int pageNumber, CommentsPanel panel)
        {
            this.PageNumber = pageNumber;
            this.parentPanel = panel;

            // Set VerticalStackLayout properties
            this.Spacing = 0;

            // Create header grid
            this.headerGrid = new Grid
            {
                HeightRequest = 56,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }, // Text section (flexible)
                    new ColumnDefinition { Width = GridLength.Auto } // Icon section (fixed width)
                },
                Padding = new Thickness(16, 0),
            };
            // The accessible name and description include the page number so screen readers can
            // tell sections apart.
            CalvaRoExtensions.SetAccessibility(this.headerGrid, "Toggle Page " + pageNumber, "", SemanticHeadingLevel.None);
            SemanticProperties.SetDescription(this.headerGrid, $"Expand or collapse comments for page {pageNumber}");

            // Create page title label
            this.pageTitleLabel = new Label
            {
                Text = $"{this.page} {pageNumber} (0)",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = parentPanel?.CommentsPanelTitleTextColor,
                FontAutoScalingEnabled = false
            };
            CalvaRoExtensions.SetAccessibility(this.pageTitleLabel, "", "", SemanticHeadingLevel.None);
            SemanticProperties.SetDescription(this.pageTitleLabel, $"Comments for page {pageNumber}");

            // Create expand/collapse icon
            this.expandIcon = new Label
            {
                Text = ToolbarMaterialFontName.NextPage,
                FontFamily = "MauiMaterialAssets",
                FontSize = 14,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                WidthRequest = 16,
                HeightRequest = 16,
                FontAutoScalingEnabled= false,
            };

            // Add title and icon to the header grid
            this.headerGrid.Add(this.pageTitleLabel, 0, 0);
            this.headerGrid.Add(this.expandIcon, 1, 0);

            // Create annotations container (initially collapsed)
            this.annotationsContainer = new StackLayout
            {
                IsVisible = false,
                Spacing = 0,
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor()
            };
            // Built from PageNumber, which is fixed at construction, so these labels never need
            // updating.
            CalvaRoExtensions.SetAccessibility(this.annotationsContainer, "Page " + PageNumber + " comments", "", SemanticHeadingLevel.None);
            SemanticProperties.SetDescription(this.annotationsContainer, $"List of annotations and comments on page {PageNumber}.");

            // Create separators below the header and below the content
            this.headerSeparator = new BoxView
            {
                HeightRequest = 1,
                Color = parentPanel?.CommentsPanelHeaderSeparatorColor,
            };
            this.contentSeparator = new BoxView
            {
                HeightRequest = 1,
                Color = parentPanel?.CommentsPanelHeaderSeparatorColor,
                IsVisible = false,
            };

            // Add tap gesture to header
            var headerTapGesture = new TapGestureRecognizer();
            // The handler is attached to the header only, so taps inside the annotation rows do
            // not toggle the section.
            headerTapGesture.Tapped += HeaderGrid_Tapped;
            this.headerGrid.GestureRecognizers.Add(headerTapGesture);

            // Add to VerticalStackLayout
            this.Children.Add(this.headerGrid);
            // Order matters: header, separator, list, then the bottom separator, so the list opens
            // between the two lines.
            this.Children.Add(this.headerSeparator);
            this.Children.Add(this.annotationsContainer);
            this.Children.Add(this.contentSeparator);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles tap events on the header grid to expand/collapse the section.
        /// </summary>
        private void HeaderGrid_Tapped(object sender, TappedEventArgs e)
        {
            // Toggle visibility of annotations container
            this.annotationsContainer.IsVisible = !this.annotationsContainer.IsVisible;
            // The lower separator follows the list's visibility so a collapsed section shows only
            // the header line, not a second line under an empty area.
            this.contentSeparator.IsVisible = this.annotationsContainer.IsVisible;

            // Hide all edit task option menus
            this.parentPanel?.HideAnnotationEditMenus();

            // Update expand icon
            this.expandIcon.Text = this.annotationsContainer.IsVisible
                ? ToolbarMaterialFontName.PreviousPage
                : ToolbarMaterialFontName.NextPage;
        }

        /// <summary>
        /// Adds an annotation to this page section.
        /// </summary>
        /// <param name="annotation">The annotation to add.</param>
        public AnnotationItem? AddAnnotation(Annotation? annotation)
        {
            // A null annotation adds nothing and leaves the count unchanged; callers get null
            // instead of an item.
            if (annotation == null)
            {
                return null;
            }

            // Each call creates a new item even if this annotation is already listed, so
            // duplicates show up as separate rows and raise the count.
            var annotationItem = new AnnotationItem(annotation, this.parentPanel);
            this.annotationsContainer.Children.Add(annotationItem);
            UpdateAnnotationCount();
            return annotationItem;
        }

        /// <summary>
        /// Updates the annotation count displayed in the header.
        /// </summary>
        private void UpdateAnnotationCount()
        {
            // The header count is the number of children in the container, so it stays correct
            // only if every child is an AnnotationItem added or removed through this class; it is
            // refreshed after each add and each successful remove.
            var count = this.annotationsContainer.Children.Count;
            this.pageTitleLabel.Text = $"{this.page} {this.PageNumber} ({count})";
        }

        /// <summary>
        /// Expands the section to show all annotations.
        /// </summary>
        public void ExpandSection()
        {
            // Sets the same three states as a tap that opens the section, but without hiding the
            // edit menus, so calling it when already expanded changes nothing.
            this.annotationsContainer.IsVisible = true;
            this.contentSeparator.IsVisible = true;
            this.expandIcon.Text = ToolbarMaterialFontName.PreviousPage;
        }

        /// <summary>
        /// Collapses the section to hide annotations.
        /// </summary>
        public void CollapseSection()
        {
            // Mirror of ExpandSection; leaves the annotations in place so the count and contents
            // survive collapsing.
            this.annotationsContainer.IsVisible = false;
            this.contentSeparator.IsVisible = false;
            this.expandIcon.Text = ToolbarMaterialFontName.NextPage;
        }

        /// <summary>
        /// Removes an annotation from this page section.
        /// </summary>
        /// <param name="annotation">The annotation to remove.</param>
        /// <returns>True if the annotation was removed, otherwise false.</returns>
        public bool RemoveAnnotation(Annotation? annotation)
        {
            // A null annotation is never found, so it returns false without searching.
            if (annotation == null || this.annotationsContainer == null)
            {
                return false;
            }

            AnnotationItem? annotationItemToRemove = null;

            // Find and remove the annotation from the container
            foreach (var child in this.annotationsContainer.Children)
            {
                // Matches by reference equality on the Annotation, and only the first matching
                // item is taken; if the same annotation was added twice, one call removes a single
                // item and the count drops by one.
                if (child is AnnotationItem item && item.Annotation == annotation)
                {
                    annotationItemToRemove = item;
                    break;
                }
            }

            // When no item matches, the container and the header text are left untouched and false
            // is returned.
            if (annotationItemToRemove != null)
            {
                this.annotationsContainer.Children.Remove(annotationItemToRemove);
                this.UpdateAnnotationCount();
                return true;
            }

            return false;
        }

        #endregion
    }
}
