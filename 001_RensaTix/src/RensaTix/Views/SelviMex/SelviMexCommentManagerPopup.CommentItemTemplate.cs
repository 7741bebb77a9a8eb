/*
 * Builds the layout for one comment row in code and exposes it as a static DataTemplate, so each
 * realized item gets a fresh view tree from CreateCommentItem. The row is a two-column grid: an
 * avatar on the left, and on the right a body of header (user and date), wrapped comment text and
 * an action bar. Every value is bound by string path to the item's binding context. The action
 * buttons come from CreateActionButton and all bind the same CommentCommand, telling actions apart
 * only by their bound CommandParameter.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexCommentManagerPopup : Popup<bool>
{
    /// <summary>
    /// The template holds a factory, not a view, so one static instance can serve any number of
    /// items without sharing controls between them.
    /// </summary>
    public static readonly DataTemplate CommentItemTemplate = new DataTemplate(CreateCommentItem);

    /// <summary>
    /// Binding paths are plain strings checked only at run time, so renaming a property on the item
    /// type leaves its binding silently empty instead of failing to compile.
    /// </summary>
    private static View CreateCommentItem()
    {
        var root = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 12,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        // The item's CurrentDepthLevel value becomes the row's Margin, so it must be something the
        // binding can turn into a Thickness.
        root.SetBinding(View.MarginProperty, "CurrentDepthLevel");

        var userImage = new Image
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 32,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = 32
        };
        userImage.SetBinding(Image.SourceProperty, "UserTImage");

        var imageBorder = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.DarkGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Start,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(24) },
            Content = userImage
        };
        root.Children.Add(imageBorder);

        var body = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            },
            VerticalOptions = LayoutOptions.Fill
        };
        // Column 1 is the Star column, so the body takes all width the Auto avatar column leaves.
        Grid.SetColumn(body, 1);

        var header = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 12
        };

        var userLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            HorizontalOptions = LayoutOptions.Fill,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill
        };
        userLabel.SetBinding(Label.TextProperty, "User");
        // The header grid defines no rows, so row 0 is simply the default single row.
        Grid.SetRow(userLabel, 0);
        Grid.SetColumn(userLabel, 0);
        header.Children.Add(userLabel);

        var dateLabel = new Label
        {
            FontAttributes = FontAttributes.None,
            FontSize = 11,
            HorizontalOptions = LayoutOptions.Fill,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill
        };
        dateLabel.SetBinding(Label.TextProperty, "Date");
        Grid.SetRow(dateLabel, 0);
        Grid.SetColumn(dateLabel, 1);
        header.Children.Add(dateLabel);

        body.Children.Add(header);

        var textGrid = new Grid
        {
            Margin = new Thickness(8)
        };
        // The middle row is Star-sized, so the comment text takes whatever height the header and
        // action rows leave.
        Grid.SetRow(textGrid, 1);

        var commentLabel = new Label
        {
            FontAttributes = FontAttributes.None,
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Fill,
            LineBreakMode = LineBreakMode.WordWrap,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill
        };
        commentLabel.SetBinding(Label.TextProperty, "CommentText");
        textGrid.Children.Add(commentLabel);

        body.Children.Add(textGrid);

        var actions = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(actions, 2);

        // Both the write and delete buttons are Center-aligned in Auto columns, so they size to
        // their icon and caption.
        var writeButton = CreateActionButton("comment_bf_100.png", LayoutOptions.Center);
        writeButton.SetBinding(SfButton.CommandParameterProperty, "CommentWriteParam");
        writeButton.Text = "댓글쓰기";
        Grid.SetRow(writeButton, 0);
        Grid.SetColumn(writeButton, 0);
        actions.Children.Add(writeButton);

        var deleteButton = CreateActionButton("delete_b_64.png", LayoutOptions.Center);
        deleteButton.SetBinding(SfButton.CommandParameterProperty, "CommentDeleteParam");
        // Only the delete button's visibility follows the item (CanDelete); the write and like
        // buttons stay visible for every comment.
        deleteButton.SetBinding(VisualElement.IsVisibleProperty, "CanDelete");
        deleteButton.Text = "댓글삭제";
        Grid.SetRow(deleteButton, 0);
        Grid.SetColumn(deleteButton, 1);
        actions.Children.Add(deleteButton);

        // The like button sits in the Star column with Fill, so it stretches across the remaining
        // width of the action bar.
        var likeButton = CreateActionButton("like_bh_64.png", LayoutOptions.Fill);
        likeButton.SetBinding(SfButton.CommandParameterProperty, "ReactionCommandParam");
        likeButton.IsVisible = true;
        // Unlike the other two buttons, the like button's caption is bound, showing the item's
        // LikeCount.
        likeButton.SetBinding(SfButton.TextProperty, "LikeCount");
        Grid.SetRow(likeButton, 0);
        Grid.SetColumn(likeButton, 2);
        actions.Children.Add(likeButton);

        body.Children.Add(actions);
        root.Children.Add(body);

        return root;
    }

    /// <summary>
    /// Sets the look shared by every action button and binds its Command; callers then add the
    /// CommandParameter binding that tells the actions apart.
    /// </summary>
    private static SfButton CreateActionButton(string imageFile, LayoutOptions horizontalOptions)
    {
        var button = new SfButton
        {
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Colors.White,
            CornerRadius = new CornerRadius(0),
            EnableRippleEffect = true,
            FontSize = 11,
            HeightRequest = 42,
            HorizontalOptions = horizontalOptions,
            HorizontalTextAlignment = TextAlignment.Start,
            ImageAlignment = Alignment.Left,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile(imageFile),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill
        };
        // CommentCommand is looked up on each comment item's own binding context, not on the
        // popup, so every item has to expose it for the buttons to act.
        button.SetBinding(SfButton.CommandProperty, "CommentCommand");
        return button;
    }
}
