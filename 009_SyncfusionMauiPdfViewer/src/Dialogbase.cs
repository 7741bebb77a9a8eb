/*
 * A base modal dialog shown over a semi-transparent backdrop. The constructor builds a rounded
 * Border whose CustomGrid has a header in row 0 (title and close button) and two auto-sized rows
 * for the body (row 1) and the footer (row 2). It wraps that Border in a ScrollView and uses the
 * ScrollView as Content. Subclasses fill the body with AddBody and the footer with
 * AddFooterOptions, and each call replaces whatever was already in its row. Pressing the close
 * button resets its style and then calls Close, which runs the virtual OnClose and raises
 * CloseRequested. The dialog never detaches itself, so IsOpen stays true until a listener takes it
 * out of the tree.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Dispatching;
using static Microsoft.Maui.Controls.Application;
using Microsoft.Maui;
using System.Collections.Generic;
using System;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.PdfViewer
{
    internal class DialogBase : SemiTransparentBackgroundView, IKeyboardListener
    {
        #region Internal Property

        internal string Name;

        internal Label TitleLabel { get; set; }

        internal CustomGrid Dialog { get; set; }

        internal event EventHandler<EventArgs>? CloseRequested;

        /// <summary>
        /// True while the dialog is attached to any parent; it turns false only when a
        /// CloseRequested listener or other code removes the dialog.
        /// </summary>
        internal bool IsOpen => this.Parent != null;

        /// <summary>
        /// Static, so one value is shared by every dialog instance; this class never writes it.
        /// </summary>
        internal static bool IsAnyDialogOpen { get; set; } = false;

        /// <summary>
        /// Replaced by a new stack on each AddFooterOptions call, so it always refers to the most
        /// recent footer.
        /// </summary>
        internal HorizontalStackLayout stackLayout { get; set; }

        #endregion
        #region private Variables
        /// <summary>
        /// CreateTitle reads Title during construction, so the label shows this default until Title
        /// is assigned.
        /// </summary>
        private string m_title = "Title";
        private Color m_normalBackgroundColor = Color.FromArgb("#F3EDF7");
        /// <summary>
        /// A field initializer, so it is already set when the constructor calls CreateBackground,
        /// which copies it into the border's RoundRectangle.
        /// </summary>
        CornerRadius CornerRadius = new CornerRadius(28);
        #endregion
        internal Color NormalBackgroundColor
        {
            get { return this.m_normalBackgroundColor; }
        }

        internal string Title
        {
            get
            {
                return this.m_title;
            }

            set
            {
                this.m_title = value;
                // The setter can run before CreateTitle has built the label; in that case it only
                // stores the value, and CreateTitle picks it up later.
                if (this.TitleLabel != null)
                {
                    this.TitleLabel.Text = value;
                    TitleLabel.SetAccessibility("", "");
                }
            }
        }

        internal Border BackgroundContent { get; set; }

        internal ScrollView MainContent { get; set; }

        internal MaterialIconButton CloseButton { get; set; }

        internal DialogBase()
        {
            //Initialize internal properties
            Name = this.GetType().Name;
            // BackgroundContent must be assigned first because CreateScrollView uses it as the
            // scroll view's content; swapping these two lines would leave the scroll view empty.
            BackgroundContent = CreateBackground();
            MainContent = CreateScrollView();

            //Apply content to dialog base
            this.Content = MainContent;
            // Registers for key events; OnKeyDown and OnKeyUp below are empty, so key presses
            // currently have no effect.
            this.AddKeyboardListener(this);
        }

        protected override void OnParentChanged()
        {
            base.OnParentChanged();
            // Takes focus only when the dialog is attached; detaching (Parent becoming null) does
            // nothing here.
            if (Parent != null)
            {
                this.Focus();


            }
        }

        public void OnKeyDown(Syncfusion.Maui.Core.Internals.KeyEventArgs args)
        {
        }

        public void OnKeyUp(Syncfusion.Maui.Core.Internals.KeyEventArgs args)
        {
        }

        #region Internal Methods
        private ScrollView CreateScrollView()
        {
            // Scrolling in both directions with hidden bars lets a dialog bigger than the screen
            // still be reached without scrollbars showing.
            return new ScrollView
            {
                Orientation = ScrollOrientation.Both,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = BackgroundContent
            };
          
        }

        private Border CreateBackground()
        {
            Border backgroundContent = new Border
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };

            backgroundContent.StrokeShape = new RoundRectangle
            {
                CornerRadius = this.CornerRadius,
            };

            backgroundContent.BackgroundColor = NormalBackgroundColor;

            // CreateDialog has already added row 0 for the header, so the two rows added next get
            // indices 1 and 2, which AddBody and AddFooterOptions rely on.
            CreateDialog();
            //Add row definitions for body and footer
            Dialog?.AddRowDefinition(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            Dialog?.AddRowDefinition(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            backgroundContent.Content = Dialog;

            return backgroundContent;
        }

        internal void CreateDialog()
        {
            //Intialize main grid
            Dialog = new CustomGrid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = 24,
            };

            // Both the header row and this handler are set up inside CreateDialog, so every dialog
            // built through it reacts to liquid glass changes.
            Dialog.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            
            //Add row definition for header
            Dialog?.AddRowDefinition(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            //Create a header
            Grid header = CreateHeader();

            Grid.SetRow(header, 0);
            Dialog?.Children.Add(header);
        }

        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (Dialog == null)
                return;

            // The colour goes on the outer Border, not on Dialog: it becomes transparent while the
            // effect is on so the effect shows through, and returns to NormalBackgroundColor when
            // it is off.
            if (enabled)
            {
                BackgroundContent.BackgroundColor = Colors.Transparent;
            }
            else
            {
                BackgroundContent.BackgroundColor = NormalBackgroundColor;
            }
        }

        private Grid CreateHeader()
        {
            //Intiailize header
            Grid headerView = new Grid
            {
                Margin = new Thickness(0, -10, 0, 0),
            };

            //Create title
            CreateTitle();

            // The title and close button share the header's single cell; Start and End alignment
            // keep them at opposite edges.
            headerView.Children.Add(TitleLabel);

            //Create close button
            CloseButton = CreateCloseButton();
            CloseButton.Clicked += CloseButton_Clicked;
            // The negative right margin shifts the close button 8 units into the grid's padding.
            CloseButton.Margin = new Thickness(0, 0, -8, 0);
            CloseButton.SetAccessibility("Close", "");
            headerView.Children.Add(CloseButton);

            return headerView;
        }

        private void CloseButton_Clicked(object? sender, EventArgs e)
        {
            // The handler is only wired to CloseButton, so sender is non-null here; the style is
            // reset only if sender is a MaterialButton.
            ResetButtonStyleOnClose(sender!);
            Close();
        }

        private void CreateTitle()
        {
            //Create title
            this.TitleLabel = new Label
            {
                Text = Title,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 24,
                TextColor = Color.FromArgb("#1C1B1F"),
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
        }

        private MaterialIconButton CreateCloseButton()
        {
            //Create close button with icon
            MaterialIconButton closeButton = new MaterialIconButton
            {
                Text = "\uE70B",
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.End,
                FontSize = 24,
                TextColor = Color.FromArgb("#49454F")
            };
            closeButton.SetAccessibility("Close", "");
            // Name holds the runtime type name, so a dialog of type DialogBase gets
            // "DialogBaseCloseButtonIcon"; any spaces are stripped.
            string automationId = (Name + "CloseButtonIcon").Replace(" ", "");
            closeButton.AutomationId = automationId;
            return closeButton;
        }
        #endregion

        internal void RemoveChildAtRow(int rowToRemove)
        {
            if (Dialog != null)
            {
                // Only the first child found in the row is removed; the break also ends the loop
                // before the changed Children collection is enumerated again. An empty row leaves
                // the grid unchanged.
                foreach (View child in Dialog.Children)
                {
                    if (Grid.GetRow(child) == rowToRemove)
                    {
                        Dialog.Children.Remove(child);
                        break;
                    }
                }
            }
        }

        internal void AddBody(View view)
        {
            // A null view is ignored, and the existing body stays.
            if (view != null)
            {
                // This overwrites any margin the caller set on the view.
                view.Margin = new Thickness(0, 10, 0, 4);

                if (Dialog != null)
                {
                    RemoveChildAtRow(1);
                    Grid.SetRow(view, 1);
                    Dialog.Children.Add(view);
                }
            }
        }

        /// <summary>
        /// The buttons list must be non-null. The margin is added to a base of 24 on top, so margin
        /// (4,2,0,0) gives (4,26,0,0), and the default margin gives (0,24,0,0).
        /// </summary>
        internal void AddFooterOptions(List<MaterialButton> buttons, Thickness margin= default)
        {
            var stack = new HorizontalStackLayout()
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0 + margin.Left, 24 + margin.Top, 0 + margin.Right, 0 + margin.Bottom),
                Spacing = 8
            };
            // Stored even when Dialog is null, in which case the stack is never shown.
            stackLayout = stack;
            for (int i = 0; i < buttons.Count; i++)
            {
                stackLayout.Children.Add(buttons[i]);
            }

            if (Dialog != null)
            {
                RemoveChildAtRow(2);
                Grid.SetRow(stackLayout, 2);
                Dialog.Children.Add(stackLayout);               
            }
        }

        /// <summary>
        /// This works with any sender: anything other than a MaterialButton is skipped.
        /// </summary>
        protected void ResetButtonStyleOnClose(object sender)
        {
            if (sender != null)
            {
                MaterialButton? button = sender as MaterialButton;
                if (button is not null)
                {
                    button.ResetStyleOnDisappearing();

                }
            }
        }

        /// <summary>
        /// Override hook for subclass cleanup; it runs before CloseRequested is raised.
        /// </summary>
        protected virtual void OnClose()
        {
        }

        protected internal void Close()
        {
            OnClose();

            // With no subscribers, nothing happens after OnClose.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The button is created as a MaterialTextButton with size-14 text in the
        /// MauiMaterialAssets font and returned as its MaterialButton base type.
        /// </summary>
        internal MaterialButton CreateTextButton(string text)
        {
            MaterialTextButton materialTextButton = new MaterialTextButton
            {
                Text = text,
                FontSize = 14,
                FontFamily = "MauiMaterialAssets",
            };

            materialTextButton.SetAccessibility("", "");
            return materialTextButton;
        }
    }
}
