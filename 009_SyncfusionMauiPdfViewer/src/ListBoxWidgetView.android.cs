/*
 * Shows a PDF list box field as a column of labels inside a scroll view and turns taps and key
 * presses into changes to the field's SelectedItems. Each size allocation runs Initialize, which
 * rebuilds one label per field item in item order, so stack child i always stands for Items[i].
 * Changes to the selection collection are dispatched to SetSelectedItems, which recolors the
 * labels and scrolls the first selected item into view. A tap puts the view in edit mode, which
 * turns on scrolling, and then picks an item from the tap position. The field's KeyDown and KeyUp
 * events record the Ctrl/Cmd and Shift state that taps read, and arrow keys move the selection
 * only while in edit mode.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Maui.Graphics.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class ListBoxWidgetView : FormWidgetView
    {
        /// <summary>
        /// Set on Ctrl or Command KeyDown and cleared on KeyUp; while set, a tap toggles the tapped
        /// item instead of replacing the selection.
        /// </summary>
        private bool isCtrlOrCmdKeyPressed;
        /// <summary>
        /// Set on Shift KeyDown and cleared on KeyUp; while set, a tap selects a continuous range
        /// of items.
        /// </summary>
        private bool isShiftKeyPressed;

        /// <summary>
        /// Represents the scroll viewer used for scrolling the widget items.
        /// </summary>
        private ScrollView scrollView;

        /// <summary>
        /// Represents the stack layout which holds the widget items.
        /// </summary>
        private VerticalStackLayout stackLayout;

        /// <summary>
        /// Starts false, so the list does not scroll and ignores touches until the first tap calls
        /// the IsInEditMode setter.
        /// </summary>
        private bool isInEditMode;

        /// <summary>
        /// Flag that represents the current state of the widget, whether it is in edit mode or not.
        /// </summary>
        internal bool IsInEditMode
        {
                get
                {
                        return this.isInEditMode;
                }

                set
                {
                        // Acts only on a real change, so setting the same value again on every tap
                        // does not touch the field or the scroll view.
                        if (this.isInEditMode != value)
                        {
                                this.isInEditMode = value;
                                // Copies the state to the list box field so the field also knows
                                // the widget is being edited.
                                if (this.Widget.Field is ListBoxFormField listBoxField)
                                        listBoxField.IsInEditMode = value;
                                this.SetScrollViewState();
                        }
                }
        }

        /// <summary>
        /// Set the scroll viewer state based on the widget edit mode state.
        /// </summary>
        private void SetScrollViewState()
        {
                // In edit mode the list scrolls vertically, shows its scroll bar and takes input;
                // outside edit mode it neither scrolls nor takes touches.
                this.scrollView.VerticalScrollBarVisibility = this.IsInEditMode ? ScrollBarVisibility.Default : ScrollBarVisibility.Never;
                this.scrollView.Orientation = this.IsInEditMode ? ScrollOrientation.Vertical : ScrollOrientation.Neither;
                this.scrollView.InputTransparent = !this.IsInEditMode;
        }

        /// <summary>
        /// Returns null when the widget's field is not a list box field, and every caller checks
        /// for that.
        /// </summary>
        private ListBoxFormField GetListBoxField()
        {
                return this.Widget.Field as ListBoxFormField;
        }

        /// <summary>
        /// Background given to a label in Initialize when its item is selected; SetSelectedItems
        /// writes the same color literal directly.
        /// </summary>
        private Color selectedItemColor = Color.FromArgb("#7ba5e1");

        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxWidgetView"/> class.
        /// </summary>
        /// <param name="widget">List box widget that have the properties related to a particular list box field.</param>
        internal ListBoxWidgetView(Widget widget) : base(widget)
        {
                // The containers start empty; Initialize fills them once the view has a size. The
                // key events are hooked here so the modifier state is already known when the first
                // tap arrives.
                this.stackLayout = new VerticalStackLayout();
                this.scrollView = new ScrollView();
                if (this.Widget.Field is ListBoxFormField listBoxField)
                {
                        listBoxField.KeyDown += this.ListBoxField_KeyDown;
                        listBoxField.KeyUp += this.ListBoxField_KeyUp;
                }
        }

        /// <summary>
        /// Initialize the list box widget items.
        /// </summary>
        private void Initialize()
        {
                // Every rebuild starts the scroll view as non-interactive and without a scroll
                // bar.
                this.scrollView.InputTransparent = true;
                // Border width scaled to the page, for example 1 × 1.5 = 1.5, used as padding so
                // items sit inside the drawn border.
                float thickness = (float)(this.Widget.BorderWidth * this.Widget.Field.PageSizeMultiplier);
                // Removing the handler before adding it keeps exactly one subscription even though
                // Initialize runs on every size allocation.
                this.Widget.PropertyChanged -= this.Widget_PropertyChanged;
                this.Widget.PropertyChanged += this.Widget_PropertyChanged;
                this.scrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
                this.stackLayout.Padding = (double)thickness;
                this.stackLayout.Spacing = 0;
                // Removes the labels from the previous run so the items are not added twice.
                this.stackLayout.Clear();
                if (this.GetListBoxField() is ListBoxFormField listBoxField)
                {
                        // Uses the same remove-then-add pattern, so repeated rebuilds do not stack
                        // selection handlers.
                        listBoxField.SelectedItems.CollectionChanged -= this.SelectedItems_CollectionChanged;
                        listBoxField.SelectedItems.CollectionChanged += this.SelectedItems_CollectionChanged;
                        for (int i = 0; i < listBoxField.Items.Count; i++)
                        {
                                Label label = new Label();
                                label.LineBreakMode = LineBreakMode.NoWrap;
                                // The leading space gives the text a small gap from the left edge.
                                string labelText = " " + listBoxField.Items[i];
                                label.Text = labelText;
                                // Row height is DefaultItemHeight × PageSizeMultiplier. OnTap
                                // divides by the same product to find the tapped row, so the two
                                // must stay the same.
                                label.HeightRequest = FormConstants.DefaultItemHeight * this.Widget.Field.PageSizeMultiplier;
                                label.VerticalOptions = LayoutOptions.Center;
                                label.VerticalTextAlignment = TextAlignment.Center;
                                // The font fills three quarters of the row; for example, a 20-unit
                                // row gives a 15-unit font.
                                label.FontSize = label.HeightRequest * 0.75;
                                // Selection is matched by item text, so items with the same text
                                // are all highlighted together.
                                if (listBoxField.SelectedItems.Contains(listBoxField.Items[i]))
                                        label.BackgroundColor = this.selectedItemColor;
                                // With the widget as binding context, the label's text color
                                // follows the widget's ForegroundColor.
                                label.BindingContext = this.Widget;
                                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding("ForegroundColor", (Widget widget) => widget.ForegroundColor));
                                this.stackLayout.Add(label);
                        }
                }

                this.scrollView.Content = this.stackLayout;
                // The scroll view is added only on the first run; later runs just replace its
                // content.
                if (!this.Children.Contains(this.scrollView))
                        this.Children.Add(this.scrollView);
        }

        /// <summary>
        /// Handles when widget property changes.
        /// </summary>
        private void Widget_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
                // Runs for any widget property, not just the background, and copies the widget
                // background onto the view.
                this.BackgroundColor = this.Widget.BackgroundColor;
        }

        /// <summary>
        /// Handles the selected items collection changed event of ListBoxField.
        /// </summary>
        /// <param name="sender">The sender object whose property changed.</param>
        /// <param name="e">Event args that contains the collection changed event information.</param>
        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
                // The refresh goes through the view's dispatcher because the labels are view
                // elements.
                this.Dispatch(() =>
                {
                        this.SetSelectedItems();
                });
        }

        /// <summary>
        /// Called when the form field property changed.
        /// </summary>
        internal override void OnFieldPropertyChanged(string value)
        {
                base.OnFieldPropertyChanged(value);
                // When the SelectedItems property itself changes, the handler is hooked to the
                // collection it now holds and the highlights are refreshed.
                if (value == "SelectedItems")
                {
                        if (this.Widget.Field is ListBoxFormField listBoxField)
                                listBoxField.SelectedItems.CollectionChanged += this.SelectedItems_CollectionChanged;
                        this.Dispatch(() =>
                        {
                                this.SetSelectedItems();
                        });
                }
        }

        /// <summary>
        /// Set selected items.
        /// </summary>
        private void SetSelectedItems()
        {
                // Walks the labels by index and reads Items[i] for label i, which relies on
                // Initialize having built the labels in item order.
                var currentField = this.GetListBoxField();
                // Becomes true at the first selected item, so only that item can trigger a scroll.
                bool isVisibleItem = false;
                for (int i = 0; i < this.stackLayout.Children.Count; i++)
                {
                        if (this.stackLayout.Children[i] is Label label && currentField != null)
                        {
                                string itemText = currentField.Items[i];
                                if (currentField.SelectedItems.Contains(itemText))
                                {
                                        label.BackgroundColor = Color.FromArgb("#7ba5e1");
                                        // Item top is index × rendered label height; for example,
                                        // index 4 with 20-unit labels gives 80.
                                        double itemYPos = i * label.Height;
                                        // An item is off screen if its top is above ScrollY or its
                                        // bottom is below ScrollY plus the view height. For
                                        // example, with ScrollY 0 and Height 60, an item at 80: 80
                                        // + 20 > 60, so the view scrolls to 80.
                                        if (itemYPos < this.scrollView.ScrollY || itemYPos + label.Height > this.scrollView.ScrollY + this.Height)
                                        {
                                                if (!isVisibleItem)
                                                {
                                                        double xPos = this.scrollView.ScrollX;
                                                        // Keeps the current horizontal offset and scrolls
                                                        // without animation, and the returned task is not
                                                        // awaited.
                                                        _ = this.scrollView.ScrollToAsync(xPos, itemYPos, false);
                                                }
                                        }

                                        isVisibleItem = true;
                                }
                                else
                                {
                                        // Unselected labels are cleared on every pass, so removing
                                        // an item from the selection removes its highlight.
                                        label.BackgroundColor = Colors.Transparent;
                                }
                        }
                }
        }

        /// <summary>
        /// Called when the layout is invalidated. Used to remeasure and reposition control children.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
                base.OnSizeAllocated(width, height);
                // Every size allocation runs Initialize again, which rebuilds the labels for the
                // current size.
                this.Initialize();
        }

        /// <summary>
        /// Handler tap event on the list box widget.
        /// </summary>
        /// <param name="point">Point that contains the point location of tap event.</param>
        internal override void OnTap(Point point)
        {
                // Any tap enters edit mode, which turns on scrolling and arrow-key handling, even
                // when the tap lands below the items.
                this.IsInEditMode = true;
                // Row index is floor((tap Y + scroll offset) / row height). For example, Y 35 with
                // ScrollY 40 and 20-unit rows gives 75 / 20 = 3.75, so row 3.
                int currentIndex = (int)Math.Truncate((point.Y + this.scrollView.ScrollY) / (FormConstants.DefaultItemHeight * this.Widget.Field.PageSizeMultiplier));
                // Taps past the last label change nothing.
                if (currentIndex >= this.stackLayout.Children.Count)
                        return;
                var listBoxField = this.GetListBoxField();
                if (listBoxField != null)
                {
                        // In single-select mode with an existing selection, the first entry is
                        // replaced in place rather than cleared and re-added; the other branches
                        // handle multi-select or an empty selection.
                        if (!listBoxField.IsMultiSelect && listBoxField.SelectedItems.Count > 0)
                        {
                                listBoxField.SelectedItems[0] = listBoxField.Items[currentIndex];
                        }
                        else
                        {
                                // Ctrl/Cmd toggles only the tapped item and leaves the rest of the
                                // selection as it is.
                                if (this.isCtrlOrCmdKeyPressed)
                                {
                                        if (listBoxField.SelectedItems.Contains(listBoxField.Items[currentIndex]))
                                                listBoxField.SelectedItems.Remove(listBoxField.Items[currentIndex]);
                                        else
                                                listBoxField.SelectedItems.Add(listBoxField.Items[currentIndex]);
                                }
                                else if (this.isShiftKeyPressed)
                                {
                                        // Takes the indexes of the currently selected items, or
                                        // only the tapped index if nothing is selected. The new
                                        // range spans from the smallest to the largest of these
                                        // and the tapped index; for example, selected {2, 5} with
                                        // a tap on 8 selects 2 through 8.
                                        IEnumerable<int> indexes = listBoxField.SelectedItems.Cast<string>().Select(item => listBoxField.Items.IndexOf(item)).DefaultIfEmpty(currentIndex);

                                        int min = Math.Min(currentIndex, indexes.Min());
                                        int max = Math.Max(currentIndex, indexes.Max());
                                        // The old selection is cleared and the whole range is
                                        // added in ascending order.
                                        listBoxField.SelectedItems.Clear();
                                        for (int itemIndex = min; itemIndex <= max; itemIndex++)
                                        {
                                                listBoxField.SelectedItems.Add(listBoxField.Items[itemIndex]);
                                        }
                                }
                                else
                                {
                                        // A plain tap leaves only the tapped item selected.
                                        listBoxField.SelectedItems.Clear();
                                        listBoxField.SelectedItems.Add(listBoxField.Items[currentIndex]);
                                }
                        }
                }
        }

        private void ListBoxField_KeyUp(object sender, KeyEventArgs args)
        {
                // Only modifier releases are handled here; other keys are ignored.
                if (args.Key == KeyboardKey.Ctrl || args.Key == KeyboardKey.Command)
                {
                        this.isCtrlOrCmdKeyPressed = false;
                        return;
                }

                if (args.Key == KeyboardKey.Shift)
                {
                        this.isShiftKeyPressed = false;
                        return;
                }
        }

        private void ListBoxField_KeyDown(object sender, KeyEventArgs args)
        {
                ListBoxFormField listBoxField = this.GetListBoxField();
                // Modifier presses only record state and return without changing the selection.
                if (args.Key == KeyboardKey.Ctrl || args.Key == KeyboardKey.Command)
                {
                        this.isCtrlOrCmdKeyPressed = true;
                        return;
                }

                if (args.Key == KeyboardKey.Shift)
                {
                        this.isShiftKeyPressed = true;
                        return;
                }

                // Arrow keys act only after a tap has put the view in edit mode.
                if (this.IsInEditMode)
                {
                        switch (args.Key)
                        {
                                // Down starts from the highest selected index and does nothing
                                // when nothing is selected.
                                case KeyboardKey.Down:
                                        if (listBoxField != null && listBoxField.SelectedItems.Count > 0)
                                        {
                                                var maxIndex = listBoxField.SelectedItems.Max(item => listBoxField.Items.IndexOf(item));

                                                if (maxIndex <= listBoxField.Items.Count - 1)
                                                {
                                                        // Without Shift, or in single-select mode, the
                                                        // selection is cleared unless it already touches the
                                                        // last item. With the count now zero, the branch
                                                        // below adds maxIndex + 1; for example, {3} becomes
                                                        // {4}. At the last item nothing is cleared and
                                                        // nothing is added, so the selection stays there.
                                                        if (!args.IsShiftKeyPressed || !listBoxField.IsMultiSelect)
                                                        {
                                                                if (maxIndex != listBoxField.Items.Count - 1)
                                                                        listBoxField.SelectedItems.Clear();
                                                        }

                                                        // Compares the last two entries in selection order.
                                                        // If the one before the last sits just below the
                                                        // last, the range was grown upward, so Down shrinks
                                                        // it by removing the last entry; for example, [5, 4]
                                                        // becomes [5]. Otherwise the next item below the
                                                        // range is added.
                                                        if (listBoxField.SelectedItems.Count > 1)
                                                        {
                                                                var selectedLastItemIndex = listBoxField.Items.IndexOf(listBoxField.SelectedItems[listBoxField.SelectedItems.Count - 1]);
                                                                var lastlySelectedItemIndex = listBoxField.Items.IndexOf(listBoxField.SelectedItems[listBoxField.SelectedItems.Count - 2]);
                                                                if (lastlySelectedItemIndex == selectedLastItemIndex + 1)
                                                                {
                                                                        listBoxField.SelectedItems.Remove(listBoxField.Items[selectedLastItemIndex]);
                                                                        break;
                                                                }
                                                                else if ((maxIndex < listBoxField.Items.Count - 1) && (listBoxField.IsMultiSelect || listBoxField.SelectedItems.Count == 0))
                                                                {
                                                                        listBoxField.SelectedItems.Add(listBoxField.Items[maxIndex + 1]);
                                                                        break;
                                                                }
                                                        }
                                                        else if ((maxIndex < listBoxField.Items.Count - 1) && (listBoxField.IsMultiSelect || listBoxField.SelectedItems.Count == 0))
                                                        {
                                                                listBoxField.SelectedItems.Add(listBoxField.Items[maxIndex + 1]);
                                                                break;
                                                        }
                                                }
                                        }

                                        break;

                                // Up mirrors Down, starting from the lowest selected index.
                                case KeyboardKey.Up:
                                        if (listBoxField != null && listBoxField.SelectedItems.Count > 0)
                                        {
                                                var minIndex = listBoxField.SelectedItems.Min(item => listBoxField.Items.IndexOf(item));
                                                if (minIndex >= 0)
                                                {
                                                        if (!args.IsShiftKeyPressed || !listBoxField.IsMultiSelect)
                                                        {
                                                                // Without Shift, or in single-select mode, the
                                                                // selection is cleared unless it already includes
                                                                // item 0, and then the item above is added; for
                                                                // example, {3} becomes {2}.
                                                                if (minIndex != 0)
                                                                        listBoxField.SelectedItems.Clear();
                                                        }

                                                        // If the entry before the last sits just above the
                                                        // last, the range was grown downward, so Up shrinks
                                                        // it by removing the last entry; for example, [5, 6]
                                                        // becomes [5].
                                                        if (listBoxField.SelectedItems.Count > 1)
                                                        {
                                                                var maxSelectedIndexOfItem = listBoxField.Items.IndexOf(listBoxField.SelectedItems[listBoxField.SelectedItems.Count - 1]);
                                                                var prevSelectedIndexOfItem = listBoxField.Items.IndexOf(listBoxField.SelectedItems[listBoxField.SelectedItems.Count - 2]);
                                                                if (prevSelectedIndexOfItem == maxSelectedIndexOfItem - 1)
                                                                {
                                                                        listBoxField.SelectedItems.Remove(listBoxField.Items[maxSelectedIndexOfItem]);
                                                                        break;
                                                                }
                                                                else
                                                                {
                                                                        if (minIndex > 0 && (listBoxField.IsMultiSelect || listBoxField.SelectedItems.Count == 0))
                                                                        {
                                                                                listBoxField.SelectedItems.Add(listBoxField.Items[minIndex - 1]);
                                                                                break;
                                                                        }
                                                                }
                                                        }
                                                        else if ((minIndex > 0) && (listBoxField.IsMultiSelect || listBoxField.SelectedItems.Count == 0))
                                                        {
                                                                listBoxField.SelectedItems.Add(listBoxField.Items[minIndex - 1]);
                                                        }
                                                }
                                        }

                                        break;
                        }
                }
        }
    }
}
