using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.GridCommon;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.PdfViewer;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Platform;
using Syncfusion.Pdf.Graphics;
using System.Globalization;
#if __IOS__ || MACCATALYST
using UIKit;
using CoreGraphics;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class CommentItem : ContentView
    {
        #region Constructor
        public CommentItem(Comment e, Annotation i, StackLayout l, AnnotationItem p)
        {
            Comment = e;
            _commentsPanel = p.parentPanel;
            editMenu = CreateEditMenu();
            annotation = i;
            _parentRepliesContainer = l;
            _parentAnnotationItem = p;
            _originalCommentText = e.Text;
            Padding = new Thickness(0);
            Margin = new Thickness(4, 2, 4, 2);
            BackgroundColor = _commentsPanel?.GetCommentsPanelContentBackgroundColor();

            Grid grid = new Grid
            {
                Padding = new Thickness(16, 12),
                RowSpacing = 4,
                ColumnSpacing = 6,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 42 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                BackgroundColor = _commentsPanel?.GetCommentsPanelContentBackgroundColor(),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            _commentGrid = grid;
            _commentGrid.SetAccessibility("Comment item");
            SemanticProperties.SetDescription(_commentGrid, "Comment item with author, date, and text.");

            BoxView leftSpacer = new BoxView { WidthRequest = 18, HeightRequest = 18, Opacity = 0, IsEnabled = false };

            Label contentLabel = new Label
            {
                Text = !string.IsNullOrEmpty(e.Author) ? e.Author : (CalvaRoResources.GetLocalizedString("GuestUser") ?? "Guest User"),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                TextColor = _commentsPanel?.CommentsPanelTitleTextColor,
                FontAutoScalingEnabled = false
            };
            contentLabel.SetAccessibility(contentLabel.Text);
            SemanticProperties.SetDescription(contentLabel, "Author of the comment");

            Label typeLabel = new Label
            {
                Text = _commentsPanel?.GetFormattedDateTimeByCulture(e.ModifiedDate) ?? e.ModifiedDate.ToString("MMM dd, h:mm tt", CultureInfo.InvariantCulture),
                FontSize = 12,
                TextColor = _commentsPanel?.CommentsPanelBodyTextColor,
                Margin = new Thickness(0, 0, 0, 4),
                FontAutoScalingEnabled = false
            };
            _dateLabelReference = typeLabel;
            typeLabel.SetAccessibility(typeLabel.Text);
            SemanticProperties.SetDescription(typeLabel, $"Last modified on {typeLabel.Text}");

            Label bodyLabel = new Label
            {
                Text = e.Text,
                FontSize = 12,
                TextColor = _commentsPanel?.CommentsPanelBodyTextColor,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAutoScalingEnabled = false
            };
            _commentTextLabel = bodyLabel;
            _commentTextLabel.SetAccessibility();
            SemanticProperties.SetDescription(_commentTextLabel, string.IsNullOrWhiteSpace(_commentTextLabel.Text) ? "Comment text." : _commentTextLabel.Text);

            moreOptionsButton = new MaterialIconButton
            {
                Text = ToolbarMaterialFontName.MoreOption,
                FontFamily = "MauiMaterialAssets",
                FontSize = 20,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = _commentsPanel?.CommentsPanelBodyTextColor,
                IsVisible = false,
                FontAutoScalingEnabled = false
            };
            moreOptionsButton.SetAccessibility("More options");
            SemanticProperties.SetDescription(moreOptionsButton, "Opens the comment actions menu.");

            _commentGrid.Add(leftSpacer, 0, 0);
            Grid.SetRowSpan(leftSpacer, 3);
            _commentGrid.Add(contentLabel, 1, 0);
            _commentGrid.Add(_dateLabelReference, 1, 1);
            _commentGrid.Add(_commentTextLabel, 1, 2);
            _commentGrid.Add(moreOptionsButton, 2, 0);
            Grid.SetRowSpan(moreOptionsButton, 3);

            StackLayout innerLayout = new StackLayout
            {
                Spacing = 0,
              BackgroundColor = _commentsPanel?.GetCommentsPanelContentBackgroundColor()
            };
            innerLayout.Children.Add(_commentGrid);
            var moreTapGestureRecognizer = new TapGestureRecognizer();
            moreTapGestureRecognizer.Tapped += MoreOptionsButton_Tapped;
            moreOptionsButton.GestureRecognizers.Add(moreTapGestureRecognizer);
            moreOptionsButton.Clicked += MoreOptionsButton_Clicked;
            
            // Add tap gesture recognizer to show more options and select the annotation
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnCommentTapped;
            _commentGrid.GestureRecognizers.Add(tapGestureRecognizer);

            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;
            _commentGrid.HorizontalOptions = LayoutOptions.Fill;
            _commentGrid.VerticalOptions = LayoutOptions.Start;
            _commentGrid.BackgroundColor = _commentsPanel?.GetCommentsPanelContentBackgroundColor();
            _commentGrid.Margin = 0;
            Content = _commentGrid;
        }

        /// <summary>
        /// Handles the tap event on the comment item to show more options and select the annotation.
        /// </summary>
        private void OnCommentTapped(object? sender, TappedEventArgs e)
        {
            // Hide more options for all other comment items when tapping this one
            _commentsPanel?.HideAllCommentItemMoreOptions();

            // Hide more options for all parent annotation items when tapping a comment
            _parentAnnotationItem?.HideMoreButton();

            // Hide any visible edit menu when tapping a comment (better UX)
            _parentAnnotationItem?.parentPanel?.HideAnnotationEditMenus();

            // Select the parent annotation item to show its more options
            var commentsPanel = GetCommentsPanel();
            if (commentsPanel != null && _parentAnnotationItem != null)
            {
                // Allow the More button to be shown even if a comment suppression was recently set.
                commentsPanel.SuppressMoreForAnnotation = _parentAnnotationItem.Annotation;

                // Use selection action so reply textbox is not auto-focused when tapping a comment.
                commentsPanel.SelectAnnotationItem(_parentAnnotationItem, true, true, true);
            }

            // Show more options for this comment item after hiding all others
            if (moreOptionsButton != null)
            {
                moreOptionsButton.IsVisible = true;
            }

            // Also hide any previously shown more-options in sibling comment items under the same parent
            if (_parentRepliesContainer != null)
            {
                foreach (var child in _parentRepliesContainer.Children.OfType<CommentItem>())
                {
                    if (child != this)
                    {
                        child.HideMoreButton();
                    }
                }
            }
        }

        internal void HideMoreButton()
        {
            if (moreOptionsButton != null)
            {
                moreOptionsButton.IsVisible = false;
            }

            RemoveMoreMenu();
        }

        /// <summary>
        /// Gets the CommentsPanel by traversing up the visual tree.
        /// </summary>
        private CommentsPanel? GetCommentsPanel()
        {
            Element? parent = Parent;
            while (parent != null)
            {
                if (parent is CommentsPanel commentsPanel)
                    return commentsPanel;
                parent = parent.Parent;
            }
            return null;
        }

        private void MoreOptionsButton_Clicked(object? sender, System.EventArgs e)
        {
            if (editMenu != null && sender is MaterialIconButton clickedButton)
            {
                var panel = _parentAnnotationItem?.parentPanel;
                if (panel == null) return;

                // Toggle: if this reply's edit menu is already showing (anchored to this button), hide it
                if (panel._activeEditMenu == editMenu && _lastClickedMoreOptionsButton == clickedButton)
                {
                    _parentAnnotationItem?.parentPanel?.HideAnnotationEditMenus();
                    _lastClickedMoreOptionsButton = null;
                }
                else
                {
                    // Hide other menus and show this one anchored to the clicked button
                    panel.HideAnnotationEditMenus();
                    // For replies, avoid measuring the editMenu visually here to prevent initial layout flicker.
                    // Measurement will happen during ShowAnnotationEditMenu using MainLayout's blur view for correct estimation.
                    if (panel.mainLayout != null && panel.mainLayout.IsLiquidGlassEffectEnabled)
                    {
                        editMenu.IsLiquidGlassEffectEnabled = panel.mainLayout.IsLiquidGlassEffectEnabled;
                    }
                    panel.ShowAnnotationEditMenu(editMenu, clickedButton);
                    _lastClickedMoreOptionsButton = clickedButton;
                }
            }
        }
        
        private void MoreOptionsButton_Tapped(object? sender, System.EventArgs e)
        {
            if (editMenu != null && sender is MaterialIconButton clickedButton)
            {
                // Hide more options for all comment items first
                _commentsPanel?.HideAllCommentItemMoreOptions();

                // Toggle: if this reply's edit menu is already showing (anchored to this button), hide it
                if (_commentsPanel?._activeEditMenu == editMenu && _lastClickedMoreOptionsButton == clickedButton)
                {
                    _commentsPanel.HideAnnotationEditMenus();
                    _lastClickedMoreOptionsButton = null;
                }
                else
                {
                    // For replies (including child replies), avoid measuring the editMenu visually here to prevent initial flicker.
                    // Measurement will happen during ShowAnnotationEditMenu using MainLayout's blur view for correct estimation.
                    if (_commentsPanel != null && _commentsPanel.mainLayout != null && _commentsPanel.mainLayout.IsLiquidGlassEffectEnabled)
                    {
                        editMenu.IsLiquidGlassEffectEnabled = _commentsPanel.mainLayout.IsLiquidGlassEffectEnabled;
                    }
                    _commentsPanel?.ShowAnnotationEditMenu(editMenu!, clickedButton);
                    _lastClickedMoreOptionsButton = clickedButton;
                }
            }
        }

        private void RemoveMoreMenu()
        {
            _commentsPanel?.HideAnnotationEditMenus();
            _lastClickedMoreOptionsButton = null;
        }

        #endregion

        #region Fields
        /// <summary>
        /// Represents the edit menu for the comment.
        /// </summary>
        private CustomBorder? editMenu;
        /// <summary>
        /// Tracks which more-options IconButton anchored the currently shown edit menu.
        /// Used to implement toggle behaviour across multiple comment items in the same row.
        /// </summary>
        private MaterialIconButton? _lastClickedMoreOptionsButton;
        /// <summary>
        /// Represents the Syncfusion ListView for displaying edit menu items.
        /// </summary>
        private SfListView? editListItem;
        /// <summary>
        /// Represents the grid layout for the comment item.
        /// </summary>
        private Grid? _commentGrid;
        /// <summary>
        /// Represents the stack layout for displaying comment's replies.
        /// </summary>
        private StackLayout? _parentRepliesContainer;
        /// <summary>
        /// Represents the parent annotation item that owns this comment. Used to control panel selection behavior.
        /// </summary>
        private AnnotationItem? _parentAnnotationItem;
        /// <summary>
        /// Represents the reference to the date label for comment's replies.
        /// </summary>
        private Label? _dateLabelReference;
        /// <summary>
        /// Represents the editing more icon button.
        /// </summary>
        private MaterialIconButton? moreOptionsButton;
        /// <summary>
        /// Represents the original text of the comment.
        /// </summary>
        private string? _originalCommentText;
        /// <summary>
        /// Represents the editor container for inline editing.
        /// </summary>
        private Border? _editInputContainer;
        /// <summary>
        /// Represents the label displaying the comment text.
        /// </summary>
        private Label? _commentTextLabel;
        /// <summary>
        /// The effective flow direction.
        /// </summary>
        private FlowDirection effectiveFlowDirection = FlowDirection.LeftToRight;
        /// <summary>
        /// Represents the comments panel that owns this comment item.
        /// </summary>
        private CommentsPanel? _commentsPanel;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the comment data.
        /// </summary>
        public Comment Comment { get; }
        /// <summary>
        /// Gets or sets the annotation associated with this comment.
        /// </summary>
        public Annotation? annotation { get; set; }
        #endregion
        #region Private Methods

        private void EditListItem_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            var editLocalizedText = CalvaRoResources.GetLocalizedString("Edit") ?? "Edit";
            var deleteLocalizedText = CalvaRoResources.GetLocalizedString("Delete") ?? "Delete";
            string selectedValue = e.DataItem?.ToString() ?? string.Empty;

            if (selectedValue == editLocalizedText)
            {
                ShowEditReplyInput();
            }
            else if (selectedValue == deleteLocalizedText)
            {
                RemoveComment(Comment);
            }

            _parentAnnotationItem?.parentPanel?.HideAnnotationEditMenus();
        }

        /// <summary>
        /// Creates the edit menu for the comment, with a list of edit options.
        /// </summary>
        /// <returns>A <see cref="CustomBorder"/> containing the edit menu UI.</returns>
        private CustomBorder CreateEditMenu()
        {
            CustomBorder _customBorder = new CustomBorder
            {
                WidthRequest = 130,
                HeightRequest = 96,
                Stroke = Colors.Transparent,
                BackgroundColor = _commentsPanel?.GetCommentsPanelEditMenuBackgroundColor()
            };
            _customBorder.Padding = new Thickness(0, 8, 0, 8);
            _customBorder.SetAccessibility("Comment edit menu", "Options for editing or deleting the comment.");
            var localizedText1 = CalvaRoResources.GetLocalizedString("Edit") ?? "Edit";
            var localizedText2 = CalvaRoResources.GetLocalizedString("Delete") ?? "Delete";
            List<string> data = new List<string> { localizedText1, localizedText2 };
            _customBorder.StrokeShape = new RoundRectangle
            {
                CornerRadius = 5
            };

            _customBorder.Shadow = new Shadow
            {
                Brush = new SolidColorBrush(Color.FromArgb("#000000")),
                Offset = new Point(1, 3),
                Radius = 5,
                Opacity = 0.3f
            };
            editListItem = new SfListView
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                SelectionBackground = _commentsPanel?.GetCommentsPanelContentBackgroundColor(),
                ItemsSource = data,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(() =>
                {
                    Label label = new Label
                    {
                        FontSize = 14,
                        FontAutoScalingEnabled = false,
                        Padding = new Thickness(18, 10, 0, 10),
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    label.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<string, string>(".", static (string item) => item));
                    return label;
                })
            };

            editListItem.ItemSize = 20;
            editListItem.ItemTapped += EditListItem_ItemTapped;
            _customBorder.Content = editListItem;
            return _customBorder;
        }
        
        /// <summary>
        /// Restores the comment text label after editing is canceled.
        /// </summary>
        private void RestoreCommentTextLabel()
        {
            if (_editInputContainer != null && _commentGrid != null)
            {
                _commentGrid.Children.Remove(_editInputContainer);
                _editInputContainer = null;
            }

            // Restore the comment text label if it's not already in the grid
            if (_commentTextLabel != null && _commentGrid != null && !_commentGrid.Children.Contains(_commentTextLabel))
            {
                _commentTextLabel.IsVisible = true;
                _commentGrid.Add(_commentTextLabel, 1, 2);
            }
        }
        
        /// <summary>
        /// Shows the edit reply input for editing the comment text.
        /// </summary>
        private void ShowEditReplyInput()
        {
            if (_commentGrid == null || _commentTextLabel == null)
                return;

            // Remove existing edit input if any
            if (_editInputContainer != null)
            {
                _commentGrid.Children.Remove(_editInputContainer);
                _editInputContainer = null;
            }

            // Remove the comment text label from the grid
            if (_commentGrid.Children.Contains(_commentTextLabel))
            {
                _commentGrid.Children.Remove(_commentTextLabel);
            }

            _editInputContainer = new Border
            {
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) },
                Stroke = _commentsPanel?.CommentsPanelHeaderSeparatorColor,
                StrokeThickness = 0.5,
                BackgroundColor = _commentsPanel?.GetCommentsPanelItemHoverBackgroundColor(),
                Margin = new Thickness(0, 2, 0, 0),
                Padding = new Thickness(8, 6),
                HorizontalOptions = LayoutOptions.Fill,  
                VerticalOptions = LayoutOptions.Start
            };

            var editContainer = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1 }
                }
            };
            
            CustomizedEditor commentEntry = new CustomizedEditor
            {
                Text = Comment.Text,
                FontAutoScalingEnabled = false,
                Placeholder = CalvaRoResources.GetLocalizedString("EditYourComment") ?? "Edit your comment...",
                PlaceholderColor = _commentsPanel?.CommentsPanelBodyTextColor,
                HeightRequest = 34,
                TextColor = _commentsPanel?.CommentsPanelBodyTextColor,
                BackgroundColor = _commentsPanel?.GetCommentsPanelContentBackgroundColor(),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill
            };
            commentEntry.SetAccessibility("Edit comment text input");
            SemanticProperties.SetDescription(commentEntry, "Edit the text content of this comment.");

            var commentInputLayout = new SfTextInputLayout
            {
                Content = commentEntry,
                ContainerType = Syncfusion.Maui.Core.ContainerType.Filled,
                ContainerBackground = _commentsPanel?.GetCommentsPanelContentBackgroundColor(),
                Padding = new Thickness(8, 10, 8, 0),
                InputViewPadding = 0,
                Stroke = Colors.Transparent,
                ShowHint = false,
                ShowHelperText = false,
                FocusedStrokeThickness = 0,
                UnfocusedStrokeThickness = 0,
                ReserveSpaceForAssistiveLabels = false
            };
            BoxView lineBox = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = _commentsPanel?.CommentsPanelBodyTextColor,
                HorizontalOptions = LayoutOptions.Fill
            };

            editContainer.Add(commentInputLayout, 0, 0);
            editContainer.Add(lineBox, 0, 1);

            // Cancel and Save buttons

            var buttonContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 8,
                Margin = new Thickness(0, 6, 0, 0)
            };

            // Cancel button
            Button cancelButton1 = new Button
            {
                Text = CalvaRoResources.GetLocalizedString("Cancel"),
                FontAutoScalingEnabled = false,
                BackgroundColor = _commentsPanel?.GetCommentsPanelContentBackgroundColor(),
                TextColor = _commentsPanel?.GetCommentsPanelCancelButtonColor(),
                CornerRadius = 18,
                FontSize = 13,
                HeightRequest = 32,
                Padding = new Thickness(10, 4)
            };
            cancelButton1.SetAccessibility("Cancel");
            SemanticProperties.SetDescription(cancelButton1, "Cancels editing the comment.");

            // Save button
           Button saveButton = new Button
            {
                Text = CalvaRoResources.GetLocalizedString("Save"),
                FontAutoScalingEnabled = false,
                BackgroundColor = _commentsPanel?.GetCommentsPanelActionButtonBackgroundColor(),
                TextColor = _commentsPanel?.GetCommentsPanelActionButtonTextColor(),
                CornerRadius = 18,
                FontSize = 13,
                HeightRequest = 32,
                Padding = new Thickness(12, 4),
                IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text) && commentEntry.Text != _originalCommentText
            };
            saveButton.SetAccessibility("Save");
            SemanticProperties.SetDescription(saveButton, "Saves the updated comment text.");
            
            buttonContainer.Children.Add(cancelButton1);
            buttonContainer.Children.Add(saveButton);
            
            // Main container with edit row above buttons
            var mainContainer = new StackLayout
            {
                Spacing = 6
            };
            
            mainContainer.Children.Add(editContainer);
            mainContainer.Children.Add(buttonContainer);
            
            _editInputContainer.Content = mainContainer;
            _commentGrid.Add(_editInputContainer, 1, 2);
            Grid.SetColumnSpan(_editInputContainer, 2);

            commentEntry.Focus();

            commentEntry.TextChanged += (s, e) =>
            {
                saveButton.IsEnabled = !string.IsNullOrWhiteSpace(commentEntry.Text) && commentEntry.Text != _originalCommentText;
            };

            // Wire up button events
            cancelButton1.Clicked += (s, e) =>
            {
                RestoreCommentTextLabel();
                RemoveMoreMenu();
            };

            saveButton.Clicked += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(commentEntry.Text))
                {
                    // Update the comment with new text
                    Comment.Text = commentEntry.Text;
                    _originalCommentText = commentEntry.Text;
                    Comment.ModifiedDate = DateTime.Now;

                    // Update the UI to show new text
                    if (_commentTextLabel != null)
                    {
                        _commentTextLabel.Text = commentEntry.Text;
                    }

                    // Update the timestamp
                    if (_dateLabelReference != null)
                    {
                        _dateLabelReference.Text = _commentsPanel?.GetFormattedDateTimeByCulture(Comment.ModifiedDate);
                    }
                }

                RestoreCommentTextLabel();
                RemoveMoreMenu();
            };
        }
        
        /// <summary>
        /// Removes the specified comment from the annotation's reply collection and the UI.
        /// </summary>
        /// <param name="e">The comment to remove.</param>
        private void RemoveComment(Comment e)
        {
            if (annotation.Comments.Contains(e))
            {
                annotation.Comments.Remove(e);
            }
            if (_parentRepliesContainer != null && _parentRepliesContainer.Children.Contains(this))
            {
                _parentRepliesContainer.Children.Remove(this);
            }
        }
        
        #endregion
    }
}
