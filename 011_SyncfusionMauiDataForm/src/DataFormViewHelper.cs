/*
 * Computes layout sizes, resolves per-item settings and runs validation for a data form whose
 * fields appear either as plain item views or as text input layouts. GetItemHeight combines the
 * editor, label, validation and padding heights of one item. GetRowHeight takes the tallest item
 * in each row and stores every item's height on it. GetStartAndEndIndex, GetItemYPosition and
 * GetArrangeStartPosition add these row heights, plus group top and bottom padding, to find
 * visible rows and vertical offsets. Most setting getters try the item first, then the form's
 * shared settings, then a fixed default, and ValidateView converts an editor value, checks it,
 * lets a ValidateProperty handler override the result and refreshes the view when that result
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs.DropDownControls;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.DataAnnotations;

#nullable disable

namespace Syncfusion.Maui.DataForm
{
    /// <summary>
    /// Holds no fields, so every result depends only on the arguments passed in and on the state of
    /// the items and form info they point to.
    /// </summary>
    internal static class DataFormViewHelper
    {
        /// <summary>
        /// Gets the default editor width.
        /// </summary>
        internal static DataFormItemLength GetDefaultEditorWidth()
        {
            // Star length, a 0.60 share of the available width; with the 0.40 label default the
            // editor and label together fill the whole row when the label sits on the left.
            return new DataFormItemLength(0.60, DataFormItemLengthUnitType.Star);
        }

        /// <summary>
        /// Gets the default label width.
        /// </summary>
        internal static DataFormItemLength GetDefaultLabelWidth()
        {
            return new DataFormItemLength(0.40, DataFormItemLengthUnitType.Star);
        }

        /// <summary>
        /// Gets the default placeholder color.
        /// </summary>
        internal static Color GetDefaultPlaceholderColor()
        {
            // Returns null, so no fallback placeholder color is supplied here.
            return null;
        }

        /// <summary>
        /// Gets the actual editor width.
        /// </summary>
        internal static double GetActualEditorWidth(DataFormItem dataFormItem, double totalWidth, DataFormLabelPosition labelPosition)
        {
            // With the label on top, or hidden, the editor gets the whole width and the width
            // setting is ignored.
            if (labelPosition == DataFormLabelPosition.Top || !dataFormItem.ShowLabel)
            {
                return totalWidth;
            }

            var width = GetEditorWidth(dataFormItem);

            if (width.IsStar)
            {
                // A star width is a fraction of totalWidth; with the default 0.60 and a 400 wide
                // item this gives 240. An absolute width is returned as is, even when it is larger
                // than totalWidth.
                return totalWidth * width.Value;
            }
            else
            {
                return width.Value;
            }
        }

        /// <summary>
        /// Gets the actual label width.
        /// </summary>
        internal static double GetActualLabelWidth(DataFormItem dataFormItem, double totalWidth, DataFormLabelPosition labelPosition)
        {
            // ShowLabel is not checked here, unlike the editor case; a top label always gets the
            // full width.
            if (labelPosition == DataFormLabelPosition.Top)
            {
                return totalWidth;
            }

            var width = GetLabelWidth(dataFormItem);

            if (width.IsStar)
            {
                // Example: the default 0.40 star on a 400 wide item gives a 160 wide label.
                return totalWidth * width.Value;
            }
            else
            {
                return width.Value;
            }
        }

        /// <summary>
        /// Gets label height
        /// </summary>
        internal static double GetLabelHeight(DataFormItem dataFormItem, double width)
        {
            // Only the default layout with a leading view shown measures the label; every other
            // combination uses a fixed 30.
            if (dataFormItem.DataFormLayoutType == DataFormLayoutType.Default && dataFormItem.ShowLeadingView)
            {
                if (dataFormItem.LeadingView == null)
                {
                    // No leading view, so the height follows the label text wrapped into its
                    // column.
                    return MeasureLabelHeight(dataFormItem, width);
                }

                // With a leading view the label takes the default item height, which for the
                // default layout checked above is 36.
                return GetDefaultItemHeight(dataFormItem);
            }

            return 30;
        }

        /// <summary>
        /// Measure the label height
        /// </summary>
        internal static double MeasureLabelHeight(DataFormItem dataFormItem, double width)
        {
            // The position is resolved first because the label column width depends on it: the
            // full width when on top, a share of it when on the left.
            var labelPosition = GetLabelPosition(dataFormItem);
            var labelTextStyle = GetLabelTextStyle(dataFormItem, labelPosition);
            var metrics = dataFormItem.LabelText.Measure(labelTextStyle);
            var height = metrics.Height;
            double actualLabelWidth = GetActualLabelWidth(dataFormItem, width, labelPosition);
            // Text wider than its column wraps. Example: text 250 wide in a 100 wide column with a
            // one-line height of 20 gives multiple = ceil(2.5) = 3, and the result is 20 + 20 * 3
            // = 80.
            if (metrics.Width > actualLabelWidth)
            {
                var multiple = Math.Ceiling(metrics.Width / actualLabelWidth);
                height += height * multiple;
            }

            return height;
        }

        /// <summary>
        /// Gets default item height
        /// </summary>
        internal static double GetDefaultItemHeight(DataFormItem dataFormItem)
        {
            // Fixed heights per layout and container: 50 for an outlined text input layout, 56 for
            // its other container types and 36 for the default layout.
            if (dataFormItem.DataFormLayoutType == DataFormLayoutType.TextInputLayout)
            {
                return GetContainerType(dataFormItem) == TextInputLayoutContainerType.Outlined ? 50 : 56;
            }
            else
            {
                return 36;
            }
        }

        /// <summary>
        /// gets validation lable height
        /// </summary>
        internal static double GetValidationLabelHeight(DataFormItem dataFormItem, double totalWidth, double editorWidth = 0)
        {
            // Zero means the caller gave no editor width, so it is derived from the item's column
            // count, span, label position and padding.
            if (editorWidth == 0)
            {
                editorWidth = GetEditorViewWidth(dataFormItem, totalWidth);
            }

            var validationLabelTextStyle = GetValidationLabelTextStyle(dataFormItem);
            // The text measured is the message for the current state: the valid message when
            // valid, the error message otherwise.
            string validationText = dataFormItem.IsValid ? dataFormItem.ValidMessage : dataFormItem.ErrorMessage;
            var metrics = validationText.Measure(validationLabelTextStyle);
            var height = metrics.Height;
            // Only when the whole text is wider than the editor is it measured again line by line;
            // otherwise its single measured height is kept.
            if (editorWidth < metrics.Width)
            {
                string[] texts = validationText.Split('\n');
                height = 0;
                foreach (var item in texts)
                {
                    metrics = item.Measure(validationLabelTextStyle);
                    if (metrics.Width > editorWidth)
                    {
                        var multiple = Math.Ceiling(metrics.Width / editorWidth);
                        height += metrics.Height * multiple;
                    }
                    else
                    {
                        height += metrics.Height;
                    }
                }
            }

            // A floor of 15 keeps room for one line, even for a short or empty message.
            return height > 15 ? height : 15;
        }

        /// <summary>
        /// Gets item height that includes label height, editor height and validation label height
        /// </summary>
        internal static double GetItemHeight(IDataFormItemView itemView, double totalWidth = 0d)
        {
            var height = 0d;
            var dataFormItem = itemView.DataFormItemBase;
            // Group header rows are a fixed 40 per spanned row; no label, validation or padding
            // height is added for them.
            if (dataFormItem.IsGroup)
            {
                height = 40;
                height = height * dataFormItem.RowSpan;
            }
            else if (dataFormItem is DataFormItem item)
            {
                // Both base heights are computed up front; labelHeight is only used by the default
                // layout branch below.
                var editorHeight = GetEditorHeight(item);
                var labelHeight = GetLabelHeight(item, totalWidth);

                // Custom and multiline editors can grow with their content, so their measured view
                // height replaces the fixed editor height when it is larger.
                if (item.EditorType == DataFormEditorType.Custom || item.EditorType == DataFormEditorType.MultilineText)
                {
                    if (item.DataFormEditorView is not null)
                    {
                        // Get the custom editor height when item height is not defined
                        height = GetEditorViewHeight(item, item.DataFormEditorView, totalWidth);
                        // The measured height is raised to at least editorHeight times RowSpan.
                        // Example: editor height 36 and RowSpan 2 give 72 for a view measuring 50,
                        // while a view measuring 90 keeps 90.
                        height = height > editorHeight ? height : editorHeight;
                        if (height < editorHeight * dataFormItem.RowSpan)
                        {
                            height = editorHeight * dataFormItem.RowSpan;
                        }
                    }
                    else
                    {
                        // No editor view has been created yet, so there is nothing to measure and
                        // the fixed height times RowSpan is used.
                        height = editorHeight;
                        height = height * dataFormItem.RowSpan;
                    }
                }
                else
                {
                    height = editorHeight;
                    height = height * dataFormItem.RowSpan;
                }

                // Default layout: a left label can only make the item taller, a top label stacks
                // above the editor, and a shown validation message stacks below it.
                if (item.DataFormLayoutType == DataFormLayoutType.Default)
                {
                    if (item.ShowLabel && GetLabelPosition(item) == DataFormLabelPosition.Left)
                    {
                        if (labelHeight > height)
                        {
                            height = labelHeight;
                        }
                    }

                    if (item.ShowLabel && GetLabelPosition(item) == DataFormLabelPosition.Top)
                    {
                        height += labelHeight;
                    }

                    // Validation height is added only when a message exists and the label for the
                    // current state is enabled: the valid message label when valid, the error
                    // label when invalid.
                    if ((!string.IsNullOrEmpty(item.ValidMessage) || !string.IsNullOrEmpty(item.ErrorMessage)) && ((item.IsValid && item.ShowValidMessageLabel) || (!item.IsValid && item.ShowErrorLabel)))
                    {
                        height += GetValidationLabelHeight(item, totalWidth);
                    }
                }
                else
                {
                    // Text input layouts draw assistive text under the input; room for it, the
                    // error text height plus 4, is reserved only when the view is a text input
                    // layout and the label for the current state is shown. Placeholder text with
                    // ShowPrompt also opens this check.
                    if (!string.IsNullOrEmpty(item.ValidMessage) || !string.IsNullOrEmpty(item.ErrorMessage) || (!string.IsNullOrEmpty(item.PlaceholderText) && item.ShowPrompt()))
                    {
                        if (itemView is DataFormItemTextInputLayout textInputLayout)
                        {
                            if ((item.IsValid && item.ShowValidMessageLabel) || (!item.IsValid && item.ShowErrorLabel))
                            {
                                height += textInputLayout.ErrorTextSize.Height + 4;
                            }
                        }
                    }
                }

                // Vertical padding goes on last, after every other part; the default layout's 8
                // above and below adds 16.
                var itemPadding = GetItemPadding(item);
                height += itemPadding.VerticalThickness;
            }

            return height;
        }

        /// <summary>
        /// Get data form item at row
        /// </summary>
        internal static IEnumerable<IDataFormItemView> GetRowItemsView(List<DataFormItemView> defaultItemsView, List<DataFormItemTextInputLayout> textInputItemsView, int rowIndex)
        {
            // Null, not an empty list, is returned when neither list exists; callers check for
            // null before counting.
            if (defaultItemsView == null && textInputItemsView == null)
            {
                return null;
            }

            var result = new List<IDataFormItemView>();
            if (defaultItemsView != null)
            {
                // Only visible items placed on rowIndex are kept.
                result = defaultItemsView.Where(o => o.DataFormItemBase.RowIndex == rowIndex && o.DataFormItemBase.IsVisible).ToList<IDataFormItemView>();
            }

            if (textInputItemsView != null)
            {
                result.AddRange(textInputItemsView.Where(o => o.DataFormItemBase.RowIndex == rowIndex && o.DataFormItemBase.IsVisible).ToList<IDataFormItemView>());
            }

            // Only a result merged from both lists is sorted by ColumnIndex; a single list is
            // returned in its stored order.
            if (defaultItemsView != null && textInputItemsView != null)
            {
                return result.OrderBy(r => r.DataFormItemBase.ColumnIndex);
            }

            return result;
        }

        /// <summary>
        /// Get maximum row count
        /// </summary>
        internal static int GetMaxRowCount(IDataFormItemInfo dataFormInfo)
        {
            // The result is the highest RowIndex across both view lists, and 0 when both are empty
            // or null, so callers that add one still walk a single row.
            int maxTextInputRow = 0;

            if (dataFormInfo.TextInputLayoutsView?.Count > 0)
            {
                maxTextInputRow = dataFormInfo.TextInputLayoutsView.Max(i => i.DataFormItemBase.RowIndex);
            }

            int maxRow = dataFormInfo.DataFormItemsView?.Count > 0 ? dataFormInfo.DataFormItemsView.Max(i => i.DataFormItemBase.RowIndex) : 0;

            return Math.Max(maxTextInputRow, maxRow);
        }

        /// <summary>
        /// Gets start and end index
        /// </summary>
        internal static double GetStartAndEndIndex(IDataFormItemInfo dataFormInfo, double verticalOffset, double viewHeight, double totalWidth, ref int startIndex, ref int endIndex, bool needTotalHeight)
        {
            // yPosition is the running bottom edge of the rows walked so far; yHolder sums the
            // visible part of the rows from startIndex on, to tell when the viewport height is
            // filled.
            double yPosition = 0;
            bool isStartIndex = false;
            bool isEndIndex = false;
            double yHolder = 0;
            // maxRow is a row count, the highest index plus one, used both as the loop bound and
            // as the upper clamp for endIndex.
            int maxRow = GetMaxRowCount(dataFormInfo) + 1;
            DataFormGroupItem groupItem = null;
            string groupName = string.Empty;
            int groupMaxRow = -1;

            // Remove padding before calculate item height
            totalWidth -= GetDataFormPadding().HorizontalThickness;
            // Rows are walked from the top so that every row height, including group padding, adds
            // into yPosition in layout order.
            for (int i = 0; i < maxRow; i++)
            {
                // This call also stores each item's height on the item; groupName comes back
                // non-empty only when this row holds a group header.
                double rowHeight = GetRowHeight(dataFormInfo, i, totalWidth, out groupName);

                // Add the top and bottom spacing from corresponding group
                if (!string.IsNullOrEmpty(groupName))
                {
                    // A new group header while another group is still open closes the earlier
                    // group by adding its bottom padding to this row.
                    if (groupItem != null)
                    {
                        rowHeight += groupItem.ItemsPadding.Bottom;
                        groupItem = null;
                        groupMaxRow = -1;
                    }

                    if (groupItem == null)
                    {
                        // The opened group's top padding is added to its header row, and
                        // groupMaxRow records the last row used by its items.
                        groupItem = GetDataFormGroupItem(dataFormInfo, groupName);
                        if (groupItem != null)
                        {
                            rowHeight += groupItem.ItemsPadding.Top;
                            groupMaxRow = groupItem.Items.Max(i => i.RowIndex);
                        }
                    }
                }
                else if (groupItem != null && i > groupMaxRow)
                {
                    // The first row after the group's last item row carries the group's bottom
                    // padding, which closes the group.
                    rowHeight += groupItem.ItemsPadding.Bottom;
                    groupItem = null;
                    groupMaxRow = -1;
                }

                yPosition += rowHeight;
                // The first row whose bottom edge reaches the scroll offset is the first visible
                // row.
                if (!isStartIndex && yPosition >= verticalOffset)
                {
                    startIndex = i;
                    isStartIndex = true;
                }

                if (isStartIndex && !isEndIndex)
                {
                    // For the first visible row only its part below the offset counts. Example:
                    // rows of 40 and offset 100: row 2 ends at 120, becomes startIndex and adds
                    // 20.
                    if (i == startIndex && verticalOffset > 0)
                    {
                        yHolder += yPosition - verticalOffset;
                    }
                    else
                    {
                        yHolder += rowHeight;
                    }

                    // Once the visible parts fill viewHeight, endIndex is set three rows further.
                    // Continuing the example with viewHeight 120: rows 3, 4 and 5 add 40 each,
                    // yHolder reaches 140 at row 5, so endIndex = 8.
                    if (yHolder >= viewHeight)
                    {
                        endIndex = i + 3;
                        isEndIndex = true;
                    }
                }

                // Without needTotalHeight the walk stops once both indexes are found, and the
                // returned yPosition is then only the bottom of that row; with it, the walk runs
                // to the end and returns the full content height. The single & evaluates all three
                // flags and gives the same result as &&.
                if (!needTotalHeight & isStartIndex & isEndIndex)
                {
                    break;
                }
            }

            // endIndex is set to the row count when the content is shorter than the viewport, and
            // clamped to it otherwise, so it never exceeds maxRow.
            if (!isEndIndex || endIndex > maxRow)
            {
                endIndex = maxRow;
            }

            return yPosition;
        }

        /// <summary>
        /// Gets item Y position
        /// </summary>
        internal static void GetItemYPosition(IDataFormItemInfo dataFormInfo, double totalWidth, ref double startYPosition, ref double firstItemYPosition, int currentIndex)
        {
            // Repeats the row walk of GetStartAndEndIndex, with the same padding removal and group
            // padding, so both compute the same row bottoms.
            double yPosition = 0;
            int maxRow = GetMaxRowCount(dataFormInfo) + 1;
            DataFormGroupItem groupItem = null;
            string groupName = string.Empty;
            int groupMaxRow = -1;

            // Remove padding before calculate item height
            totalWidth -= GetDataFormPadding().HorizontalThickness;
            for (int index = 0; index < maxRow; index++)
            {
                double rowHeight = GetRowHeight(dataFormInfo, index, totalWidth, out groupName);

                // Add the top and bottom spacing from corresponding group
                if (!string.IsNullOrEmpty(groupName))
                {
                    if (groupItem != null)
                    {
                        rowHeight += groupItem.ItemsPadding.Bottom;
                        groupItem = null;
                        groupMaxRow = -1;
                    }

                    if (groupItem == null)
                    {
                        groupItem = GetDataFormGroupItem(dataFormInfo, groupName);
                        if (groupItem != null)
                        {
                            rowHeight += groupItem.ItemsPadding.Top;
                            groupMaxRow = groupItem.Items.Max(i => i.RowIndex);
                        }
                    }
                }
                else if (groupItem != null && index > groupMaxRow)
                {
                    rowHeight += groupItem.ItemsPadding.Bottom;
                    groupItem = null;
                    groupMaxRow = -1;
                }

                yPosition += rowHeight;
                // firstItemYPosition receives the bottom edge of the row before currentIndex,
                // which is the top of the current row; it is left unchanged when currentIndex is
                // below 2.
                if (index > 0 && index == currentIndex - 1)
                {
                    firstItemYPosition = yPosition;
                }

                // startYPosition is the bottom edge of row currentIndex and the walk stops there;
                // when currentIndex is past the last row neither ref value is written here.
                if (index == currentIndex)
                {
                    startYPosition = yPosition;
                    break;
                }
            }
        }

        /// <summary>
        /// Gets row height
        /// </summary>
        internal static double GetRowHeight(IDataFormItemInfo dataFormInfo, int rowIndex, double totalWidth, out string groupName)
        {
            // Reset so that a row without a group header reports an empty name.
            groupName = string.Empty;
            // Returns 0 when the default view list is null, whether or not text input layout views
            // exist.
            if (dataFormInfo.DataFormItemsView == null)
            {
                return 0;
            }

            double maxItemHeight = 0;
            // The row height is the tallest item in the row; the helper also writes each item's
            // Height, which GetArrangeStartPosition reads later.
            var rowItems = GetRowItemsView(dataFormInfo.DataFormItemsView, dataFormInfo.TextInputLayoutsView, rowIndex);
            if (rowItems != null && rowItems.Count() > 0)
            {
                foreach (var itemView in rowItems)
                {
                    GetRowHeight(totalWidth, ref groupName, ref maxItemHeight, itemView);
                }
            }

            return maxItemHeight;
        }

        /// <summary>
        /// Gets arrange start position
        /// </summary>
        internal static double GetArrangeStartPosition(IDataFormItemInfo dataFormInfo, int rowIndex)
        {
            // Row 0 starts at the top, and with no view lists there is nothing to stack.
            if (rowIndex == 0 || (dataFormInfo.DataFormItemsView == null && dataFormInfo.TextInputLayoutsView == null))
            {
                return 0;
            }

            double y = 0;
            int groupMaxRow = -1;
            DataFormGroupItem groupItem = null;
            // Sums the rows above rowIndex from the Height values that the last GetRowHeight pass
            // stored on the items, so that pass must have run for the values to be current.
            for (int i = 0; i < rowIndex; i++)
            {
                var rowItems = GetRowItemsView(dataFormInfo.DataFormItemsView, dataFormInfo.TextInputLayoutsView, i);
                double maxItemHeight = 0;
                if (rowItems != null && rowItems.Count() > 0)
                {
                    foreach (var itemView in rowItems)
                    {
                        // Besides tracking the tallest item, this adds group top padding on a
                        // group header row and the group's bottom padding when its last item row
                        // is reached.
                        GetStartPosition(ref y, ref groupMaxRow, ref groupItem, i, ref maxItemHeight, itemView.DataFormItemBase);
                    }
                }

                y += maxItemHeight;
            }

            return y;
        }

        /// <summary>
        /// Gets item readonly
        /// </summary>
        internal static bool GetItemReadOnly(DataFormItem dataFormItem)
        {
            // A value set on the item wins, even false; only null falls through to the form
            // setting, and the result is false when neither is set.
            return dataFormItem.IsReadOnly ?? dataFormItem.DataFormInfo?.IsReadOnly ?? false;
        }

        /// <summary>
        /// Gets default group header text style.
        /// </summary>
        internal static DataFormTextStyle GetDefaultGroupHeaderTextStyle()
        {
            // A new style object is returned on every call, with a fixed color and font size 16.
            return new DataFormTextStyle()
            {
                TextColor = Color.FromArgb("49454F"),
                FontSize = 16,
            };
        }

        /// <summary>
        /// Gets editor text style
        /// </summary>
        internal static DataFormTextStyle GetEditorTextStyle(DataFormItem dataFormItem)
        {
            // Item style, then form style, then a new style; a FontSize of -1 marks an unset size
            // and becomes 14.
            DataFormTextStyle textStyle = dataFormItem.EditorTextStyle ?? dataFormItem.DataFormInfo?.EditorTextStyle ?? new DataFormTextStyle();
            if (textStyle.FontSize == -1)
            {
                textStyle.FontSize = 14;
            }

            return textStyle;
        }

        /// <summary>
        /// Gets label position.
        /// </summary>
        internal static DataFormLabelPosition GetLabelPosition(DataFormItem dataFormItem)
        {
            // Item layout settings take precedence over form layout settings.
            DataFormLabelPosition? labelPosition = dataFormItem.DefaultLayoutSettings?.LabelPosition ?? dataFormItem.DataFormInfo?.DefaultLayoutSettings?.LabelPosition;

            // A leading view forces a left label whatever the settings say.
            if (dataFormItem.LeadingView != null)
            {
                return DataFormLabelPosition.Left;
            }

            return labelPosition ?? DataFormLabelPosition.Left;
        }

        /// <summary>
        /// Gets container type.
        /// </summary>
        internal static TextInputLayoutContainerType GetContainerType(DataFormItem dataFormItem)
        {
            var textInputLayouSettings = dataFormItem.TextInputLayoutSettings;
            // Resolution order is item, form, then Outlined; GetDefaultItemHeight and
            // GetItemPadding pick their numbers from this result.
            return textInputLayouSettings?.ContainerType ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.ContainerType ?? TextInputLayoutContainerType.Outlined;
        }

        /// <summary>
        /// Gets stroke color.
        /// </summary>
        internal static Color GetStrokeColor(DataFormItem dataFormItem)
        {
            // Same item, form, default chain as the other text input settings, ending in a fixed
            // color.
            return dataFormItem.TextInputLayoutSettings?.Stroke ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.Stroke ?? Color.FromRgba("79747E");
        }
        /// <summary>
        /// Gets focused stroke color.
        /// </summary>
        internal static Color GetFocusedStrokeColor(DataFormItem dataFormItem)
        {
            return dataFormItem.TextInputLayoutSettings?.FocusedStroke ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.FocusedStroke ?? Color.FromRgba("6750A4");
        }

        /// <summary>
        /// Gets outline corner radius.
        /// </summary>
        internal static double GetTextInputOutlineCornerRadius(DataFormItem dataFormItem)
        {
            // NaN marks an unset radius at either level; 3.5 is used when neither level sets one.
            if (dataFormItem.TextInputLayoutSettings is not null && !double.IsNaN(dataFormItem.TextInputLayoutSettings.OutlineCornerRadius))
            {
                return dataFormItem.TextInputLayoutSettings.OutlineCornerRadius;
            }
            else if (dataFormItem.DataFormInfo?.TextInputLayoutSettings is not null && !double.IsNaN(dataFormItem.DataFormInfo.TextInputLayoutSettings.OutlineCornerRadius))
            {
                return dataFormItem.DataFormInfo.TextInputLayoutSettings.OutlineCornerRadius;
            }
            else
            {
                return 3.5;
            }
        }

        /// <summary>
        /// Gets is hint always floated.
        /// </summary>
        internal static bool GetIsHintAlwaysFloated(DataFormItem dataFormItem)
        {
            return dataFormItem.TextInputLayoutSettings?.IsHintAlwaysFloated ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.IsHintAlwaysFloated ?? false;
        }

        /// <summary>
        /// Gets enable hint animation.
        /// </summary>
        internal static bool GetEnableHintAnimation(DataFormItem dataFormItem)
        {
            // Hint animation defaults to true, while the floating hint above defaults to false,
            // when neither level sets a value.
            return dataFormItem.TextInputLayoutSettings?.EnableHintAnimation ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.EnableHintAnimation ?? true;
        }

        /// <summary>
        /// Creates a template view.
        /// </summary>
        internal static View CreateTemplateView(DataTemplate template, object info, FlowDirection flowDirection)
        {
            // New content is created from the template on every call.
            var storedView = (View)template.CreateContent();

            // A binding context set inside the template is kept; only views without one get info.
            if (storedView.BindingContext == null)
            {
                storedView.BindingContext = info;
            }

            // The flow direction is assigned directly and overrides any value the template set.
            storedView.FlowDirection = flowDirection;

            return storedView;
        }

        /// <summary>
        /// Gets fouced stroke thickness
        /// </summary>
        internal static double GetTextInputFousedStrokeThickness(DataFormItem dataFormItem)
        {
            // NaN means unset; focused strokes default to 2 and unfocused strokes, below, to 1.
            if (dataFormItem.TextInputLayoutSettings is not null && !double.IsNaN(dataFormItem.TextInputLayoutSettings.FocusedStrokeThickness))
            {
                return dataFormItem.TextInputLayoutSettings.FocusedStrokeThickness;
            }
            else if (dataFormItem.DataFormInfo?.TextInputLayoutSettings is not null && !double.IsNaN(dataFormItem.DataFormInfo.TextInputLayoutSettings.FocusedStrokeThickness))
            {
                return dataFormItem.DataFormInfo.TextInputLayoutSettings.FocusedStrokeThickness;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Gets unfoced stroke thickness
        /// </summary>
        internal static double GetTextInputUnfousedStrokeThickness(DataFormItem dataFormItem)
        {
            if (dataFormItem.TextInputLayoutSettings is not null && !double.IsNaN(dataFormItem.TextInputLayoutSettings.UnfocusedStrokeThickness))
            {
                return dataFormItem.TextInputLayoutSettings.UnfocusedStrokeThickness;
            }
            else if (dataFormItem.DataFormInfo?.TextInputLayoutSettings is not null && !double.IsNaN(dataFormItem.DataFormInfo.TextInputLayoutSettings.UnfocusedStrokeThickness))
            {
                return dataFormItem.DataFormInfo.TextInputLayoutSettings.UnfocusedStrokeThickness;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets show helaper text.
        /// </summary>
        internal static bool GetShowHelperText(DataFormItem dataFormItem)
        {
            // false unless the item or the form turns it on; ValidateView uses it to decide
            // whether space stays reserved for placeholder helper text.
            return dataFormItem.TextInputLayoutSettings?.ShowHelperText ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.ShowHelperText ?? false;
        }

        /// <summary>
        /// Gets floating layout input view padding.
        /// </summary>
        internal static Thickness GetFloatingLayoutInputViewPadding(DataFormItem dataFormItem, DataFormItemTextInputLayout textInputLayoutItem)
        {
            // Thickness(-1) marks an unset padding; the first level that holds a different value
            // wins, otherwise the defaults below apply.
            if (dataFormItem.TextInputLayoutSettings != null && dataFormItem.TextInputLayoutSettings.InputViewPadding != new Thickness(-1))
            {
                return dataFormItem.TextInputLayoutSettings.InputViewPadding;
            }
            else if (dataFormItem.DataFormInfo != null && dataFormItem.DataFormInfo.TextInputLayoutSettings.InputViewPadding != new Thickness(-1))
            {
                return dataFormItem.DataFormInfo.TextInputLayoutSettings.InputViewPadding;
            }
            else
            {
                return GetTextDefaultInputViewPadding(dataFormItem, textInputLayoutItem);
            }
        }

        /// <summary>
        /// Gets default input view padding.
        /// </summary>
        internal static Thickness GetTextDefaultInputViewPadding(DataFormItem dataFormItem, DataFormItemTextInputLayout textInputLayoutItem)
        {
            var containerType = GetContainerType(dataFormItem);
            // Cases are checked in order: Editor content wins over the container type, and the
            // date and time case applies only to containers that are not outlined.
            if (textInputLayoutItem.Content is Editor)
            {
                return new Thickness(-1, 12, -1, 0);
            }
            else if (containerType == TextInputLayoutContainerType.Outlined)
            {
                return new Thickness(-1, 4, -1, 2);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Time || dataFormItem.EditorType == DataFormEditorType.Date)
            {
                return new Thickness(-1, 4, -1, 1);
            }
            else
            {
                return new Thickness(-1, 4, -1, 0);
            }
        }

        /// <summary>
        /// Gets layout type.
        /// </summary>
        internal static DataFormLayoutType GetLayoutType(DataFormItem dataFormItem)
        {
            // Item layout type, then form layout type, then Default.
            return dataFormItem.LayoutType ?? dataFormItem.DataFormInfo?.LayoutType ?? DataFormLayoutType.Default;
        }

        /// <summary>
        /// Gets label text style
        /// </summary>
        internal static DataFormTextStyle GetLabelTextStyle(DataFormItem dataFormItem, DataFormLabelPosition labelPosition)
        {
            var textStyle = dataFormItem.LabelTextStyle ?? dataFormItem.DataFormInfo?.LabelTextStyle ?? new DataFormTextStyle();
            if (textStyle.FontSize == -1)
            {
                textStyle.FontSize = 14;
            }

            return textStyle;
        }

        /// <summary>
        /// Gets validation lable text style
        /// </summary>
        internal static DataFormTextStyle GetValidationLabelTextStyle(DataFormItem dataFormItem)
        {
            // The style follows IsValid, so it matches the shown message only when read after
            // IsValid is updated, as ValidateView does.
            if (dataFormItem.IsValid)
            {
                return dataFormItem.ValidMessageLabelTextStyle ?? dataFormItem.DataFormInfo?.ValidMessageLabelTextStyle ?? new DataFormTextStyle();
            }
            else
            {
                return dataFormItem.ErrorLabelTextStyle ?? dataFormItem.DataFormInfo?.ErrorLabelTextStyle ?? new DataFormTextStyle();
            }
        }

        /// <summary>
        /// Gets validation label style
        /// </summary>
        internal static LabelStyle GetValidationLableStyle(DataFormItem dataFormItem)
        {
            // Font and color are copied from the state-dependent text style into a new LabelStyle.
            var textStyle = GetValidationLabelTextStyle(dataFormItem);
            return new LabelStyle()
            {
                FontAttributes = textStyle.FontAttributes,
                FontFamily = textStyle.FontFamily,
                FontSize = textStyle.FontSize,
                TextColor = textStyle.TextColor
            };
        }

        /// <summary>
        /// Gets label style
        /// </summary>
        internal static LabelStyle GetLableStyle(DataFormItem dataFormItem)
        {
            var textStyle = dataFormItem.LabelTextStyle ?? dataFormItem.DataFormInfo?.LabelTextStyle ?? new DataFormTextStyle();
            if (textStyle.FontSize == -1)
            {
                textStyle.FontSize = 14;
            }

            // When the resolved text color equals the form's hint label color, TextColor is left
            // out of the LabelStyle.
            if (dataFormItem.DataFormInfo != null && textStyle.TextColor.Equals(dataFormItem.DataFormInfo.HintlabelTextColor))
            {
                return new LabelStyle()
                {
                    FontAttributes = textStyle.FontAttributes,
                    FontFamily = textStyle.FontFamily,
                    FontSize = textStyle.FontSize,
                };
            }
            else
            {
                return new LabelStyle()
                {
                    FontAttributes = textStyle.FontAttributes,
                    FontFamily = textStyle.FontFamily,
                    FontSize = textStyle.FontSize,
                    TextColor = textStyle.TextColor
                };
            }
        }

        /// <summary>
        /// Gets helper label style
        /// </summary>
        internal static LabelStyle GetHelperTextStyle(DataFormItem dataFormItem)
        {
            // Item settings, form settings, then a new style; FontSize is passed on unchanged,
            // without the -1 replacement used for labels.
            var textStyle = dataFormItem.TextInputLayoutSettings?.HelperTextStyle ?? dataFormItem.DataFormInfo?.TextInputLayoutSettings?.HelperTextStyle ?? new DataFormTextStyle();

            return new LabelStyle()
            {
                FontAttributes = textStyle.FontAttributes,
                FontFamily = textStyle.FontFamily,
                FontSize = textStyle.FontSize,
                TextColor = textStyle.TextColor
            };
        }

        /// <summary>
        /// Gets text input is enabled.
        /// </summary>
        internal static bool GetTextInputIsEnabled(DataFormItem dataFormItem)
        {
            return dataFormItem.IsReadOnly ?? dataFormItem.DataFormInfo?.IsReadOnly ?? false;
        }

        /// <summary>
        /// Gets editor view height
        /// </summary>
        internal static double GetEditorViewHeight(DataFormItem dataFormItem, View editor, double width = -1)
        {
            // A width of -1 means none was given and the editor's current width is used; any other
            // value is a total item width, narrowed to the editor's share when form info is known.
            if (width == -1)
            {
                width = editor.Width;
            }
            else if (dataFormItem.DataFormInfo != null)
            {
                width = GetEditorViewWidth(dataFormItem, width);
            }

            // Margins are taken off and the result clamped at 0, so the measure calls below get no
            // negative width.
            width = Math.Max(0, (width - editor.Margin.HorizontalThickness));
            var height = 0d;

            // In Android, if the Editor view is not populated with value, the editor value height will be 0.
            // Only MultilineText editor does not have the EditorValue property, hence measure the Editor content in separate way.
            if ((dataFormItem.EditorType == DataFormEditorType.Custom || editor is Editor editorLocal && string.IsNullOrEmpty(editorLocal.Text)))
            {
                // An Editor here returns 0 without measuring, so a custom Editor or an empty
                // multiline Editor adds no height of its own and GetItemHeight falls back to the
                // fixed editor height.
                if (editor is Editor)
                {
                    return height;
                }
                else
                {
                    // Other custom views are measured against the available width with unbounded
                    // height.
                    height = editor.Measure(width, double.PositiveInfinity).Height;
                }
            }
            else
            {
                // Editors with content use ComputeDesiredSize with unbounded height.
                height = editor.ComputeDesiredSize(width, double.PositiveInfinity).Height;
            }

            // Non-positive results fall back to Measure, then to HeightRequest, then to
            // MinimumHeightRequest, and finally to 0.
            if (height <= 0)
            {
                // when editor size is -1, support to get the height through measure.
                height = editor.Measure(width, double.PositiveInfinity).Height;
                height = height < 0 ? 0 : height;

                if (height == 0)
                {
                    height = editor.HeightRequest > 0 ? editor.HeightRequest : (editor.MinimumHeightRequest > 0 ? editor.MinimumHeightRequest : 0);
                }
            }

            return height;
        }

        /// <summary>
        /// Gets Data Form Item
        /// </summary>
        internal static DataFormItem GetDataFormItem(View view)
        {
            // The owning item is found through the view's direct parent, either kind of item view;
            // other parents, or a parent whose item is not a DataFormItem, give null.
            if (view.Parent is DataFormItemView itemView && itemView.DataFormItemBase is DataFormItem viewDataFormItem)
            {
                return viewDataFormItem;
            }
            else if (view.Parent is DataFormItemTextInputLayout textInputLayout && textInputLayout.DataFormItemBase is DataFormItem layoutDataFormItem)
            {
                return layoutDataFormItem;
            }

            return null;
        }

        /// <summary>
        /// Gets Data Form Group Item
        /// </summary>
        internal static DataFormGroupItem GetDataFormGroupItem(IDataFormInfo dataForm, string groupName)
        {
            // Only group items are searched; the first group with a matching Name is returned, and
            // null when there are no items, no groups or no match.
            var items = dataForm.Items?.Where(o => o.IsGroup);
            if (items != null && items.Any())
            {
                return items.FirstOrDefault(o => o is DataFormGroupItem item && item.Name == groupName) as DataFormGroupItem;
            }

            return null;
        }

        /// <summary>
        /// Returns next focusable editor from focused view or dataform item
        /// </summary>
        internal static InputView GetNextFocusableEditor(IDataFormItemInfo dataFormItemInfo, View focusedEditor = null, DataFormItem dataFormItem = null)
        {
            // An explicit item takes precedence; otherwise it is found from the focused view's
            // parent, and without either the search returns null.
            dataFormItem ??= focusedEditor != null ? GetDataFormItem(focusedEditor) : null;

            if (dataFormItem == null)
            {
                return null;
            }

            // The list is sorted by row, then column, so the first match is the next editor in
            // reading order.
            var items = GetDataFormViewItems(dataFormItemInfo);
            foreach (var item in items)
            {
                // A candidate must come after the current item (same row and higher column, or a
                // later row), be visible, not be read-only (null counts as editable) and have an
                // InputView editor; items with other editor views are passed over.
                if (item.DataFormItemBase != dataFormItem
                    && ((item.DataFormItemBase.RowIndex == dataFormItem.RowIndex
                        && item.DataFormItemBase.ColumnIndex > dataFormItem.ColumnIndex) || item.DataFormItemBase.RowIndex > dataFormItem.RowIndex)
                    && item.DataFormItemBase is DataFormItem editor && ((View)item).IsVisible && editor.IsReadOnly != true
                    && editor.DataFormEditorView is InputView view)
                {
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets data form padding
        /// </summary>
        internal static Thickness GetDataFormPadding()
        {
            // 10 on left and right and none on top and bottom; its HorizontalThickness of 20 is
            // what the row walks subtract from the total width.
            return new Thickness(10, 0);
        }

        /// <summary>
        /// Gets picker display value
        /// </summary>
        internal static Dictionary<string, object> GetPickerDisplayValuePair(DataFormListItem dataFormItem, System.Collections.IList itemsSource)
        {
            PropertyInfo displayPropertyInfo = null;
            PropertyInfo valueInfo = null;
            Type type = null;

            // The element type comes from the first item; for an empty list it comes from the list
            // type's first generic argument, and it stays null for a null first item or a
            // non-generic empty list.
            if (itemsSource.Count > 0)
            {
                type = itemsSource[0]?.GetType();
            }
            else
            {
                Type[] genericTypes = itemsSource.GetType().GetGenericArguments();
                if (genericTypes != null && genericTypes.Count() > 0)
                {
                    type = genericTypes.FirstOrDefault();
                }
            }

            if (type != null)
            {
                if (!string.IsNullOrEmpty(dataFormItem.DisplayMemberPath))
                {
                    // DisplayMemberPath gives the key text; when it is empty or does not resolve,
                    // the SelectedValuePath property supplies the keys too.
                    displayPropertyInfo = DataFormItemViewHelper.GetRuntimeProperty(type, dataFormItem.DisplayMemberPath);
                }

                if (!string.IsNullOrEmpty(dataFormItem.SelectedValuePath))
                {
                    valueInfo = DataFormItemViewHelper.GetRuntimeProperty(type, dataFormItem.SelectedValuePath);
                    if (displayPropertyInfo == null)
                    {
                        displayPropertyInfo = valueInfo;
                    }
                }

                if (displayPropertyInfo != null)
                {
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    // The key is the display text and the value is the value-path property, or the
                    // item itself without a value path. Example: item Name A and Id 1 with display
                    // path Name and value path Id gives A mapped to 1.
                    foreach (var item in itemsSource)
                    {
                        var key = FastReflectionCaches.PropertyAccessorCache.Get(displayPropertyInfo)?.GetValue(item)?.ToString();
                        var value = valueInfo != null ? FastReflectionCaches.PropertyAccessorCache.Get(valueInfo)?.GetValue(item) : item;
                        // Items whose display value is null are skipped; Dictionary.Add throws
                        // ArgumentException when two items share the same display text.
                        if (key != null)
                        {
                            dictionary.Add(key, value);
                        }
                    }

                    return dictionary;
                }
            }

            // Null when no element type or no usable property path is found.
            return null;
        }

        /// <summary>
        /// Brush to color converter
        /// </summary>
        internal static Color BrushToColorConverter(Brush brush)
        {
            // A null color from the paint becomes Transparent.
            return ((Paint)brush).ToColor() ?? Colors.Transparent;
        }

        /// <summary>
        /// Gets dropdown view value based on the valuepath
        /// </summary>
        internal static object GetDropDownViewValue(DropDownListBase view)
        {
            object value = null;
            // With a value path and a selection, the selected item's property at that path is
            // returned, or null when the property is not found; otherwise the selected item
            // itself, which may be null.
            if (!string.IsNullOrEmpty(view.SelectedValuePath) && view.SelectedItem != null)
            {
                PropertyInfo propertyInfo = DataFormItemViewHelper.GetRuntimeProperty(view.SelectedItem.GetType(), view.SelectedValuePath);
                if (propertyInfo != null)
                {
                    value = FastReflectionCaches.PropertyAccessorCache.Get(propertyInfo)?.GetValue(view.SelectedItem);
                }
            }
            else
            {
                value = view.SelectedItem;
            }

            return value;
        }

        /// <summary>
        /// Set selected item for dropdown
        /// </summary>
        internal static void SetDropDownSelectedItem(DataFormItem dataFormItem, DropDownListBase view, object itemsSource)
        {
            // The form value is passed through the item's converter when both a converter and
            // PropertyInfo exist, so the comparisons below use the converted value.
            var dataFormValue = dataFormItem.GetValue();

            if (dataFormItem.Converter != null && dataFormItem.PropertyInfo != null)
            {
                dataFormValue = dataFormItem.Converter.Convert(dataFormValue, dataFormItem.PropertyInfo.PropertyType, null, CultureInfo.CurrentUICulture);
            }

            // A null value leaves the current selection untouched.
            if (dataFormValue != null)
            {
                var dataFormValueStr = dataFormValue.ToString();
                if (string.IsNullOrEmpty(view.SelectedValuePath))
                {
                    if ((object)view.SelectedValue == (object)dataFormValueStr)
                    {
                        return;
                    }

                    // Without a value path the value itself is selected; when the property has a
                    // DisplayAttribute with a resource type, the display text for the value is
                    // selected instead.
                    DisplayAttribute displayAttribute = dataFormItem?.PropertyInfo?.GetCustomAttributes().OfType<DisplayAttribute>().FirstOrDefault();
                    if (displayAttribute != null && displayAttribute.ResourceType != null && dataFormValue != null)
                    {
                        view.SelectedItem = DataFormItemHelper.GetDisplayAttributeValue(displayAttribute, dataFormValueStr ?? string.Empty);
                    }
                    else
                    {
                        view.SelectedItem = dataFormValue;
                    }
                }
                else
                {
                    object value = null;
                    // With a value path, the items are scanned for one whose path value equals the
                    // form value; the property accessor is resolved once, from the first item's
                    // type. If several items match, the last one is selected, and with no match
                    // the selection becomes null.
                    if (!string.IsNullOrEmpty(dataFormValueStr) && itemsSource is System.Collections.IList items)
                    {
                        IPropertyAccessor propertyAccessor = null;
                        foreach (var item in items)
                        {
                            if (propertyAccessor == null)
                            {
                                var valuePropertyInfo = DataFormItemViewHelper.GetRuntimeProperty(item.GetType(), view.SelectedValuePath);
                                if (valuePropertyInfo != null)
                                {
                                    propertyAccessor = FastReflectionCaches.PropertyAccessorCache.Get(valuePropertyInfo);
                                }
                            }

                            if (propertyAccessor != null)
                            {
                                var itemValue = propertyAccessor.GetValue(item);
                                if (itemValue != null && itemValue.Equals(dataFormValue))
                                {
                                    value = item;
                                }
                            }
                        }
                    }

                    // The selection is not reassigned when the same item is already selected.
                    if (view.SelectedItem == value)
                    {
                        return;
                    }

                    view.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Validate view
        /// </summary>
        internal static bool ValidateView(DataFormItem dataFormItem, object viewValue, IDataFormItemInfo dataFormItemInfo)
        {
            // Without a property there is nothing to check against; false is returned and the
            // item's validation state is not changed.
            if (dataFormItem.PropertyInfo == null)
            {
                return false;
            }

            // The previous state is kept so the view is refreshed only when validity or a message
            // changes.
            bool previousValidationResult = dataFormItem.IsValid;
            string previousValidMessage = dataFormItem.ValidMessage, previousErrorMessage = dataFormItem.ErrorMessage;
            bool isValid = true;
            var fieldName = dataFormItem.FieldName;
            var attributes = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<ValidationAttribute>();
            string errorMessage = string.Empty, validMessage = string.Empty;
            object dataObject = null;

            // A dotted field name refers to a nested property; the owning object and the leaf
            // field name are resolved from it, and the form's data object is used when no owner is
            // found.
            if (dataFormItem.FieldName.Contains("."))
            {
                dataObject = PropertyInfoHelper.GetComplexDataObject(dataFormItem, dataFormItemInfo, out fieldName);
            }

            if (dataObject == null)
            {
                dataObject = dataFormItemInfo.DataObject;
            }

            object convertedValue = null;
            if (dataFormItem.Converter != null)
            {
                // Attributes and error interfaces see the value converted back to the property
                // type, not the raw editor value.
                convertedValue = dataFormItem.Converter.ConvertBack(viewValue, dataFormItem.PropertyInfo.PropertyType, null, CultureInfo.CurrentUICulture);
            }
            else
            {
                convertedValue = viewValue;
            }

            if (attributes != null && attributes.Count() > 0)
            {
                foreach (var attribute in attributes)
                {
                    // CompareAttribute is checked against the other field's current editor value,
                    // and the check is skipped when that item or its value is missing.
                    if (attribute is CompareAttribute attributeCompare)
                    {
                        if (dataFormItem.DataFormInfo != null)
                        {
                            var dataFormItemValue = DataFormItemHelper.GetDataFormItem(dataFormItem.DataFormInfo, attributeCompare.OtherProperty);

                            if (dataFormItemValue != null && dataFormItemValue.DataFormEditorValue != null && !(dataFormItemValue.DataFormEditorValue.Equals(convertedValue)))
                            {
                                isValid = false;
                                errorMessage = GetErrorMessage(errorMessage, attribute);
                            }
                        }
                    }
                    else
                    {
                        // Each failing attribute appends its message, so several failures give a
                        // newline-separated list.
                        if (attribute != null && !(attribute.IsValid(convertedValue)))
                        {
                            isValid = false;
                            errorMessage = GetErrorMessage(errorMessage, attribute);
                        }
                    }
                }
            }

            // The converted value is stored before the data object is asked for errors.
            dataFormItem.DataFormEditorValue = convertedValue;

            if (dataObject is INotifyDataErrorInfo notifyError)
            {
                // CommitValue runs before the interface is queried, so the errors are read after
                // the edit is applied; an object implementing both interfaces gets two commits and
                // both sets of messages. An interface result cannot turn an attribute failure back
                // to valid.
                dataFormItem.DataFormEditorBase?.CommitValue(dataFormItem, dataFormItem.DataFormEditorView);
                var notifyErrorResult = ValidateDataFormItemOnINotifyDataErrorInfo(dataFormItem, notifyError, fieldName, ref errorMessage);
                if (isValid)
                {
                    isValid = notifyErrorResult;
                }
            }

            if (dataObject is IDataErrorInfo dataError)
            {
                dataFormItem.DataFormEditorBase?.CommitValue(dataFormItem, dataFormItem.DataFormEditorView);
                var dataErrorResult = ValidateDataFormItemOnIDataErrorInfo(dataFormItem, dataError, fieldName, ref errorMessage);
                if (isValid)
                {
                    isValid = dataErrorResult;
                }
            }

            if (isValid)
            {
                // A valid message comes only from DataFormDisplayOptionsAttribute, and only when
                // every check passed.
                var displayOption = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<DataFormDisplayOptionsAttribute>().FirstOrDefault();
                if (displayOption != null && !string.IsNullOrEmpty(displayOption.ValidMessage))
                {
                    validMessage = displayOption.ValidMessage;
                }
            }

            // Raise the ValidateProperty event when it is define in the user code
            if (dataFormItemInfo.CanRaiseValidatePropertyEvent())
            {
                // The handler sees the computed result along with the current and new values, and
                // what it returns replaces the messages and validity.
                DataFormValidatePropertyEventArgs args = new DataFormValidatePropertyEventArgs
                {
                    ErrorMessage = errorMessage,
                    ValidMessage = validMessage,
                    IsValid = isValid,
                    PropertyName = dataFormItem.FieldName,
                    CurrentValue = dataFormItem.GetValue(),
                    NewValue = convertedValue
                };

                args = dataFormItemInfo.RaiseValidatePropertyEvent(args);
                dataFormItem.ValidMessage = args.ValidMessage;
                dataFormItem.ErrorMessage = args.ErrorMessage;
                dataFormItem.IsValid = args.IsValid;
                isValid = args.IsValid;
            }
            else
            {
                // Without a handler the computed result is stored as is.
                dataFormItem.ErrorMessage = errorMessage;
                dataFormItem.ValidMessage = validMessage;
                dataFormItem.IsValid = isValid;
            }

            // Update validation when default validation result is changed by ValidateProperty event
            if (previousValidationResult != dataFormItem.IsValid || previousErrorMessage != dataFormItem.ErrorMessage || previousValidMessage != dataFormItem.ValidMessage)
            {
                // Default layout views draw their messages themselves and only need a redraw.
                if (dataFormItem.DataFormLayoutType == DataFormLayoutType.Default)
                {
                    dataFormItemInfo.DataFormItemsView?.FirstOrDefault(d => d.DataFormItemBase == dataFormItem)?.InvalidateDrawable();
                }
                else
                {
                    // Text input layouts show messages through their assistive labels, which are
                    // set up for the new state below.
                    var itemView = dataFormItemInfo.TextInputLayoutsView?.FirstOrDefault(d => d.DataFormItemBase == dataFormItem);
                    if (itemView != null)
                    {
                        if (!isValid)
                        {
                            // Invalid: the error text is shown only when there is a message and
                            // the error label is enabled; with no message, space stays reserved
                            // only for placeholder helper text.
                            itemView.ErrorText = dataFormItem.ErrorMessage;

                            if (!string.IsNullOrEmpty(dataFormItem.ErrorMessage))
                            {
                                if (dataFormItem.ShowErrorLabel)
                                {
                                    itemView.HasError = true;
                                    itemView.ShowHelperText = true;
                                    itemView.ReserveSpaceForAssistiveLabels = true;
                                }
                                else
                                {
                                    itemView.HasError = false;
                                    itemView.ShowHelperText = false;
                                    itemView.ReserveSpaceForAssistiveLabels = false;
                                }

                                itemView.ErrorLabelStyle = GetValidationLableStyle(dataFormItem);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(dataFormItem.PlaceholderText) || !GetShowHelperText(dataFormItem))
                                {
                                    itemView.HasError = false;
                                    itemView.ShowHelperText = false;
                                    itemView.ReserveSpaceForAssistiveLabels = false;
                                }
                                else
                                {
                                    itemView.HasError = false;
                                    itemView.ShowHelperText = true;
                                    itemView.ReserveSpaceForAssistiveLabels = true;
                                }
                            }
                        }
                        else
                        {
                            // Valid: a valid message is shown as helper text according to
                            // ShowValidMessageLabel; with no message, the same placeholder helper
                            // text rule applies.
                            itemView.ErrorText = dataFormItem.ValidMessage;

                            if (!string.IsNullOrEmpty(dataFormItem.ValidMessage))
                            {
                                itemView.HelperText = dataFormItem.ValidMessage;
                                itemView.ShowHelperText = dataFormItem.ShowValidMessageLabel;
                                itemView.ReserveSpaceForAssistiveLabels = dataFormItem.ShowValidMessageLabel;

                                itemView.HasError = false;
                                itemView.ErrorLabelStyle = GetValidationLableStyle(dataFormItem);
                                itemView.HelperLabelStyle = GetValidationLableStyle(dataFormItem);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(dataFormItem.PlaceholderText) || !GetShowHelperText(dataFormItem))
                                {
                                    itemView.HasError = false;
                                    itemView.ShowHelperText = false;
                                    itemView.ReserveSpaceForAssistiveLabels = false;
                                }
                                else
                                {
                                    itemView.HasError = false;
                                    itemView.ShowHelperText = true;
                                    itemView.ReserveSpaceForAssistiveLabels = true;
                                }
                            }
                        }
                    }
                }

                // Item heights depend on the messages, so the layout is recomputed after any
                // change.
                dataFormItemInfo.UpdateLayout();
            }

            // Returns the stored state, which may have come from the handler rather than from the
            // checks.
            return dataFormItem.IsValid;
        }

        /// <summary>
        /// Gets error message
        /// </summary>
        internal static string GetErrorMessage(string errorMessage, ValidationAttribute attribute)
        {
            // Attributes with neither an ErrorMessage nor a resource name add nothing, even when
            // they failed.
            if (attribute.ErrorMessage != null || attribute.ErrorMessageResourceName != null)
            {
                var message = string.Empty;

                // With a resource type, the message is read from a property of that type named by
                // the resource name, or by ErrorMessage when no name is given; a missing property
                // yields an empty message.
                if (attribute.ErrorMessageResourceType != null)
                {
                    var resourceName = string.IsNullOrEmpty(attribute.ErrorMessageResourceName) ? attribute.ErrorMessage : attribute.ErrorMessageResourceName;
                    if (!string.IsNullOrEmpty(resourceName))
                    {
                        var propertyInfo = attribute.ErrorMessageResourceType.GetProperty(resourceName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
                        if (propertyInfo != null)
                        {
                            message = FastReflectionCaches.PropertyAccessorCache.Get(propertyInfo).GetValue(attribute.ErrorMessageResourceType)?.ToString() ?? string.Empty;
                        }
                    }
                }
                else
                {
                    message = attribute.ErrorMessage ?? string.Empty;
                }

                // Example: an existing Name is required plus Too long gives Name is required, a
                // newline, then Too long; the first message is taken as is.
                errorMessage = !string.IsNullOrEmpty(errorMessage) ? errorMessage + "\n" + message : message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Gets next focusable editor
        /// </summary>
        internal static IDataFormItemView GetNextFocusableEditor(IDataFormItemInfo dataFormItemInfo, DataFormViewItem dataFormItem, bool isPrevious)
        {
            // A new sorted list is built, so reversing it for the backward search leaves the
            // form's lists untouched.
            var items = GetDataFormViewItems(dataFormItemInfo);
            if (isPrevious)
            {
                items.Reverse();
            }

            foreach (var item in items)
            {
                // The forward search takes items after the current one in reading order and the
                // backward search items before it; because the list is reversed for going back,
                // the first hit is the nearest one either way.
                if (item.DataFormItemBase != dataFormItem
                    && ((!isPrevious && ((item.DataFormItemBase.RowIndex == dataFormItem.RowIndex && item.DataFormItemBase.ColumnIndex > dataFormItem.ColumnIndex) || item.DataFormItemBase.RowIndex > dataFormItem.RowIndex))
                       || (isPrevious && ((item.DataFormItemBase.RowIndex == dataFormItem.RowIndex && item.DataFormItemBase.ColumnIndex < dataFormItem.ColumnIndex) || item.DataFormItemBase.RowIndex < dataFormItem.RowIndex))))
                {
                    if (item.DataFormItemBase is DataFormItem editor && ((View)item).IsVisible && editor.IsReadOnly != true)
                    {
                        // Grouped editors count only when their group exists, is visible and is
                        // expanded; otherwise the search moves on to the next item.
                        if (!string.IsNullOrEmpty(editor.GroupName))
                        {
                            var groupItem = GetDataFormGroupItem(dataFormItemInfo, editor.GroupName);
                            if (groupItem != null && groupItem.IsVisible && groupItem.IsExpanded)
                            {
                                return item;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets effective flow direction.
        /// </summary>
        internal static FlowDirection GetEffectiveFlowDirection(IView view)
        {
            // MatchParent defers to the parent, recursively; when no ancestor sets a direction, or
            // a parent is not an IView, LeftToRight is used.
            if (view.FlowDirection != FlowDirection.MatchParent)
            {
                return view.FlowDirection;
            }
            else if (view.Parent != null)
            {
                if (view.Parent is IView parentView)
                {
                    return GetEffectiveFlowDirection(parentView);
                }
            }

            return FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Gets item padding.
        /// </summary>
        internal static Thickness GetItemPadding(DataFormItem dataFormItem)
        {
            // Thickness(-1) means unset. A set padding is used as is in the default layout, while
            // text input layouts take off the form's left and right padding. Example: 15 on every
            // side gives 5, 15, 5, 15.
            if (dataFormItem.Padding != new Thickness(-1))
            {
                if (dataFormItem.DataFormLayoutType == DataFormLayoutType.TextInputLayout)
                {
                    var dataFormPadding = GetDataFormPadding();
                    return new Thickness(dataFormItem.Padding.Left - dataFormPadding.Left, dataFormItem.Padding.Top, dataFormItem.Padding.Right - dataFormPadding.Right, dataFormItem.Padding.Bottom);
                }
                else
                {
                    return dataFormItem.Padding;
                }
            }
            else if (dataFormItem.DataFormLayoutType == DataFormLayoutType.Default)
            {
                // Defaults: 10 left and right in every layout; 8 top and bottom for the default
                // layout and filled containers, 5 for other containers.
                return new Thickness(10, 8);
            }
            else
            {
                if (GetContainerType(dataFormItem) != TextInputLayoutContainerType.Filled)
                {
                    return new Thickness(10, 5);
                }
                else
                {
                    return new Thickness(10, 8);
                }
            }
        }

        /// <summary>
        /// Initialize data editor.
        /// </summary>
        internal static void OnInitializeDataEditor(DataFormItem dataFormItem, View view)
        {
            // Forwarded only when the item, its form info and the item manager all exist;
            // otherwise nothing happens.
            if (dataFormItem is not null && dataFormItem.DataFormInfo is not null && dataFormItem.DataFormInfo.ItemManager is not null)
            {
                dataFormItem.DataFormInfo.ItemManager.InitializeDataEditor(dataFormItem, view);
            }
        }

        /// <summary>
        /// Sets semantic properties.
        /// </summary>
        internal static void SetSemanticProperties(View view, DataFormItem dataFormItem, string text = "")
        {
            if (view is Entry || view is Editor)
            {
                // Entries and editors get a hint of the field name, followed by the text when one
                // is given; radio buttons get a description of field name and button text, and
                // other views just the field name.
                SemanticProperties.SetHint(view, !string.IsNullOrEmpty(text) ? dataFormItem.FieldName + " " + text : dataFormItem.FieldName ?? string.Empty);
            }
            else if (view is SfRadioButton radioButton)
            {
                SemanticProperties.SetDescription(radioButton, dataFormItem.FieldName + " " + radioButton.Text);
            }
            else
            {
                SemanticProperties.SetDescription(view, dataFormItem.FieldName);
            }
        }

        /// <summary>
        /// Sets semantic screen reader.
        /// </summary>
        internal static void SetSemanticScreenReader(string text, DataFormItem dataFormItem)
        {
            // Announces the field name, the text and the message for the current validation state.
            SemanticScreenReader.Announce(dataFormItem.IsValid ? $"{dataFormItem.FieldName} {text} {dataFormItem.ValidMessage}" : $"{dataFormItem.FieldName} {text} {dataFormItem.ErrorMessage}");
        }

        /// <summary>
        /// Gets editor height
        /// </summary>
        internal static double GetEditorHeight(DataFormItem dataFormItem)
        {
            // NaN means no editor height was set, so the layout default is used.
            if (!double.IsNaN(dataFormItem.EditorHeight))
            {
                return dataFormItem.EditorHeight;
            }
            else
            {
                return GetDefaultItemHeight(dataFormItem);
            }
        }

        /// <summary>
        /// Validate Data Form Item On IDataError Info
        /// </summary>
        private static bool ValidateDataFormItemOnIDataErrorInfo(DataFormItem dataFormItem, IDataErrorInfo dataErrorInfo, string propertyName, ref string errorMessage)
        {
            // Keeps validation results.
            string results = dataErrorInfo[propertyName];
            // IDataErrorInfo reports through its indexer: null or empty text means no error, and
            // any other text is appended after the existing messages.
            var hasError = false;

            // If any of the tests fails, return false and put concatenated error message in the
            // ref param.
            if (!string.IsNullOrEmpty(results))
            {
                hasError = true;
                errorMessage = string.IsNullOrEmpty(errorMessage) ? results : errorMessage + "\n" + results;
            }

            return !hasError;
        }

        /// <summary>
        /// Validate Data Form Item On INotifyDataError Info
        /// </summary>
        private static bool ValidateDataFormItemOnINotifyDataErrorInfo(DataFormItem dataFormItem, INotifyDataErrorInfo dataErrorValidation, string propertyName, ref string errorMessage)
        {
            var hasError = false;
            // GetErrors may return null or an empty sequence; both count as valid.
            var resultErrors = dataErrorValidation.GetErrors(propertyName);

            // Entries returned by GetErrors may be strings or other objects. Each entry is added
            // by its text.
            if (resultErrors != null && resultErrors.Cast<object>().Any())
            {
                // Any entry marks the field invalid, even one whose text is null or empty.
                hasError = true;
                foreach (var error in resultErrors.Cast<object>().Select(e => e?.ToString()))
                {
                    errorMessage = string.IsNullOrEmpty(errorMessage) ? error : errorMessage + "\n" + error;
                }
            }

            return !hasError;
        }

        /// <summary>
        /// Gets the label width.
        /// </summary>
        private static DataFormItemLength GetLabelWidth(DataFormItem dataFormItem)
        {
            // Item layout settings, then form layout settings, then the 0.40 star default.
            return dataFormItem.DefaultLayoutSettings?.LabelWidth ?? dataFormItem.DataFormInfo?.DefaultLayoutSettings?.LabelWidth ?? GetDefaultLabelWidth();
        }

        /// <summary>
        /// Gets the editor width.
        /// </summary>
        private static DataFormItemLength GetEditorWidth(DataFormItem dataFormItem)
        {
            // Item layout settings, then form layout settings, then the 0.60 star default.
            return dataFormItem.DefaultLayoutSettings?.EditorWidth ?? dataFormItem.DataFormInfo?.DefaultLayoutSettings?.EditorWidth ?? GetDefaultEditorWidth();
        }

        /// <summary>
        /// Gets editor view width
        /// </summary>
        private static double GetEditorViewWidth(DataFormItem dataFormItem, double totalWidth)
        {
            // Without form info there is no column count and 0 is returned.
            if (dataFormItem.DataFormInfo == null)
            {
                return 0;
            }

            int columnCount = 1;

            DataFormGroupItem group = null;
            // Ungrouped items use the form's column count and grouped ones their group's, which
            // stays 1 when the group is not found.
            if (string.IsNullOrEmpty(dataFormItem.GroupName))
            {
                columnCount = dataFormItem.DataFormInfo.ColumnCount;
            }
            else
            {
                group = GetDataFormGroupItem(dataFormItem.DataFormInfo, dataFormItem.GroupName);
                if (group is not null)
                {
                    columnCount = group.ColumnCount;
                }
            }

            // Example: total 400 and 2 columns give 200 each; ColumnSpan 2 gives 400, and the
            // clamp below keeps it at most totalWidth.
            double width = totalWidth / columnCount;

            // width holder used for layout, measure does not depends on this.
            double itemWidth = columnCount > 1 && dataFormItem.ColumnSpan > 1 ? width * dataFormItem.ColumnSpan : width;

            itemWidth = itemWidth > totalWidth ? totalWidth : itemWidth;

            var itemPadding = GetItemPadding(dataFormItem);
            // Left labels: the editor share of the item width, minus only the right-hand item and
            // group padding. Example: a 400 wide item at 0.60 star gives 240 - 10 = 230. Top
            // labels lose both sides of item and group padding.
            if (GetLabelPosition(dataFormItem) == DataFormLabelPosition.Left)
            {
                itemWidth = GetActualEditorWidth(dataFormItem, itemWidth, DataFormLabelPosition.Left);
                itemWidth -= itemPadding.Right;
                if (group is not null)
                {
                    itemWidth -= group.ItemsPadding.Right;
                }
            }
            else
            {
                itemWidth -= itemPadding.HorizontalThickness;
                if (group is not null)
                {
                    itemWidth -= group.ItemsPadding.HorizontalThickness;
                }
            }

            return itemWidth;
        }

        /// <summary>
        /// Gets row height
        /// </summary>
        private static void GetRowHeight(double totalWidth, ref string groupName, ref double rowHeight, IDataFormItemView itemView)
        {
            // The computed height is stored on the item, where GetStartPosition reads it back when
            // stacking rows.
            var itemHeight = GetItemHeight(itemView, totalWidth);
            itemView.DataFormItemBase.Height = itemHeight;
            if (itemHeight > rowHeight)
            {
                rowHeight = itemHeight;
            }

            // A group header in the row reports its name, so the caller can add the group's
            // padding.
            if (itemView.DataFormItemBase.IsGroup)
            {
                if (itemView.DataFormItemBase is DataFormGroupItem groupItem)
                {
                    groupName = groupItem.Name;
                }
            }
        }

        /// <summary>
        /// Per-item step of GetArrangeStartPosition: it closes an open group by adding its bottom
        /// padding when row index equals the group's last item row, opens a group at its header by
        /// adding top padding, and keeps the tallest stored item height of the row in rowHeight.
        /// </summary>
        private static void GetStartPosition(ref double yPosition, ref int groupMaxRow, ref DataFormGroupItem groupItem, int index, ref double rowHeight, DataFormViewItem dataFormItem)
        {
            if (groupItem != null && groupMaxRow == index)
            {
                yPosition = yPosition + groupItem.ItemsPadding.Bottom;
                groupMaxRow = -1;
                groupItem = null;
            }

            if (dataFormItem.IsGroup)
            {
                if (dataFormItem is DataFormGroupItem item)
                {
                    groupItem = item;
                    yPosition = yPosition + groupItem.ItemsPadding.Top;
                    // groupMaxRow is the last row used by the group's items; Max throws
                    // InvalidOperationException when Items is empty.
                    groupMaxRow = groupItem.Items.Max(d => d.RowIndex);
                }
            }

            var height = dataFormItem.Height;
            if (height > rowHeight)
            {
                rowHeight = height;
            }
        }

        /// <summary>
        /// Gets data form view items.
        /// </summary>
        private static List<IDataFormItemView> GetDataFormViewItems(IDataFormItemInfo dataFormItemInfo)
        {
            // Both view kinds are merged into a new list ordered by row, then column, on every
            // call.
            List<IDataFormItemView> items = new List<IDataFormItemView> { };
            if (dataFormItemInfo.DataFormItemsView != null)
            {
                items = dataFormItemInfo.DataFormItemsView.ToList<IDataFormItemView>();
            }

            if (dataFormItemInfo.TextInputLayoutsView != null)
            {
                items.AddRange(dataFormItemInfo.TextInputLayoutsView.ToList<IDataFormItemView>());
            }

            return items.OrderBy(d => d.DataFormItemBase.RowIndex).ThenBy(d => d.DataFormItemBase.ColumnIndex).ToList();
        }
    }
}
