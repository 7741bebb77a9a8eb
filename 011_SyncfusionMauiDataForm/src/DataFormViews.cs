/*
 * Builds the view for each form item that the data form arranges. DataFormItemView is a Grid for
 * the default layout: it places an optional leading view, a label and an editor side by side or
 * stacked. DataFormItemTextInputLayout is a ContentView that only holds text input layout values
 * and works out the height of its error line; it creates no children itself. Both expose the item
 * they show through IDataFormItemView, and the form groups views into rows and columns by that
 * item's indexes. In the Grid view, each label or view that is added or removed reruns
 * ArrangeCells.
 */
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>The view of one form item.</summary>
    internal interface IDataFormItemView
    {
        DataFormViewItem DataFormItemBase { get; }
    }

    /// <summary>
    /// An item laid out by default: its label beside the editor (label position Left, widths from the
    /// default layout settings) or above it (Top). A group item shows its name as a header.
    /// </summary>
    internal class DataFormItemView : Grid, IDataFormItemView
    {
        private readonly IDataFormItemInfo dataFormItemInfo;
        private Label labelView;
        private View editorView;

        public DataFormItemView(DataFormViewItem dataFormItem, IDataFormItemInfo dataFormItemInfo)
        {
            DataFormItemBase = dataFormItem;
            this.dataFormItemInfo = dataFormItemInfo;
            // A group header shows the bold group name on the group's header background.
            // ArrangeCells returns early for groups, so the label stays in the grid's single
            // implicit cell.
            if (dataFormItem is DataFormGroupItem groupItem)
            {
                labelView = new Label { Text = groupItem.Name, FontAttributes = FontAttributes.Bold };
                Background = groupItem.HeaderBackground;
                Children.Add(labelView);
            }
            else if (dataFormItem is DataFormItem item && item.ShowLabel)
            {
                // An item with ShowLabel false gets no label, so only the editor column is laid
                // out, plus a leading view column if one applies.
                AddLabelView();
            }
        }

        public DataFormViewItem DataFormItemBase { get; }

        /// <summary>The editor of the item, if any.</summary>
        public View EditorView => editorView;

        /// <summary>Adds the label of the item (its LabelText in the label text style).</summary>
        public void AddLabelView()
        {
            // This guard keeps a label from being added twice and means group items never get a
            // label through this method.
            if (DataFormItemBase is not DataFormItem item || labelView != null)
            {
                return;
            }

            labelView = new Label { Text = item.LabelText };
            // The item keeps a reference to the same Label, so other code can reach it;
            // RemoveLabelView clears that reference again.
            item.LabelView = labelView;
            DataFormItemHelper.UpdateDefaultLayoutLabelStyle(item, labelView);
            Children.Add(labelView);
            ArrangeCells();
        }

        public void RemoveLabelView()
        {
            if (labelView != null && DataFormItemBase is DataFormItem item)
            {
                Children.Remove(labelView);
                item.LabelView = null;
                labelView = null;
                ArrangeCells();
            }
        }

        /// <summary>Adds the editor (or a leading view) of the item.</summary>
        public void AddView(View view)
        {
            // Only the item's own editor view is recorded as the editor. Any other view is still
            // added as a child, but ArrangeCells places it only if it is the item's leading view.
            if (DataFormItemBase is DataFormItem item && view == item.DataFormEditorView)
            {
                editorView = view;
            }

            // ArrangeCells reruns after every add, so views can be added in any order; a child it
            // does not place keeps row 0 and column 0.
            Children.Add(view);
            ArrangeCells();
        }

        /// <summary>Takes the item's current text, styles and messages again.</summary>
        public void InvalidateDrawable()
        {
            // A group only takes its name again; its header background is not reapplied here.
            if (DataFormItemBase is DataFormGroupItem groupItem && labelView != null)
            {
                labelView.Text = groupItem.Name;
            }
            else if (DataFormItemBase is DataFormItem item && labelView != null)
            {
                labelView.Text = item.LabelText;
                // The style is reapplied together with the text, so a label style change on the
                // form reaches existing labels when this is called.
                DataFormItemHelper.UpdateDefaultLayoutLabelStyle(item, labelView);
            }

            // Asks for a new measure because new text or style can change the item's height.
            InvalidateMeasure();
        }

        private void ArrangeCells()
        {
            if (DataFormItemBase is not DataFormItem item)
            {
                return;
            }

            // Clearing first keeps repeated calls from piling up definitions.
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            var position = DataFormViewHelper.GetLabelPosition(item);
            int column = 0;
            // The leading view gets an Auto column only when it is shown, set, and already a child
            // of this grid.
            if (item.ShowLeadingView && item.LeadingView != null && Children.Contains(item.LeadingView))
            {
                ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                Grid.SetColumn((BindableObject)item.LeadingView, column++);
            }

            // With the label on top there are two rows (Auto for the label, Star for the editor)
            // and one Star column after any leading view. For example, with a leading view the
            // columns are Auto and Star, the label sits in row 0 of column 1, and the editor sits
            // in row 1 of column 1.
            if (labelView != null && position == DataFormLabelPosition.Top)
            {
                RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                RowDefinitions.Add(new RowDefinition(GridLength.Star));
                ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                Grid.SetColumn(labelView, column);
                if (editorView != null)
                {
                    Grid.SetRow(editorView, 1);
                    Grid.SetColumn(editorView, column);
                }

                return;
            }

            if (labelView != null)
            {
                // The label width is taken from the item's own settings first, then the form's
                // settings, then the helper's default.
                ColumnDefinitions.Add(new ColumnDefinition(ToGridLength(item.DefaultLayoutSettings?.LabelWidth ?? item.DataFormInfo?.DefaultLayoutSettings?.LabelWidth ?? DataFormViewHelper.GetDefaultLabelWidth())));
                Grid.SetColumn(labelView, column++);
            }

            // The editor column is added even when there is no editor yet, using the same fallback
            // order as the label. With a leading view and a label, the columns are Auto, label
            // width and editor width, and the editor goes into column 2.
            ColumnDefinitions.Add(new ColumnDefinition(ToGridLength(item.DefaultLayoutSettings?.EditorWidth ?? item.DataFormInfo?.DefaultLayoutSettings?.EditorWidth ?? DataFormViewHelper.GetDefaultEditorWidth())));
            if (editorView != null)
            {
                Grid.SetColumn(editorView, column);
            }
        }

        private static GridLength ToGridLength(DataFormItemLength length)
        {
            // A star length keeps its value as a weight, for example 2 becomes 2*. Any other
            // length becomes an absolute width in device-independent units.
            return length.IsStar ? new GridLength(length.Value, GridUnitType.Star) : new GridLength(length.Value);
        }
    }

    /// <summary>
    /// An item laid out as a text input layout: the editor with its label as a hint, helper and
    /// error text below, in a filled, outlined or plain container.
    /// </summary>
    internal class DataFormItemTextInputLayout : ContentView, IDataFormItemView
    {
        private readonly IDataFormItemInfo dataFormItemInfo;

        public DataFormItemTextInputLayout(DataFormItem dataFormItem, IDataFormItemInfo dataFormItemInfo)
        {
            DataFormItemBase = dataFormItem;
            this.dataFormItemInfo = dataFormItemInfo;
        }

        public DataFormViewItem DataFormItemBase { get; }

        public string Hint { get; set; }

        public bool ShowHint { get; set; } = true;

        public LabelStyle HintLabelStyle { get; set; }

        public string HelperText { get; set; }

        public bool ShowHelperText { get; set; }

        public LabelStyle HelperLabelStyle { get; set; }

        public string ErrorText { get; set; }

        public LabelStyle ErrorLabelStyle { get; set; }

        /// <summary>Whether the error text shows instead of the helper text.</summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Outlined is the default, which matches the default of DataFormTextInputLayoutSettings.
        /// </summary>
        public ContainerType ContainerType { get; set; } = ContainerType.Outlined;

        public Brush ContainerBackground { get; set; }

        public Color Stroke { get; set; }

        /// <summary>
        /// These values (2, 1 and 4) stay in effect until something assigns new ones.
        /// </summary>
        public double FocusedStrokeThickness { get; set; } = 2;

        public double UnfocusedStrokeThickness { get; set; } = 1;

        public double OutlineCornerRadius { get; set; } = 4;

        public Thickness InputViewPadding { get; set; }

        public bool IsHintAlwaysFloated { get; set; }

        public bool EnableHintAnimation { get; set; } = true;

        public bool EnablePasswordVisibilityToggle { get; set; }

        public bool ReserveSpaceForAssistiveLabels { get; set; } = true;

        public View LeadingView { get; set; }

        public View TrailingView { get; set; }

        public bool ShowLeadingView { get; set; } = true;

        public bool ShowTrailingView { get; set; } = true;

        public ViewPosition LeadingViewPosition { get; set; }

        public ViewPosition TrailingViewPosition { get; set; }

        /// <summary>The size one line of error (or helper) text takes below the editor.</summary>
        public Size ErrorTextSize
        {
            get
            {
                // A null style or a size of 0 or less falls back to 12, because the lifted
                // comparison with null is false. The line height is 1.2 times the size, so 12
                // gives 14.4. Width is used only when positive, so before the first layout the
                // width is 0.
                var fontSize = ErrorLabelStyle?.FontSize > 0 ? ErrorLabelStyle.FontSize : 12;
                return new Size(Width > 0 ? Width : 0, fontSize * 1.2);
            }
        }
    }
}
