using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Toolbar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Thickness = Microsoft.Maui.Thickness;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Panel entry for one annotation: a header grid (type icon, author, date, text, more-options
    /// button), then the replies stack, a separator and the Add Reply button, all inside
    /// MainBorder.
    /// </summary>
    internal sealed class AnnotationItem : ContentView
    {
        /// <summary>
        /// Root-level grid that contains the annotation title, description, actions, and replies.
        /// </summary>
        private readonly Grid contentGrid;

        /// <summary>
        /// Container that displays all reply comments under the annotation.
        /// </summary>
        private readonly StackLayout repliesContainer;

        /// <summary>
        /// Separator displayed above reply input or at the bottom of the annotation item.
        /// </summary>
        private readonly BoxView separator;

        /// <summary>
        /// Button used to add a new reply under the annotation.
        /// </summary>
        private readonly Button addReplyButton;

        /// <summary>
        /// Container view that wraps the comment entry and action buttons.
        /// </summary>
        private Border replyInputBorder;

        /// <summary>
        /// Indicates whether the annotation item is currently focused or active.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Displays the main annotation comment content.
        /// </summary>
        private readonly Label commentLabel;

        /// <summary>
        /// Button that shows the Edit/Delete context menu for this annotation.
        /// </summary>
        private readonly Button moreOptionsButton;

        /// <summary>
        /// Reference to the last clicked more options button for toggle behavior.
        /// </summary>
        private MaterialIconButton? _lastClickedMoreOptionsButton;

        /// <summary>
        /// Inline edit input border for editing the main annotation comment.
        /// </summary>
        private Border? _editInputContainer;

        /// <summary>
        /// Reference to the date label widget for real-time updates when editing.
        /// </summary>
        private readonly Label _dateLabelReference;

        /// <summary>
        /// Reference to the parent CommentsPanel for accessing theme colors and localization.
        /// </summary>
        internal CommentsPanel parentPanel;

        /// <summary>
        /// Outer container that wraps the main annotation content.
        /// </summary>
        public Border MainBorder;

        /// <summary>
        /// Compact context menu with Edit and Delete options for this annotation.
        /// </summary>
        private readonly CustomBorder editMenu;

        /// <summary>
        /// List view control inside the edit menu to choose Edit or Delete.
        /// </summary>
        private SfListView editListItem;

        /// <summary>
        /// Last observed text of the free text annotation.
        /// </summary>
        private string? _freeTextSnapshot;

        /// <summary>
        /// Last observed text of the sticky note annotation.
        /// </summary>
        private string? _stickyTextSnapshot;

        /// <summary>
        /// Gets the annotation object associated with this item.
        /// </summary>
        public Annotation Annotation { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationItem"/> class.
        /// </summary>
        /// <param name="e">Annotation instance.</param>
        /// <param name="i">Parent comments panel.</param>
        public AnnotationItem(Annotation e, CommentsPanel i)
        {
            Annotation = e;
            parentPanel = i;
            editMenu = CreateEditMenu();

            MainBorder = new Border
            {
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
                Stroke = parentPanel?.GetCommentsPanelContentBackgroundColor(),
                StrokeThickness = 1,
                Margin = new Thickness(4, 2, 4, 2),
                BackgroundColor = parentPanel?.GetCommentsPanelBackgroundColor()
            };

            editMenu?.SetAccessibility("Annotation Edit Menu", string.Empty, 0);
            SemanticProperties.SetDescription(editMenu, "Menu containing options to edit or delete the annotation.");

            contentGrid = new Grid
            {
                Padding = new Thickness(16, 12),
                RowSpacing = 4,
                ColumnSpacing = 6,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 42 }
                },
                BackgroundColor = parentPanel?.GetCommentsPanelContentBackgroundColor()
            };
            contentGrid.SetAccessibility("Annotation item", string.Empty, 0);

            var annotationTypeIcon = new Label
            {
                WidthRequest = 18,
                HeightRequest = 18,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 0, 0),
                FontFamily = "MauiMaterialAssets",
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                FontAutoScalingEnabled = false,
                Text = GetAnnotationTypeIcon(e)
            };

            // Author order: the annotation's own author first, then the panel's current author,
            // then a localized guest name.
            string authorName = !string.IsNullOrEmpty(e.Author)
                ? e.Author
                : !string.IsNullOrEmpty(parentPanel?.Author)
                    ? parentPanel.Author
                    : CalvaRoResources.GetLocalizedString("GuestUser") ?? "Guest User";

            var authorNameLabel = new Label
            {
                Text = authorName,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                TextColor = parentPanel?.CommentsPanelTitleTextColor,
                FontAutoScalingEnabled = false
            };
            authorNameLabel.SetAccessibility(authorName, string.Empty, 0);
            // The result of this call is never read. The label shows the annotation's modified
            // date below.
            var formattedDate = this.parentPanel?.GetFormattedDateTimeByCulture(DateTime.Now) ?? DateTime.Now.ToString("MMM dd, h:mm tt");
            // With no panel the date falls back to an invariant format, so "MMM dd, h:mm tt" gives
            // output like "Mar 05, 3:07 PM".
            var resultFormattedDate = this.parentPanel?.GetFormattedDateTimeByCulture(e.ModifiedDate) ?? e.ModifiedDate.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture);
            var dateLabel = new Label
            {
                Text = resultFormattedDate,
                FontSize = 12,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                FontAutoScalingEnabled = false,
            };
            dateLabel.SetAccessibility(resultFormattedDate, string.Empty, 0);
            SemanticProperties.SetDescription(dateLabel, "Last modified on " + resultFormattedDate + ".");
            _dateLabelReference = dateLabel;
            commentLabel = new Label
            {
                FontSize = 12,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                FontAutoScalingEnabled = false
            };
            commentLabel.SetAccessibility(string.Empty, string.Empty, 0);
            // The description is set before the text is assigned, so it is always the generic
            // fallback, not the annotation's text.
            SemanticProperties.SetDescription(commentLabel, string.IsNullOrWhiteSpace(commentLabel.Text) ? "Annotation text content." : commentLabel.Text);

            if (!string.IsNullOrEmpty(e.Text))
            {
                commentLabel.Text = e.Text;
            }
            else
            {
                // Turns the runtime type name into a resource key by removing the namespace and
                // the "Annotation" suffix. For example
                // "Syncfusion.Maui.PdfViewer.SquigglyAnnotation" becomes "Squiggly".
                string annotationType = e.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty).Replace("Annotation", string.Empty);
                // The null-forgiving operator assumes LineEndingStyle is set. An open line ending
                // is shown as an arrow, matching the icon chosen in GetAnnotationTypeIcon.
                if (e is LineAnnotation lineAnnotation && lineAnnotation.LineEndingStyle!.Equals(LineEndingStyle.Open))
                {
                    commentLabel.Text = CalvaRoResources.GetLocalizedString("Arrow") ?? "Arrow";
                }
                else if (e is PolygonAnnotation polygonAnnotation && polygonAnnotation.BorderStyle!.Equals(BorderStyle.Cloudy))
                {
                    commentLabel.Text = CalvaRoResources.GetLocalizedString("Cloud") ?? "Cloud";
                }
                else if ((e is StampAnnotation stampAnnotation && stampAnnotation.IsSignature) || (e is InkAnnotation inkAnnotation && inkAnnotation.IsSignature))
                {
                    commentLabel.Text = CalvaRoResources.GetLocalizedString("Signature") ?? "Signature";
                }
                else
                {
                    // These two type names do not match their resource keys, so they are remapped
                    // before the lookup.
                    if (annotationType == "StrikeOut")
                    {
                        annotationType = "Strikeout";
                    }
                    else if (annotationType == "Stamp")
                    {
                        annotationType = "Stamps";
                    }

                    // If no localized string exists, the bare type name is shown as it stands.
                    commentLabel.Text = CalvaRoResources.GetLocalizedString(annotationType) ?? annotationType;
                }
            }

            // Subscribe to FreeTextAnnotation Text changes to update the comment label in real-time
            if (e is FreeTextAnnotation freeText)
            {
                freeText.PropertyChanged += FreeText_PropertyChanged;
                _freeTextSnapshot = freeText.Text; // initialize snapshot
                // Polling backs up PropertyChanged because a free text edit does not always raise
                // it. The 200 ms timer compares the text against the snapshot with an ordinal
                // comparison and refreshes only when it differs.
                Dispatcher.StartTimer(TimeSpan.FromMilliseconds(200), () =>
                {
                    // Stop when item removed or no window
                    if (this.Parent == null || this.Window == null)
                    {
                        // Returning false stops the timer for good once the item has no parent or
                        // window. Re-adding the same instance does not restart polling.
                        return false;
                    }

                    var current = freeText.Text;
                    if (!string.Equals(current, _freeTextSnapshot, StringComparison.Ordinal))
                    {
                        UpdateCommentFromFreeText(freeText);
                        // The snapshot is updated after the refresh. A change made while the label
                        // is updating is still caught on the next tick because it is compared
                        // again.
                        _freeTextSnapshot = current;
                    }
                    return true; // keep polling
                });
            }

            if (e is StickyNoteAnnotation sticky)
            {
                sticky.PropertyChanged += Sticky_PropertyChanged;
                // Null text is stored as empty so that a switch between null and empty does not
                // count as a change.
                _stickyTextSnapshot = sticky.Text ?? string.Empty;
                // Start a lightweight polling timer (similar to FreeText) to catch text changes.
                Dispatcher.StartTimer(TimeSpan.FromMilliseconds(150), () =>
                {
                    // Stops polling when the entry is detached from the tree or the window.
                    if (this.Parent == null || this.Window == null) return false; // stop when removed
                    var current = sticky.Text ?? string.Empty;
                    if (!string.Equals(current, _stickyTextSnapshot, StringComparison.Ordinal))
                    {
                        MainThread.BeginInvokeOnMainThread(() => UpdateCommentFromSticky(sticky));
                        _stickyTextSnapshot = current;
                    }
                    return true;
                });
            }

            string repliesLabelText = CalvaRoResources.GetLocalizedString("Replies") ?? "Replies";
            moreOptionsButton = new MaterialIconButton
            {
                Text = ToolbarMaterialFontName.MoreOption,
                FontFamily = "MauiMaterialAssets",
                FontSize = 20,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = parentPanel?.CommentsPanelBodyTextColor,
                IsVisible = false,
                FontAutoScalingEnabled = false
            };
            moreOptionsButton.SetAccessibility("More options", string.Empty, 0);
            moreOptionsButton.Clicked += MoreOptionsButton_Clicked;

            contentGrid.Add(annotationTypeIcon, 0, 0);
            // The icon spans all four rows so that the author, date and comment text stack beside
            // it in column 1.
            Grid.SetRowSpan(annotationTypeIcon, 4);

            contentGrid.Add(authorNameLabel, 1, 0);
            contentGrid.Add(dateLabel, 1, 1);
            contentGrid.Add(commentLabel, 1, 2);
            contentGrid.Add(moreOptionsButton, 2, 0);
            // The button spans all rows in the fixed 42-unit column so its position does not
            // change when the inline editor replaces the comment label.
            Grid.SetRowSpan(moreOptionsButton, 4);

            repliesContainer = new StackLayout
            {
                IsVisible = false,
                Spacing = 10,
                BackgroundColor = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
            };

            separator = new BoxView { HeightRequest = 1, IsVisible = false, Color = this.parentPanel?.CommentsPanelHeaderSeparatorColor };

            addReplyButton = new Button
            {
                Text = CalvaRoResources.GetLocalizedString("AddReply") ?? "Add Reply",
                BackgroundColor = this.parentPanel?.GetCommentsPanelActionButtonBackgroundColor(),
                TextColor = this.parentPanel?.GetCommentsPanelActionButtonTextColor(),
                CornerRadius = 20,
                HeightRequest = 40,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 8, 16, 8),
                IsVisible = false,
                FontAutoScalingEnabled = false
            };
            addReplyButton.SetAccessibility("Add Reply", string.Empty, 0);
            SemanticProperties.SetDescription(addReplyButton, "Adds a new reply to this annotation.");

            // Both start hidden in their initializers and are turned on here, so the replies and
            // separator show even before the item is selected. Only the Add Reply button waits for
            // selection.
            repliesContainer.IsVisible = true;
            separator.IsVisible = true;

            // Tap selects annotation and shows the more options button
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnAnnotationTapped;
            contentGrid.GestureRecognizers.Add(tap);

            // Add Reply button to show input
            addReplyButton.Clicked += AddReply_Tapped;

            var outerLayout = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    contentGrid,
                    repliesContainer,
                    separator,
                    addReplyButton
                }
            };

            MainBorder.Content = outerLayout;
            Content = MainBorder;

            // Each existing reply gets the annotation as its BindingContext and shares this item's
            // replies container, so a reply can remove itself from that container.
            if (e.Comments != null && e.Comments.Count > 0)
            {
                foreach (var docComment in e.Comments)
                {
                    var item = new CommentItem(docComment, e, repliesContainer, this);
                    item.BindingContext = e;
                    repliesContainer.Children.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles property changed events for FreeTextAnnotation
        /// </summary>
        private void FreeText_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only react to meaningful changes (Text or explicit dirty marker)
            if (sender is FreeTextAnnotation freeText)
            {
                // "MarkAnnotationViewDirty" is a property name string compared literally. Renaming
                // it on the annotation side would silently stop these refreshes.
                if (e.PropertyName == nameof(FreeTextAnnotation.Text) ||
                    e.PropertyName == "MarkAnnotationViewDirty")
                {
                    // The event may be raised off the UI thread, so the label update is posted to
                    // the main thread.
                    MainThread.BeginInvokeOnMainThread(() => UpdateCommentFromFreeText(freeText));
                }
            }
        }

        /// <summary>
        /// Updates the comment label when FreeTextAnnotation Text property changes
        /// </summary>
        private void UpdateCommentFromFreeText(FreeTextAnnotation e)
        {
            // Blank text is ignored, so clearing the annotation's text leaves the previous comment
            // on screen rather than an empty line.
            if (!string.IsNullOrWhiteSpace(e.Text))
            {
                commentLabel.Text = e.Text;

                // Update date label to reflect latest modification in real-time
                if (_dateLabelReference != null)
                {
                    // When there is no panel this sets the date text to null, which blanks the
                    // date.
                    _dateLabelReference.Text = this.parentPanel?.GetFormattedDateTimeByCulture(this.Annotation.ModifiedDate);
                }
            }
        }

        /// <summary>
        /// Handles property changed events for StickyNoteAnnotation
        /// </summary>
        private void Sticky_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is StickyNoteAnnotation sticky)
            {
                // Mirror FreeText behavior: react to Text change or explicit dirty marker.
                if (e.PropertyName == nameof(StickyNoteAnnotation.Text) ||
                    e.PropertyName == "MarkAnnotationViewDirty")
                {
                    MainThread.BeginInvokeOnMainThread(() => UpdateCommentFromSticky(sticky));
                }
            }
        }

        /// <summary>
        /// Updates the comment label when StickyNoteAnnotation Text property changes
        /// </summary>
        private void UpdateCommentFromSticky(StickyNoteAnnotation e)
        {
            // Blank sticky-note text leaves the last shown comment in place, the same as for free
            // text.
            if (!string.IsNullOrWhiteSpace(e.Text))
            {
                commentLabel.Text = e.Text;

                // Update date label to reflect latest modification in real-time
                if (_dateLabelReference != null)
                {
                    _dateLabelReference.Text = this.parentPanel?.GetFormattedDateTimeByCulture(this.Annotation.ModifiedDate);
                }
            }
        }

        /// <summary>
        /// Creates and configures the compact edit menu with Edit and Delete options.
        /// </summary>
        private CustomBorder CreateEditMenu()
        {
            // Fixed size of 130 by 96 with 8 units of top and bottom padding, which leaves room
            // for the two 20-unit rows (Edit and Delete) plus their label padding.
            CustomBorder menu = new CustomBorder()
            {
                WidthRequest = 130,
                HeightRequest = 96,
                BackgroundColor = this.parentPanel?.GetCommentsPanelEditMenuBackgroundColor(),
                Padding = new Thickness(0, 8, 0, 8),
                StrokeShape = new RoundRectangle
                {
                    CornerRadius = 5
                },
                Stroke = Colors.Transparent,
                Shadow = new Shadow
                {
                    Brush = new SolidColorBrush(Color.FromArgb("#000000")),
                    Offset = new Point(1, 3),
                    Radius = 5,
                    Opacity = 0.3f,
                },
            };

            string editText = CalvaRoResources.GetLocalizedString("Edit") ?? "Edit";
            string deleteText = CalvaRoResources.GetLocalizedString("Delete") ?? "Delete";
            var menuItems = new List<string> { editText, deleteText };

            // The menu items are plain localized strings, and the tap handler matches taps by
            // comparing against those same strings.
            editListItem = new SfListView
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                SelectionBackground = this.parentPanel?.CommentsPanelContentBackgroundColor,
                ItemsSource = menuItems,
                ScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label
                    {
                        FontSize = 14,
                        FontAutoScalingEnabled = false,
                        Padding = new Thickness(18, 10, 0, 10),
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    label.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(".", (string item) => item));
                    return label;
                })
            };

            editListItem.ItemSize = 20;
            editListItem.ItemTapped += EditListItem_ItemTapped;
            menu.Content = editListItem;
            return menu;
        }

        /// <summary>
        /// Handles tap events on the Edit or Delete menu items.
        /// </summary>
        private void EditListItem_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            // The labels are looked up again so the comparison uses exactly the text shown in the
            // list. If Edit and Delete ever localized to the same string, Edit would win.
            string editText = CalvaRoResources.GetLocalizedString("Edit") ?? "Edit";
            string deleteText = CalvaRoResources.GetLocalizedString("Delete") ?? "Delete";
            string selectedItem = e.DataItem?.ToString() ?? string.Empty;

            if (selectedItem == editText)
            {
                ShowInlineEditInput();
            }
            else if (selectedItem == deleteText)
            {
                RemoveAnnotation(Annotation);
            }

            // The menu is closed after every tap, including taps that match neither item.
            this.parentPanel?.HideAnnotationEditMenus();
        }

        /// <summary>
        /// Deletes the specified annotation and triggers panel refresh.
        /// </summary>
        private void RemoveAnnotation(Annotation? e)
        {
            if (e == null)
            {
                return;
            }

            // The viewer is found by walking exactly three parents up from the panel. If the panel
            // is nested differently, this does nothing and the annotation is not removed.
            if (this.parentPanel?.Parent?.Parent?.Parent is CalvaRo pdfViewer)
            {
                pdfViewer.RemoveAnnotation(e);
            }
        }

        /// <summary>
        /// Closes the visible reply input container, if any.
        /// </summary>
        internal void CloseReplyInput()
        {
            if (replyInputBorder != null)
            {
                repliesContainer.Children.Remove(replyInputBorder);
                replyInputBorder = null;
                separator.IsVisible = true;
                // After the input closes, Add Reply reappears only if the item is still selected.
                addReplyButton.IsVisible = isSelected;
            }
        }

        /// <summary>
        /// Shows the more options button for this annotation item.
        /// </summary>
        internal void ShowMoreButton()
        {
            if (this.moreOptionsButton != null)
            {
                this.moreOptionsButton.IsVisible = true;
            }
        }

        /// <summary>
        /// Hides all more options buttons on reply comment items.
        /// </summary>
        internal void HideAllReplyMoreButtons()
        {
            // Only CommentItem children are visited, so the reply input border in the same
            // container is skipped.
            foreach (CommentItem commentItem in repliesContainer.Children.OfType<CommentItem>())
            {
                commentItem.HideMoreButton();
            }
        }

        /// <summary>
        /// Hides the more options button for this annotation item.
        /// </summary>
        internal void HideMoreButton()
        {
            if (this.moreOptionsButton != null)
            {
                this.moreOptionsButton.IsVisible = false;
            }

            RemoveMoreMenu();
        }

        /// <summary>
        /// Removes the more menu popup if it is currently visible.
        /// </summary>
        private void RemoveMoreMenu()
        {
            this.parentPanel?.HideAnnotationEditMenus();
        }

        /// <summary>
        /// Displays the compact Edit/Delete context menu above the more options button.
        /// </summary>
        private void MoreOptionsButton_Clicked(object? sender, EventArgs e)
        {
            if (editMenu != null && sender is MaterialIconButton button)
            {
                // Clicking the same button while its menu is open closes the menu, so the button
                // works as a toggle.
                if (this.parentPanel?._activeEditMenu == editMenu && _lastClickedMoreOptionsButton == button)
                {
                    this.parentPanel?.HideAnnotationEditMenus();
                    _lastClickedMoreOptionsButton = null;
                    return;
                }

                // The liquid glass setting is only ever copied as true. Once set on this menu it
                // stays set even if the panel later turns it off.
                if (this.parentPanel != null && this.parentPanel.mainLayout != null && this.parentPanel.mainLayout.IsLiquidGlassEffectEnabled)
                {
                    editMenu.IsLiquidGlassEffectEnabled = this.parentPanel.mainLayout.IsLiquidGlassEffectEnabled;
                }

                this.parentPanel?.ShowAnnotationEditMenu(editMenu, button);
                _lastClickedMoreOptionsButton = button;
            }
        }

        /// <summary>
        /// Applies hover color feedback if the item is not currently selected.
        /// </summary>
        public void ApplyHoverState(bool e)
        {
            // A selected item keeps its highlight, so hover changes are ignored until it is
            // deselected.
            if (!isSelected)
            {
                if (e)
                {
                    this.MainBorder.BackgroundColor = this.parentPanel?.GetCommentsPanelItemHoverBackgroundColor();
                    // Hovering also sets the outer view's background. Leaving hover does not reset
                    // it.
                    BackgroundColor = this.parentPanel?.GetCommentsPanelBackgroundColor();
                }
                else
                {
                    this.MainBorder.BackgroundColor = this.parentPanel?.GetCommentsPanelBackgroundColor();
                }
            }
        }

        /// <summary>
        /// Attaches an iOS hover gesture recognizer to the platform view.
        /// </summary>
        protected sealed override void OnHandlerChanged()
        {
            base.OnHandlerChanged();

            // A new hover recognizer is added each time the handler changes. Earlier ones are
            // never removed.
#if IOS || MACCATALYST
            if (this.Handler?.PlatformView != null)
            {
                if (Handler.PlatformView is UIKit.UIView iosView)
                {
                    UIKit.UIHoverGestureRecognizer hoverGesture = new UIKit.UIHoverGestureRecognizer((gesture) =>
                    {
                        // Only Began and Changed count as hovering. Ended, Cancelled and any other
                        // state clear the hover highlight.
                        bool isHovering = gesture.State == UIKit.UIGestureRecognizerState.Began || gesture.State == UIKit.UIGestureRecognizerState.Changed;

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            this.ApplyHoverState(isHovering);
                        });
                    });
                    iosView.AddGestureRecognizer(hoverGesture);
                }
            }
#endif
        }

        /// <summary>
        /// Selects or deselects the annotation item and optionally displays the reply input.
        /// </summary>
        public void Select(bool e, bool i, bool l = false)
        {
            if (this.parentPanel != null)
            {
                this.parentPanel.HideAnnotationEditMenus();
                this.parentPanel.HideAllCommentItemMoreOptions();
            }

            // isSelected is set to true no matter what the first argument is.
            isSelected = true;
            MainBorder.BackgroundColor = this.parentPanel?.GetCommentsPanelItemHoverBackgroundColor();
            MainBorder.StrokeThickness = 1;
            repliesContainer.IsVisible = true;
            separator.IsVisible = true;
            addReplyButton.IsVisible = true;

            if (this.moreOptionsButton != null)
            {
                this.moreOptionsButton.IsVisible = i;
            }

            if (l && e)
            {
                // The input opens automatically only for an annotation with no replies, and only
                // if no input is already open.
                if (this.Annotation.Comments == null || this.Annotation.Comments.Count == 0)
                {
                    // This is the primary comment without replies - show input directly
                    if (replyInputBorder == null)
                    {
                        this.separator.IsVisible = false;
                        ShowAddReplyInput(this.Annotation);
                    }
                }
            }
        }

        /// <summary>
        /// Deselects the item and collapses the replies area.
        /// </summary>
        public void Deselect()
        {
            isSelected = false;

            if (this.moreOptionsButton != null)
            {
                this.moreOptionsButton.IsVisible = false;
            }

            this.parentPanel?.HideAnnotationEditMenus();

            MainBorder.BackgroundColor = this.parentPanel?.GetCommentsPanelBackgroundColor();
            MainBorder.StrokeThickness = 1;
            // The reply input is closed before Add Reply is hidden. CloseReplyInput sets the
            // button from isSelected, which is already false by this point.
            CloseReplyInput();
            addReplyButton.IsVisible = false;
        }

        /// <summary>
        /// Handles annotation tap: hides other visible more menus and shows this item's more button.
        /// </summary>
        private void OnAnnotationTapped(object? sender, TappedEventArgs e)
        {
            this.parentPanel?.HideAllCommentItemMoreOptions();
            // The item selects itself before telling the panel, which presumably deselects the
            // other items.
            Select(true, true, true);
            this.parentPanel?.SelectAnnotationItem(this, true);
            this.ShowMoreButton();
        }

        /// <summary>
        /// Resolves the font icon for the annotation type.
        /// </summary>
        private string GetAnnotationTypeIcon(Annotation e)
        {
            // Order matters: the pattern for an open line ending must come before the general line
            // pattern, and the cloudy pattern before the general polygon pattern, or those shapes
            // would get the plain icon. Any type not listed gets a bullet.
            return e switch
            {
                SquareAnnotation => ToolbarMaterialFontName.Rectangle,
                CircleAnnotation => ToolbarMaterialFontName.Circle,
                StampAnnotation stamp => stamp.IsSignature ? ToolbarMaterialFontName.Signature : ToolbarMaterialFontName.Stamp,
                FreeTextAnnotation => ToolbarMaterialFontName.FreeText,
                HighlightAnnotation => ToolbarMaterialFontName.Highlight,
                InkAnnotation ink => ink.IsSignature ? ToolbarMaterialFontName.Signature : ToolbarMaterialFontName.Ink,
                LineAnnotation { LineEndingStyle: LineEndingStyle.Open } => ToolbarMaterialFontName.Arrow,
                LineAnnotation => ToolbarMaterialFontName.Line,
                PolygonAnnotation { BorderStyle: BorderStyle.Cloudy } => ToolbarMaterialFontName.Cloud,
                PolygonAnnotation => ToolbarMaterialFontName.Polygon,
                PolylineAnnotation => ToolbarMaterialFontName.Polyline,
                SquigglyAnnotation => ToolbarMaterialFontName.Squiggly,
                StickyNoteAnnotation => ToolbarMaterialFontName.StickyNoteIcons,
                StrikeOutAnnotation => ToolbarMaterialFontName.StrikeThrough,
                UnderlineAnnotation => ToolbarMaterialFontName.Underline,
                _ => "●"
            };
        }

        /// <summary>
        /// Displays the inline reply input field inside the replies container.
        /// </summary>
        private void AddReply_Tapped(object? sender, EventArgs e)
        {
            // The separator is hidden while the reply input is open. Closing the input with
            // Cancel, Reply or CloseReplyInput shows it again.
            this.separator.IsVisible = false;
            this.parentPanel?.HideAnnotationEditMenus();
            ShowAddReplyInput(this.Annotation);
        }

        /// <summary>
        /// Restores the main annotation text label after canceling or saving inline edit mode.
        /// </summary>
        private void RestoreAnnotationTextLabel()
        {
            // Used by both Cancel and Save. It removes the editor and puts the label back in row
            // 2, column 1.
            if (_editInputContainer != null && contentGrid != null)
            {
                contentGrid.Children.Remove(_editInputContainer);
                _editInputContainer = null;
            }

            if (commentLabel != null && contentGrid != null && !contentGrid.Children.Contains(commentLabel))
            {
                commentLabel.IsVisible = true;
                contentGrid.Add(commentLabel, 1, 2);
            }
        }

        /// <summary>
        /// Displays inline edit input for editing the main annotation comment.
        /// </summary>
        private void ShowInlineEditInput()
        {
            if (contentGrid == null || commentLabel == null)
            {
                return;
            }

            // Any editor left open is removed first, so at most one inline editor exists at a
            // time.
            if (_editInputContainer != null)
            {
                contentGrid.Children.Remove(_editInputContainer);
                _editInputContainer = null;
            }

            // The label is taken out of the grid instead of being hidden.
            // RestoreAnnotationTextLabel uses its absence from the grid to know it must add it
            // back.
            if (contentGrid.Children.Contains(commentLabel))
            {
                contentGrid.Children.Remove(commentLabel);
            }

            _editInputContainer = new Border
            {
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) },
                Stroke = this.parentPanel?.CommentsPanelHeaderSeparatorColor,
                StrokeThickness = 0.5,
                BackgroundColor = this.parentPanel?.GetCommentsPanelItemHoverBackgroundColor(),
                Margin = new Thickness(0, 2, 0, 0),
                Padding = new Thickness(8, 6),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            var commentInputGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1.0 }
                }
            };

            var commentEntry = new CustomizedEditor
            {
                Text = this.Annotation.Text,
                FontAutoScalingEnabled = false,
                PlaceholderColor = this.parentPanel?.CommentsPanelBodyTextColor,
                Placeholder = CalvaRoResources.GetLocalizedString("EditYourComment") ?? "Edit your comment...",
                HeightRequest = 34,
                TextColor = this.parentPanel?.CommentsPanelBodyTextColor,
                BackgroundColor = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill
            };
            commentEntry.SetAccessibility("Edit annotation text input", string.Empty, 0);
            SemanticProperties.SetDescription(commentEntry, "Edit the text content of this annotation.");

            var textInputLayout = new SfTextInputLayout
            {
                ContainerType = ContainerType.Filled,
                Stroke = Colors.Transparent,
                ShowHint = false,
                ShowHelperText = false,
                ReserveSpaceForAssistiveLabels = false,
                Content = commentEntry,
                ContainerBackground = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
                InputViewPadding = 0,
                FocusedStrokeThickness = 0,
                UnfocusedStrokeThickness = 0
            };

            var entryLine = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = this.parentPanel?.CommentsPanelBodyTextColor,
                HorizontalOptions = LayoutOptions.Fill
            };

            commentInputGrid.Add(textInputLayout, 0, 0);
            commentInputGrid.Add(entryLine, 0, 1);

            var actionButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 8,
                Margin = new Thickness(0, 6, 0, 0)
            };

            var cancelButton = new Button
            {
                Text = CalvaRoResources.GetLocalizedString("Cancel"),
                BackgroundColor = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
                TextColor = this.parentPanel?.GetCommentsPanelCancelButtonColor(),
                CornerRadius = 18,
                FontSize = 13,
                HeightRequest = 32,
                Padding = new Thickness(10, 4),
                FontAutoScalingEnabled = false
            };
            cancelButton.SetAccessibility("Cancel", string.Empty, 0);
            SemanticProperties.SetDescription(cancelButton, "Cancels the current action.");

            var saveButton = new Button
            {
                Text = CalvaRoResources.GetLocalizedString("Save"),
                BackgroundColor = this.parentPanel?.GetCommentsPanelActionButtonBackgroundColor(),
                TextColor = this.parentPanel?.GetCommentsPanelActionButtonTextColor(),
                CornerRadius = 18,
                FontSize = 13,
                HeightRequest = 32,
                Padding = new Thickness(12, 4),
                FontAutoScalingEnabled = false,
                IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text) && commentEntry.Text != (this.Annotation.Text ?? string.Empty)
            };
            saveButton.SetAccessibility("Save", string.Empty, 0);
            SemanticProperties.SetDescription(saveButton, "Saves the changes made to the annotation.");

            actionButtonsLayout.Children.Add(cancelButton);
            actionButtonsLayout.Children.Add(saveButton);

            var containerLayout = new StackLayout
            {
                Spacing = 6
            };

            containerLayout.Children.Add(commentInputGrid);
            containerLayout.Children.Add(actionButtonsLayout);

            _editInputContainer.Content = containerLayout;

            contentGrid.Add(_editInputContainer, 1, 2);
            // The editor spans columns 1 and 2, covering the more-options column while editing.
            Grid.SetColumnSpan(_editInputContainer, 2);

            commentEntry.Focus();

            commentEntry.TextChanged += (s, e) =>
            {
                saveButton.IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text) && commentEntry.Text != (this.Annotation.Text ?? string.Empty);
            };

            cancelButton.Clicked += (s, e) =>
            {
                RestoreAnnotationTextLabel();
            };

            saveButton.Clicked += (s, e) =>
            {
                // The text is trimmed before saving. Trimming makes whitespace-only input empty,
                // so nothing is changed and the editor simply closes.
                string newText = commentEntry.Text?.Trim() ?? string.Empty;
                if (!string.IsNullOrEmpty(newText))
                {
                    if (this.Annotation is FreeTextAnnotation freeText)
                    {
                        freeText.Text = newText;
                        // For free text and sticky notes, IsConfirmed is also set along with the
                        // text.
                        freeText.IsConfirmed = true;
                    }
                    else if (this.Annotation is StickyNoteAnnotation sticky)
                    {
                        sticky.Text = newText;
                        sticky.IsConfirmed = true;
                    }
                    else
                    {
                        this.Annotation.Text = newText;
                    }
                    commentLabel.Text = newText;
                    // Update modified date immediately and refresh label
                    this.Annotation.ModifiedDate = DateTime.Now;
                    if (_dateLabelReference != null)
                    {
                        _dateLabelReference.Text = this.parentPanel?.GetFormattedDateTimeByCulture(this.Annotation.ModifiedDate);
                    }
                }
                RestoreAnnotationTextLabel();
            };
        }

        /// <summary>
        /// Displays inline input for adding a new reply to the annotation.
        /// </summary>
        internal void ShowAddReplyInput(Annotation e)
        {
            // Any existing reply input is replaced, so at most one input is ever open in the
            // container.
            if (replyInputBorder != null)
            {
                repliesContainer.Children.Remove(replyInputBorder);
                replyInputBorder = null;
            }

            replyInputBorder = new Border
            {
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
                Stroke = this.parentPanel?.CommentsPanelHeaderSeparatorColor,
                StrokeThickness = 0.5,
                BackgroundColor = this.parentPanel?.GetCommentsPanelItemHoverBackgroundColor(),
                Margin = new Thickness(8, 8, 8, 8),
                Padding = new Thickness(2),
            };

            var commentInputGrid = new Grid
            {
                Padding = 12,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
            };

            var annotationTypeIcon = new Label
            {
                WidthRequest = 18,
                HeightRequest = 18,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 5, 0),
                FontFamily = "MauiMaterialAssets",
                TextColor = this.parentPanel?.CommentsPanelBodyTextColor,
                FontAutoScalingEnabled = false,
                Text = GetAnnotationTypeIcon(this.Annotation),
            };

            // Replies are credited to the panel's author or to the guest name, never to the
            // annotation's own author. The same name is passed on to AddNewReply.
            string authorName = !string.IsNullOrEmpty(this.parentPanel?.Author)
                ? this.parentPanel.Author
                : CalvaRoResources.GetLocalizedString("GuestUser") ?? "Guest User";

            var authorNameLabel = new Label
            {
                Text = authorName,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                TextColor = this.parentPanel?.CommentsPanelTitleTextColor,
                FontAutoScalingEnabled = false
            };

            var dateLabel = new Label
            {
                Text = this.parentPanel?.GetFormattedDateTimeByCulture(DateTime.Now),
                FontSize = 12,
                TextColor = this.parentPanel?.CommentsPanelBodyTextColor,
                FontAutoScalingEnabled = false
            };

            var commentEntryGrid = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1.0 }
                }
            };
            var placeholderText = CalvaRoResources.GetLocalizedString("AddYourComment") ?? "Add a comment...";

            var commentEntry = new CustomizedEditor
            {
                Placeholder = placeholderText,
                PlaceholderColor = this.parentPanel?.CommentsPanelBodyTextColor,
                HeightRequest = 46,
                TextColor = this.parentPanel?.CommentsPanelBodyTextColor,
                BackgroundColor = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Fill,
                FontAutoScalingEnabled = false
            };
            commentEntry.SetAccessibility("Edit annotation text input", string.Empty, 0);

            var textInputLayout = new SfTextInputLayout
            {
                ContainerType = ContainerType.Filled,
                Stroke = Colors.Transparent,
                ShowHint = false,
                ShowHelperText = false,
                ReserveSpaceForAssistiveLabels = false,
                Content = commentEntry,
                ContainerBackground = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
                InputViewPadding = 0,
                FocusedStrokeThickness = 0,
                UnfocusedStrokeThickness = 0
            };

            var entryLine = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = this.parentPanel?.CommentsPanelBodyTextColor,
                HorizontalOptions = LayoutOptions.Fill
            };

            commentEntryGrid.Add(textInputLayout, 0, 0);
            commentEntryGrid.Add(entryLine, 0, 1);

            var actionButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 8,
                Padding = new Thickness(0, 12, 0, 0)
            };

            string cancelText = CalvaRoResources.GetLocalizedString("Cancel") ?? "Cancel";
            string replyText = CalvaRoResources.GetLocalizedString("Reply") ?? "Reply";

            var cancelButton = new Button
            {
                Text = cancelText,
                BackgroundColor = this.parentPanel?.GetCommentsPanelContentBackgroundColor(),
                TextColor = this.parentPanel?.GetCommentsPanelCancelButtonColor(),
                BorderColor = this.parentPanel?.CommentsPanelContentBackgroundColor,
                CornerRadius = 20,
                FontSize = 14,
                FontAutoScalingEnabled = false
            };
            cancelButton.SetAccessibility("Cancel reply button", string.Empty, 0);

            var replyButton = new Button
            {
                Text = replyText,
                BackgroundColor = this.parentPanel?.GetCommentsPanelActionButtonBackgroundColor(),
                TextColor = this.parentPanel?.GetCommentsPanelActionButtonTextColor(),
                CornerRadius = 20,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                IsEnabled = false,
                FontAutoScalingEnabled = false
            };
            replyButton.SetAccessibility("Reply", string.Empty, 0);
            SemanticProperties.SetDescription(replyButton, "Submits the reply for this annotation.");

            actionButtonsLayout.Children.Add(cancelButton);
            actionButtonsLayout.Children.Add(replyButton);

            commentInputGrid.Add(authorNameLabel, 0, 0);
            commentInputGrid.Add(dateLabel, 0, 1);
            Grid.SetColumnSpan(authorNameLabel, 2);
            Grid.SetColumnSpan(dateLabel, 2);

            commentInputGrid.Add(commentEntryGrid, 0, 2);
            Grid.SetColumnSpan(commentEntryGrid, 2);

            commentInputGrid.Add(actionButtonsLayout, 0, 3);
            Grid.SetColumnSpan(actionButtonsLayout, 2);

            replyInputBorder.Content = commentInputGrid;

            repliesContainer.Children.Add(replyInputBorder);
            commentEntry.Focus();

            commentEntry.TextChanged += (s, e) =>
            {
                // Reply stays disabled until there is non-blank text. The submitted text is not
                // trimmed.
                replyButton.IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text);
            };

            cancelButton.Clicked += (s, e) =>
            {
                // Cancel removes the border from the view and clears the replyInputBorder
                // reference.
                repliesContainer.Children.Remove(replyInputBorder);
                replyInputBorder = null;
                separator.IsVisible = true;
                RemoveMoreMenu();
            };

            replyButton.Clicked += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(commentEntry.Text))
                {
                    // The reply is added before the input is removed, so the new reply goes in
                    // after the input border in the container.
                    AddNewReply(commentEntry.Text, authorName);
                    repliesContainer.Children.Remove(replyInputBorder);
                    RemoveMoreMenu();
                    separator.IsVisible = true;
                }
            };
        }

        /// <summary>
        /// Adds a new reply comment to the annotation and updates the UI.
        /// </summary>
        private void AddNewReply(string commentText, string authorName)
        {
            if (string.IsNullOrWhiteSpace(commentText))
            {
                return;
            }

            Comment newComment = new Comment
            {
                Text = commentText,
                Author = authorName,
                ModifiedDate = DateTime.Now
            };

            // Assumes Comments is not null. The constructor treats a null Comments as having no
            // replies, so a null list would throw here.
            this.Annotation.Comments.Add(newComment);
            var commentItem = new CommentItem(newComment, this.Annotation, this.repliesContainer, this);
            repliesContainer.Children.Add(commentItem);
        }
    }
}
