using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Layouts;
using Color = Microsoft.Maui.Graphics.Color;
using ScrollView = Microsoft.Maui.Controls.ScrollView;
using ContentView = Microsoft.Maui.Controls.ContentView;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Themes;

#nullable disable
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Custom comments panel for CalvaRo that displays annotation comments and replies in a styled panel.
    /// </summary>
    internal partial class CommentsPanel
    {
        /// <summary>
        /// Gets the comments panel background color.
        /// </summary>
        internal Color CommentsPanelBackgroundColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelBackgroundColorProperty);
            }
        }

        /// <summary>
        /// Gets the header separator color.
        /// </summary>
        internal Color CommentsPanelHeaderSeparatorColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelHeaderSeparatorColorProperty);
            }
        }

        /// <summary>
        /// Gets the title text color.
        /// </summary>
        internal Color CommentsPanelTitleTextColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelTitleTextColorProperty);
            }
        }

        /// <summary>
        /// Gets the body text color.
        /// </summary>
        internal Color CommentsPanelBodyTextColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelBodyTextColorProperty);
            }
        }

        /// <summary>
        /// Gets the item hover background color.
        /// </summary>
        internal Color CommentsPanelItemHoverBackgroundColor
        {
            get
            {
                return (Color)GetValue(CommentsPanelItemHoverBackgroundColorProperty);
            }
        }

        /// <summary>
        /// Gets the action button background color.
        /// </summary>
        internal Color CommentsPanelActionButtonBackgroundColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelActionButtonBackgroundColorProperty);
            }
        }

        /// <summary>
        /// Gets the action button text color.
        /// </summary>
        internal Color CommentsPanelActionButtonTextColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelActionButtonTextColorProperty);
            }
        }

        /// <summary>
        /// Gets the edit menu background color.
        /// </summary>
        internal Color CommentsPanelEditMenuBackgroundColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelEditMenuBackgroundColorProperty);
            }
        }

        /// <summary>
        /// Gets the cancel button color.
        /// </summary>
        internal Color CommentsPanelCancelButtonColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelCancelButtonColorProperty);
            }
        }

        /// <summary>
        /// Gets the content background color.
        /// </summary>
        internal Color CommentsPanelContentBackgroundColor 
        {
            get
            {
                return (Color)GetValue(CommentsPanelContentBackgroundColorProperty);
            }
        }

        internal string CommentsPanelCountString
        {
            get
            {
                return (string)GetValue(CommentsPanelCountStringProperty);
            }
            set
            {
                SetValue(CommentsPanelCountStringProperty, value);
            }
        }

        /// <summary>
        /// Stores panel width before entering resized mode
        /// </summary>
        private double panelWidth = ToolbarConstants.CommentsPanelWidth;

        /// <summary>
        /// Runs annotation rebuilds one after another, since they share the prepared list.
        /// </summary>
        private readonly SemaphoreSlim annotationsUpdateLock = new SemaphoreSlim(1, 1);

        #region Custom Public Methods

        /// <summary>
        /// Inserts a new annotation into the comments panel.
        /// </summary>
        /// <param name="e">The annotation to insert.</param>
        internal void InsertAnnotation(Annotation? e)
        {
            // A null annotation or a panel whose content layout was never built is ignored, so
            // nothing is added and the count is not refreshed.
            if (e == null || contentLayout == null)
            {
                return;
            }
            var annotationPageNumber = e.PageNumber;

            CommentPageSection? targetSection = null;
            bool sectionExists = false;

            // Find existing page section
            foreach (var child in contentLayout.Children)
            {
                if (child is CommentPageSection section && section.PageNumber == annotationPageNumber)
                {
                    sectionExists = true;
                    targetSection = section;
                    break;
                }
            }

            AnnotationItem? annotationItem;

            if (sectionExists && targetSection is not null)
            {
                annotationItem = targetSection.AddAnnotation(e);
                if (emptyMessage != null)
                    emptyMessage.IsVisible = false;
            }
            else
            {
                var pageSection = new CommentPageSection(annotationPageNumber, this);
                annotationItem = pageSection.AddAnnotation(e);

                // Sections are kept in ascending page order: the new section goes before the first
                // section with a higher page number, or at the end if none is higher. Example:
                // sections for pages 2 and 5, inserting page 3 gives index 1.
                int insertIndex = 0;
                bool inserted = false;

                for (int i = 0; i < contentLayout.Children.Count; i++)
                {
                    // Children that are not page sections are skipped here, so their positions do
                    // not affect the ordering rule.
                    if (contentLayout.Children[i] is CommentPageSection existingSection && annotationPageNumber < existingSection.PageNumber)
                    {
                        insertIndex = i;
                        inserted = true;
                        break;
                    }
                }

                if (!inserted)
                    insertIndex = contentLayout.Children.Count;

                contentLayout.Children.Insert(insertIndex, pageSection);
                if (emptyMessage != null)
                    emptyMessage.IsVisible = false;
            }
            // Selection happens without navigating the viewer to the page, so adding a comment
            // does not move the document view.
            if (annotationItem != null)
            {
                UpdateCommentsPanelCountString();
                SelectAnnotationItem(annotationItem, true, false);
            }
        }

        /// <summary>
        /// Updates the timestamp of an annotation in the comments panel.
        /// </summary>
        /// <param name="e">The annotation to update.</param>
        internal void UpdateTime(Annotation? e)
        {
            if (e == null) 
            {
                return;
            }
            // The modified date is stamped with local time on the annotation itself before the row
            // is looked up, so it changes even when no matching row is shown.
            e.ModifiedDate = DateTime.Now;

            if (contentLayout != null)
            {
                foreach (var section in contentLayout.Children.OfType<CommentPageSection>())
                {
                    if (section.PageNumber == e.PageNumber)
                    {
                        // Use UI-level matching to avoid list/type differences
                        foreach (var item in section.annotationsContainer.Children.OfType<AnnotationItem>())
                        {
                            // Matching is by reference, not equality, so a different annotation
                            // object with the same values will not be updated.
                            if (ReferenceEquals(item.Annotation, e))
                            {
                                // Locate the main grid that holds text and date
                                var mainStack = item.MainBorder?.Content as StackLayout;
                                // This relies on the item layout: the first child of the main
                                // border's stack is the grid, with the date in row 1, column 1 and
                                // the free text body in row 2, column 1. Changing that layout
                                // silently stops these updates.
                                var mainGrid = mainStack?.Children.FirstOrDefault() as Grid;

                                // Update date label (second row, second column)
                                var dateLabel = mainGrid?.Children
                                    .OfType<Label>()
                                    .FirstOrDefault(l => Grid.GetRow(l) == 1 && Grid.GetColumn(l) == 1);
                                string dateToSet = GetFormattedDateTimeByCulture(e.ModifiedDate);
                                if (dateLabel != null)
                                {
                                    dateLabel.Text = dateToSet;
                                }

                                // If this is free text, also update the comment text label (third row, second column)
                                if (e is FreeTextAnnotation)
                                {
                                    var textLabel = mainGrid?.Children
                                        .OfType<Label>()
                                        .FirstOrDefault(l => Grid.GetRow(l) == 2 && Grid.GetColumn(l) == 1);
                                    if (textLabel != null)
                                    {
                                        textLabel.Text = e.Text;
                                    }
                                }
                                // Only the first matching row in the page section is updated.
                                break;
                            }
                        }
                    }
                }

            }
        }

        public string GetFormattedDateTimeByCulture(DateTime timestamp)
        {
            // Non-English cultures use the culture's short date plus short time pattern built in
            // the constructor; English uses a fixed compact pattern such as "Mar 05, 3:07 PM".
            if (cultureInfo.TwoLetterISOLanguageName != "en")
                return timestamp.ToString(dateTimeFormat, cultureInfo);

            return timestamp.ToString("MMM dd, h:mm tt", cultureInfo);
        }

        internal void UpdateCommentsPanelCountString()
        {
            // The viewer is found by walking exactly three parents up; if the panel is hosted at a
            // different depth the count is left unchanged.
            var pdfViewer = this.Parent?.Parent?.Parent as CalvaRo;
            if (pdfViewer != null)
            {
                // The count reflects all annotations in the viewer, not just the rows shown in
                // this panel.
                CommentsPanelCountString = pdfViewer.Annotations.Count.ToString();
            }
        }

        private void OnScrollViewScrolled(object? sender, ScrolledEventArgs e)
        {
            // An open edit menu is positioned in panel coordinates that include the scroll offset
            // at opening time, so it is closed on scroll rather than left pointing at the wrong
            // row.
            if (_activeEditMenu != null && _activeEditMenuAnchorButton != null && _rootAbsoluteLayout != null && _rootAbsoluteLayout.Children.Contains(_activeEditMenu))
            {
                HideAnnotationEditMenus();
            }
        }

        internal void ShowAnnotationEditMenu(Border? editMenu, MaterialIconButton? iconButton)
        {
            if (_rootAbsoluteLayout == null || editMenu == null || iconButton == null)
            {
                return;
            }

            // Only one edit menu is open at a time; any previous menu is removed before this one
            // is tracked.
            HideAnnotationEditMenus();
            _activeEditMenu = editMenu;
            _activeEditMenuAnchorButton = iconButton;

            var buttonY = iconButton.Y;
            var buttonX = iconButton.X;
            double cumulativeX = buttonX;
            double cumulativeY = buttonY;

            // Walk up parent chain to compute absolute position
            Element? current = iconButton.Parent;
            AnnotationItem? parentAnnotation = null;

            // Offsets are summed up to this panel, giving the button position relative to the
            // panel. The walk stops at the first parent that is not a visual element.
            while (current is VisualElement ve && ve != this)
            {
                cumulativeX += ve.X;
                cumulativeY += ve.Y;

                if (current is AnnotationItem item)
                    parentAnnotation = item;

                current = ve.Parent;
            }

            // A button that is not inside an annotation item opens no menu and clears the tracking
            // fields set just above.
            if (parentAnnotation == null)
            {
                _activeEditMenu = null;
                _activeEditMenuAnchorButton = null;
                return;
            }

            // Compensate for scroll offset
            var scrollY = scrollView?.ScrollY ?? 0;

            // Keep these as absolute values (DO NOT subtract Y/X again)
            var absoluteX = cumulativeX;
            // The summed offsets include the item's position inside the scrolled content, so the
            // scroll offset is subtracted to get the on-screen position.
            var absoluteY = cumulativeY - scrollY;

            // Set menu size
            var menuWidth = editMenu.WidthRequest > 0 ? editMenu.WidthRequest : 130;
            // Without explicit size requests the menu is assumed to be 130 by 165.
            var menuHeight = editMenu.HeightRequest > 0 ? editMenu.HeightRequest : 165;

            // The menu's right edge is aligned 5 units left of the button's right edge and it
            // opens 5 units below the button. Example: button at x 200, width 40, menu 130 wide
            // gives x 105.
            absoluteX = absoluteX + iconButton.Width - menuWidth - 5;
            absoluteY = absoluteY + iconButton.Height + 5;

            // Keep within bounds
            if (absoluteX + menuWidth > Width)
                absoluteX = Width - menuWidth - 5;
            // Clamping runs right edge first, then left, so on a panel narrower than the menu the
            // left margin of 5 wins. Bottom and top follow the same order.
            if (absoluteX < 0)
                absoluteX = 5;
            if (absoluteY + menuHeight > Height)
                absoluteY = Height - menuHeight - 5;
            if (absoluteY < 0)
                absoluteY = 5;

            // Apply position
            AbsoluteLayout.SetLayoutBounds(editMenu, new Rect(absoluteX, absoluteY, menuWidth, menuHeight));
            AbsoluteLayout.SetLayoutFlags(editMenu, AbsoluteLayoutFlags.None);

            // Add only once
            if (!_rootAbsoluteLayout.Children.Contains(editMenu))
                _rootAbsoluteLayout.Children.Add(editMenu);
        }
      
        internal void HideAnnotationEditMenus()
        {
            // Tracking is only cleared when the menu is actually in the layout; otherwise the
            // fields keep their values.
            if (_activeEditMenu != null && _rootAbsoluteLayout != null && _rootAbsoluteLayout.Children.Contains(_activeEditMenu))
            {
                _rootAbsoluteLayout.Children.Remove(_activeEditMenu);
                _activeEditMenu = null;
                _activeEditMenuAnchorButton = null;
            }
        }

        /// <summary>
        /// Closes all expanded reply inputs in all comment items.
        /// </summary>
        internal void CloseActiveReplyInputs()
        {
            if (contentLayout == null) return;

            foreach (var section in contentLayout.Children.OfType<CommentPageSection>())
            {
                foreach (var item in section.annotationsContainer.Children.OfType<AnnotationItem>())
                {
                    item.CloseReplyInput();
                }
            }
        }

        /// <summary>
        /// Removes an annotation from the comments panel.
        /// </summary>
        /// <param name="e">The annotation to remove.</param>
        internal void RemoveAnnotation(Annotation e)
        {
            if (e == null || contentLayout == null)
            {
                return;
            }
            var annotationPageNumber = e.PageNumber;

            // Find the page section for this annotation
            CommentPageSection? targetSection = null;
            foreach (var child in contentLayout.Children)
            {
                if (child is CommentPageSection section && section.PageNumber == annotationPageNumber)
                {
                    targetSection = section;
                    break;
                }
            }

            if (targetSection == null)
            {
                return;
            }

            // Section and empty-message cleanup only run when the section reports that it removed
            // the annotation, but the selection and count below are updated in any case.
            if (targetSection.RemoveAnnotation(e))
            {
                if (targetSection.AnnotationCount == 0)
                {
                    contentLayout.Children.Remove(targetSection);

                    // The empty message is shown only when no remaining page section holds any
                    // annotation.
                    bool hasRemainingAnnotations = false;
                    foreach (var child in contentLayout.Children)
                    {
                        if (child is CommentPageSection section && section.AnnotationCount > 0)
                        {
                            hasRemainingAnnotations = true;
                            break;
                        }
                    }

                    if (!hasRemainingAnnotations)
                    {
                        if (emptyMessage != null)
                            emptyMessage.IsVisible = true;
                    }
                }
            }

            // The selection reference is dropped so later selection does not try to deselect a row
            // that is gone.
            if (selectedAnnotationItem?.Annotation == e)
            {
                selectedAnnotationItem = null;
            }

            UpdateCommentsPanelCountString();
        }

        /// <summary>
        /// Updates the comments panel with new annotations, tracking changes to avoid full rebuild.
        /// </summary>
        /// <param name="e">Dictionary of page numbers to list of annotations for that page.</param>
        internal async Task UpdateAnnotationsAsync(SortedDictionary<int, List<Annotation>>? e)
        {
            await annotationsUpdateLock.WaitAsync();
            try
            {
            // The dictionary is stored by reference, so Unload clearing it also clears the
            // caller's dictionary.
            pageAnnotations = e;
            // Section objects are created on a worker thread, then filled and attached on the UI
            // side; the two phases share the prepared list and flag, so calls are run one at a
            // time.
            await Task.Run(() =>
            {
                PrepareAnnotationData(e);
            });

            await ApplyAnnotationChangesToUI(e);
            UpdateCommentsPanelCountString();
            }
            finally
            {
                annotationsUpdateLock.Release();
            }
        }

        /// <summary>
        /// Prepares annotation data for off-main-thread processing.
        /// </summary>
        private void PrepareAnnotationData(SortedDictionary<int, List<Annotation>>? annotations)
        {
            // Prepared state is reset on every call, so an empty or null input leaves no sections
            // and shows the empty message.
            preparedPageSections.Clear();
            hasAnnotations = false;

            if (annotations == null || annotations.Count == 0)
            {
                return;
            }

            // A sorted copy is iterated so pages are prepared in ascending order without
            // enumerating the caller's dictionary directly.
            var sortedAnnotations = new SortedDictionary<int, List<Annotation>>(annotations);

            foreach (var pageEntry in sortedAnnotations)
            {
                var pageNumber = pageEntry.Key;
                var annotationList = pageEntry.Value;
                // Pages with a null or empty list get no section and do not count toward having
                // annotations.
                if (annotationList == null || annotationList.Count == 0)
                    continue;
                hasAnnotations = true;
                preparedPageSections.Add(new CommentPageSection(pageNumber, this));
            }
        }

        /// <summary>
        /// Applies the prepared annotation data to the UI thread.
        /// </summary>
        private async Task ApplyAnnotationChangesToUI(SortedDictionary<int, List<Annotation>>? annotations)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                // All existing rows are removed first, so this is always a full rebuild of the
                // list.
                if (contentLayout != null)
                {
                    contentLayout.Children.Clear();
                }

                if (emptyMessage != null)
                {
                    emptyMessage.IsVisible = !hasAnnotations;
                }
            });

            if (!hasAnnotations || contentLayout == null)
                return;

            // Sections are attached three at a time with a 20 ms pause between batches so the UI
            // thread can render between additions. Example: 7 pages give batches of 3, 3 and 1.
            const int batchSize = 3;
            for (int batchStart = 0; batchStart < preparedPageSections.Count; batchStart += batchSize)
            {
                int batchEnd = Math.Min(batchStart + batchSize, preparedPageSections.Count);
                var batchSections = new List<CommentPageSection>();

                for (int i = batchStart; i < batchEnd; i++)
                {
                    int actualIndex = Math.Min(i, preparedPageSections.Count - 1);
                    var section = preparedPageSections[actualIndex];

                    var pageNumber = section.PageNumber;

                    if (annotations != null && annotations.TryGetValue(pageNumber, out var annotationList))
                    {
                        // Each page's list is copied before iterating so changes to the caller's
                        // list during the loop do not break enumeration.
                        var snapshot = annotationList != null ? new List<Annotation>(annotationList) : null;
                        if (snapshot != null)
                        {
                            foreach (var annotation in snapshot)
                            {
                                // Annotations are added to sections off the UI thread here, before
                                // the section is attached to the layout.
                                section.AddAnnotation(annotation);
                            }
                        }
                    }
                    batchSections.Add(section);
                }
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    foreach (var section in batchSections)
                    {
                        contentLayout?.Children.Add(section);
                    }
                });
                await Task.Delay(20);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates the comments panel with new annotations, tracking changes to avoid full rebuild.
        /// </summary>
        /// <param name="e">Dictionary of page numbers to list of annotations for that page.</param>
        internal Task<List<CommentPageSection>> UpdateAnnotations(SortedDictionary<int, List<Annotation>>? e)
        {
            // The async update is started without being awaited, so the returned list and the
            // count may reflect state before the rebuild finishes.
            UpdateAnnotationsAsync(e);
            UpdateCommentsPanelCountString();
            return Task.FromResult(preparedPageSections);
        }

        /// <summary>
        /// Selects an annotation item in the comments panel.
        /// </summary>
        /// <param name="e">The annotation item to select.</param>
        /// <param name="i">Whether to navigate to the page.</param>
        internal void SelectAnnotationItem(AnnotationItem e, bool i = true)
        {
            SelectAnnotationItem(e, i, true);
        }

        /// <summary>
        /// The i flag navigates the viewer; the l flag is passed through to the item's Select call.
        /// </summary>
        internal void SelectAnnotationItem(AnnotationItem e, bool i, bool l)
        {
            SelectAnnotationItem(e, i, l, false);
        }

        /// <summary>
        /// Selects an annotation item in the comments panel.
        /// </summary>
        /// <param name="e">The annotation item to select.</param>
        /// <param name="i">Whether to navigate to the page.</param>
        internal void SelectAnnotationItem(AnnotationItem e, bool i, bool l, bool suppressMoreButton)
        {
            // Only one item is selected at a time; a different previous item is deselected first.
            if (selectedAnnotationItem != null && selectedAnnotationItem != e)
            {
                selectedAnnotationItem.Deselect();
            }
            selectedAnnotationItem = e;
            // The more button is shown unless suppressed; when suppressed it is also explicitly
            // hidden afterwards.
            e.Select(l, !suppressMoreButton, false);
            if(suppressMoreButton)
                e.HideMoreButton();
            if (i)
            {
                var pdfViewer = this.Parent?.Parent?.Parent as CalvaRo;

                if (pdfViewer != null)
                {
                    // The viewer is moved to the page before selecting so the selected annotation
                    // is on screen.
                    pdfViewer.GoToPage(e.Annotation.PageNumber);
                    pdfViewer.SelectAnnotation(e.Annotation);
                }
            }
        }

        /// <summary>
        /// Selects the specified annotation in the comments panel.
        /// </summary>
        /// <param name="e">The annotation to select.</param>
        internal void SelectAnnotation(Annotation e)
        {
            if (e == null || contentLayout == null)
            {
                return;
            }

            // Menus and reply inputs are closed even when the annotation is already selected and
            // nothing else changes.
            HideAllCommentItemMoreOptions();
            CloseActiveReplyInputs();

            if (selectedAnnotationItem?.Annotation == e)
            {
                return;
            }
            bool found = false;
            // Find page section containing the annotation
            foreach (var child in contentLayout.Children)
            {
                if (child is CommentPageSection pageSection)
                {
                    // Find the annotation item in the annotations container
                    foreach (var annotationChild in pageSection.annotationsContainer.Children)
                    {
                        if (annotationChild is AnnotationItem annotationItem && annotationItem.Annotation == e)
                        {
                            // Expand container if collapsed
                            if (!pageSection.annotationsContainer.IsVisible)
                            {
                                pageSection.ExpandSection();
                            }

                            // The scroll target is the item's position within its section plus the
                            // section's position within the content; it is read before expansion
                            // has laid out, so a just-expanded section may scroll to a stale
                            // value.
                            double yPosition = annotationItem.Y + pageSection.Y;

                            if (selectedAnnotationItem != null && selectedAnnotationItem != annotationItem)
                            {
                                selectedAnnotationItem.Deselect();
                            }

                            // The suppress request is consumed by one selection and cleared so it
                            // only applies once.
                            var suppress = SuppressMoreForAnnotation == e;
                            SelectAnnotationItem(annotationItem, false, true, suppress);
                            SuppressMoreForAnnotation = null; 

                            // Scroll to the item
                            if (scrollView != null)
                            {
                                // The scroll is not awaited, so the method returns before
                                // scrolling finishes.
                                scrollView.ScrollToAsync(0, yPosition, true);
                            }
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }
        }

        /// <summary>
        /// Deselects the specified annotation in the comments panel.
        /// </summary>
        /// <param name="e">The annotation to deselect.</param>
        internal void DeselectAnnotation(Annotation e)
        {
            HideAllCommentItemMoreOptions();
            CloseActiveReplyInputs();
            if (e == null || contentLayout == null)
            {
                return;
            }

            // Nothing is searched when the annotation is not selected and no item is selected in
            // the panel.
            if (!e.IsSelected && selectedAnnotationItem == null)
            {
                return;
            }

            // Find page section containing the annotation
            foreach (var child in contentLayout.Children)
            {
                if (child is CommentPageSection pageSection)
                {
                    // Find the annotation item in the annotations container
                    foreach (var annotationChild in pageSection.annotationsContainer.Children)
                    {
                        if (annotationChild is AnnotationItem annotationItem && annotationItem.Annotation == e)
                        {
                            annotationItem.Deselect();
                            // Navigation is off here, so the viewer is not asked to deselect again
                            // while it is already deselecting.
                            DeSelectAnnotationItem(annotationItem, false);
                            if (selectedAnnotationItem == annotationItem)
                            {
                                selectedAnnotationItem = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deselects the currently selected annotation item in the comments panel.
        /// </summary>
        /// <param name="i">Whether to navigate to the page.</param>
        internal void DeSelectAnnotationItem(AnnotationItem e, bool i = true)
        {
            // The stored selection is cleared without checking that e is the selected item.
            selectedAnnotationItem = null;

            if (i)
            {
                var pdfViewer = this.Parent?.Parent?.Parent as CalvaRo;

                if (pdfViewer != null)
                {
                    pdfViewer.DeselectAnnotation(e.Annotation);
                }
            }
        }

        #endregion

        #region Style & Customization

        /// <summary>
        /// Applies dynamic styles from the theme resources.
        /// </summary>
        public void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Handles common theme change events.
        /// </summary>
        /// <param name="oldTheme">The old theme name.</param>
        /// <param name="newTheme">The new theme name.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Handles control theme change events.
        /// </summary>
        /// <param name="oldTheme">The old theme name.</param>
        /// <param name="newTheme">The new theme name.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Each color is bound to a theme resource key, so theme changes update the values
            // without reassigning them.
            SetDynamicResource(CommentsPanelBackgroundColorProperty, "CalvaRoCommentsPanelBackgroundColor");
            SetDynamicResource(CommentsPanelHeaderSeparatorColorProperty, "CalvaRoCommentsPanelHeaderSeparatorColor");
            SetDynamicResource(CommentsPanelTitleTextColorProperty, "CalvaRoCommentsPanelTitleTextColor");
            SetDynamicResource(CommentsPanelBodyTextColorProperty, "CalvaRoCommentsPanelBodyTextColor");
            SetDynamicResource(CommentsPanelItemHoverBackgroundColorProperty, "CalvaRoCommentsPanelItemHoverBackgroundColor");
            SetDynamicResource(CommentsPanelActionButtonBackgroundColorProperty, "CalvaRoCommentsPanelActionButtonBackgroundColor");
            SetDynamicResource(CommentsPanelActionButtonTextColorProperty, "CalvaRoCommentsPanelActionButtonTextColor");
            SetDynamicResource(CommentsPanelEditMenuBackgroundColorProperty, "CalvaRoCommentsPanelEditMenuBackgroundColor");
            SetDynamicResource(CommentsPanelCancelButtonColorProperty, "CalvaRoCommentsPanelCancelButtonColor");
            // This key differs from the pattern of the others, so it must match the resource name
            // exactly as spelled here.
            SetDynamicResource(CommentsPanelContentBackgroundColorProperty, "CalvaRoCommentsPanelContentBackgroundColorColor");
        }
        #endregion

        #region Bindable Properties

        /// <summary>
        /// Identifies the CommentsPanelBackgroundColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelBackgroundColorProperty =
            BindableProperty.Create(nameof(CommentsPanelBackgroundColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelHeaderSeparatorColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelHeaderSeparatorColorProperty =
            BindableProperty.Create(nameof(CommentsPanelHeaderSeparatorColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#CAC4D0"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelTitleTextColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelTitleTextColorProperty =
            BindableProperty.Create(nameof(CommentsPanelTitleTextColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelBodyTextColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelBodyTextColorProperty =
            BindableProperty.Create(nameof(CommentsPanelBodyTextColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#49454F"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelItemHoverBackgroundColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelItemHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(CommentsPanelItemHoverBackgroundColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#EDE6F3"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelActionButtonBackgroundColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelActionButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(CommentsPanelActionButtonBackgroundColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Identifies the CommentsPanelActionButtonTextColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelActionButtonTextColorProperty =
            BindableProperty.Create(nameof(CommentsPanelActionButtonTextColor), typeof(Color), typeof(CommentsPanel), Colors.White, BindingMode.TwoWay);

        /// <summary>
        /// Identifies the CommentsPanelEditMenuBackgroundColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelEditMenuBackgroundColorProperty =
            BindableProperty.Create(nameof(CommentsPanelEditMenuBackgroundColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelCancelButtonColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelCancelButtonColorProperty =
            BindableProperty.Create(nameof(CommentsPanelCancelButtonColor), typeof(Color), typeof(CommentsPanel), Color.FromArgb("#1D192B"), BindingMode.TwoWay);


        /// <summary>
        /// Identifies the CommentsPanelContentBackgroundColor dependency property.
        /// </summary>
        static readonly BindableProperty CommentsPanelContentBackgroundColorProperty =
            BindableProperty.Create(nameof(CommentsPanelContentBackgroundColor), typeof(Color), typeof(CommentsPanel), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Changes to the count update the title text through a property changed callback.
        /// </summary>
        static readonly BindableProperty CommentsPanelCountStringProperty =
            BindableProperty.Create(nameof(CommentsPanelCountString), typeof(string), typeof(CommentsPanel), string.Empty, BindingMode.TwoWay, propertyChanged: OnAnnotationsCountChanged);

        static void OnAnnotationsCountChanged(BindableObject bindable, object? oldValue, object? newValue)
        {
            var panel = bindable as CommentsPanel;
            if (panel != null && panel.titleLabel != null)
            {
                // The title is updated through the dispatcher because the count can be set after
                // background work.
                DispatcherUtils.Dispatch(panel, () =>
                {
                    // The title is the localized word followed by a space and the count, for
                    // example "Comments 4".
                    panel.titleLabel.Text = CalvaRoResources.GetLocalizedString("Comments") + " " + newValue?.ToString();
                });
            }
        }
        #endregion

        #region cleanup
        internal void Unload()
        {
            // Clearing this also clears the dictionary passed to the last update, since it is
            // stored by reference.
            pageAnnotations?.Clear();
            if (scrollView != null)
            {
                scrollView.Scrolled -= OnScrollViewScrolled;
            }
            // The scroll handler is detached before closing so no menu logic runs on a closed
            // panel.
            Close();
        }

        internal void Close()
        {
            if (selectedAnnotationItem != null)
            {
                // The selected annotation is deselected both in the panel and through the normal
                // deselect path before the reference is cleared.
                DeselectAnnotation(selectedAnnotationItem.Annotation);
                selectedAnnotationItem = null;
            }

            var pdfViewer = this.Parent?.Parent?.Parent as CalvaRo;
            if (pdfViewer != null)
            {
                // The panel removes itself from the viewer's desktop grid, found through the same
                // three parent walk.
                pdfViewer.ScrollViewGridDesktop?.Remove(this);
            }

            if (contentLayout != null)
            {
                foreach (var child in contentLayout.Children)
                {
                    if (child is CommentPageSection pageSection)
                    {
                        // Sections are collapsed but kept, so reopening shows existing rows
                        // collapsed.
                        pageSection.CollapseSection();
                    }
                }
            }
        }

        #endregion
        internal void HideAllCommentItemMoreOptions()
        {
            if (contentLayout == null) return;

            foreach (var section in contentLayout.Children.OfType<CommentPageSection>())
            {
                foreach (var child in section.annotationsContainer.Children.OfType<AnnotationItem>())
                {
                    child.HideMoreButton();
                    child.HideAllReplyMoreButtons();
                }
            }

            HideAnnotationEditMenus();
        }

        #region Liquid Glass Effect Methods

        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            // The glass style is used only when enabled and on Mac Catalyst or iPad; otherwise the
            // normal panel style is restored.
            if (enabled && IsLiquidGlassSupportedForCurrentDevice())
            {
                ApplyLiquidGlassStyle();
            }
            else
            {
                ApplyPanelStyle();
            }
        }

        internal void SetLiquidGlassEffect(bool e)
        {
            if (mainLayout != null)
            {
                mainLayout.IsLiquidGlassEffectEnabled = e;
            }
        }

        internal void ApplyPanelStyle()
        {
            BackgroundColor = CommentsPanelBackgroundColor;
            if (mainLayout != null)
            {
                mainLayout.Margin = new Thickness(0);
            }
            if (topSeparator != null)
            {
                topSeparator.WidthRequest = 1d;
            }
            if (resizeHandler != null)
            {
                resizeHandler.WidthRequest = 1d;
            }
        }

        internal void ApplyLiquidGlassStyle()
        {
            BackgroundColor = Colors.Transparent;
            if (mainLayout != null)
            {
                // The inset margin and zero width separator and resize handle give the floating
                // look; the panel style sets them back to zero margin and width 1.
                mainLayout.Margin = new Thickness(0, 12, 12, 12);
            }
            if (topSeparator != null)
            {
                topSeparator.WidthRequest = 0d;
            }
            if (resizeHandler != null)
            {
                resizeHandler.WidthRequest = 0d;
            }
        }

        private bool IsLiquidGlassSupportedForCurrentDevice()
        {
            // On iOS this reads the device idiom, so only iPad counts, not iPhone.
#if IOS || MACCATALYST
            return DeviceInfo.Platform == DevicePlatform.MacCatalyst || (DeviceInfo.Platform == DevicePlatform.iOS && UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom == UIKit.UIUserInterfaceIdiom.Pad);
#else
            return DeviceInfo.Platform == DevicePlatform.MacCatalyst || (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet);
#endif
        }

        internal Color GetCommentsPanelBackgroundColor()
        {
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled && IsLiquidGlassSupportedForCurrentDevice())
            {
                return Colors.Transparent;
            }
            else
            {
                return CommentsPanelBackgroundColor;
            }
        }

        internal Color GetCommentsPanelContentBackgroundColor()
        {
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled && IsLiquidGlassSupportedForCurrentDevice())
            {
                return Colors.Transparent;
            }
            else
            {
                return CommentsPanelContentBackgroundColor;
            }
        }

        internal Color GetCommentsPanelItemHoverBackgroundColor()
        {
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled && IsLiquidGlassSupportedForCurrentDevice())
            {
                return Colors.Transparent;
            }
            else
            {
                return CommentsPanelItemHoverBackgroundColor;
            }
        }

        internal Color GetCommentsPanelActionButtonBackgroundColor()
        {
            // Unlike the background getters above, these button and menu colors switch on the
            // glass flag alone, without the device check.
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled)
            {
                return LiquidGlassConstants.PrimaryButtonBackgroundColor;
            }
            else
            {
                return CommentsPanelActionButtonBackgroundColor;
            }
        }

        internal Color GetCommentsPanelActionButtonTextColor()
        {
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled)
            {
                return LiquidGlassConstants.PrimaryButtonTextColor;
            }
            else
            {
                return CommentsPanelActionButtonTextColor;
            }
        }

        internal Color GetCommentsPanelCancelButtonColor()
        {
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled)
            {
                return LiquidGlassConstants.PrimaryFlatButtonTextColor;
            }
            else
            {
                return CommentsPanelCancelButtonColor;
            }
        }

        internal Color GetCommentsPanelEditMenuBackgroundColor()
        {
            if (mainLayout != null && mainLayout.IsLiquidGlassEffectEnabled)
            {
                return Colors.Transparent;
            }
            else
            {
                return CommentsPanelEditMenuBackgroundColor;
            }
        }

        #endregion
    }
}
