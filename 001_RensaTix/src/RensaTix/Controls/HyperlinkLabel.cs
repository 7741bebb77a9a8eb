/*
 * Shows a label whose RawText is split into plain spans and tappable, underlined link spans, one
 * for each http or https run up to the next whitespace. Changes to the text, link color, link
 * command, or the label's font and text color all lead to Rebuild. Rebuild replaces FormattedText
 * with a freshly built FormattedString. Each link span keeps its matched URL and passes it to
 * LinkCommand when tapped.
 */
using Microsoft.Maui.Graphics;
using System.Text.RegularExpressions;

namespace RensaTix.Controls;

public class HyperlinkLabel : Label
{
    #region Properties
    public static readonly BindableProperty RawTextProperty = BindableProperty.Create(
        nameof(Text),
        typeof(string),
        typeof(Label),
        null,
        BindingMode.TwoWay);

    public string RawText
    {
        get => (string)GetValue(RawTextProperty);
        set => SetValue(RawTextProperty, value);
    }

    private static readonly Regex UrlRegex = new Regex(
        @"(https?://[^\s]+)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase);

    public static readonly BindableProperty LinkCommandProperty =
        BindableProperty.Create(
            nameof(LinkCommand),
            typeof(System.Windows.Input.ICommand),
            typeof(HyperlinkLabel),
            default(System.Windows.Input.ICommand),
            BindingMode.TwoWay,
            propertyChanged: (a, _, _) => ((HyperlinkLabel)a).Rebuild());

    public System.Windows.Input.ICommand LinkCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(LinkCommandProperty);
        set => SetValue(LinkCommandProperty, value);
    }
    public static readonly BindableProperty LinkColorProperty =
        BindableProperty.Create(
            nameof(LinkColor),
            typeof(Color),
            typeof(HyperlinkLabel),
            Colors.Blue,
            BindingMode.TwoWay,
            propertyChanged: (a, _, _) => ((HyperlinkLabel)a).Rebuild());

    public Color LinkColor
    {
        get => (Color)GetValue(LinkColorProperty);
        set => SetValue(LinkColorProperty, value);
    }
    #endregion
    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // RawTextProperty is registered under the name of Text, so a change to RawText also
        // arrives here as "Text" and triggers a rebuild.
        if (propertyName == Label.TextProperty.PropertyName ||
            propertyName == Label.TextColorProperty.PropertyName ||
            propertyName == Label.FontSizeProperty.PropertyName ||
            propertyName == Label.FontFamilyProperty.PropertyName ||
            propertyName == Label.FontAttributesProperty.PropertyName)
        {
            // Queues Rebuild on the main thread instead of running it inline, so it runs after
            // this property change has been handled.
            MainThread.BeginInvokeOnMainThread(() => Rebuild());
        }
    }
    /// <summary>
    /// Copies only the label's font settings; callers set TextColor or LinkColor on each span
    /// themselves.
    /// </summary>
    private void ApplyLabelStyle(Span span)
    {
        span.FontSize = FontSize;
        span.FontFamily = FontFamily;
        span.FontAttributes = FontAttributes;
    }
    private void Rebuild()
    {
        // Returns before any spans are built, after clearing what FormattedText held before.
        if (string.IsNullOrEmpty(RawText))
        {
            FormattedText = null;
            return;
        }

        var fs = new FormattedString();
        fs.Spans.Clear();

        var matches = UrlRegex.Matches(RawText);

        // Without any URL, the whole text becomes a single plain span.
        if (matches.Count == 0)
        {
            var span = new Span
            {
                Text = RawText,
                TextColor = TextColor,
            };
            ApplyLabelStyle(span);
            fs.Spans.Add(span);
            FormattedText = fs;
            return;
        }

        int lastIndex = 0;

        foreach (Match match in matches)
        {
            if (match.Index > lastIndex)
            {
                var before = new Span
                {
                    Text = RawText.Substring(lastIndex, match.Index - lastIndex),
                    TextColor = TextColor,
                    FontFamily = FontFamily,
                    FontSize = FontSize,
                    FontAttributes = FontAttributes,
                };
                ApplyLabelStyle(before);
                fs.Spans.Add(before);
            }

            // Held per iteration, so each tap handler passes its own URL rather than the last one
            // matched.
            string url = match.Value;

            var link = new Span
            {
                Text = url,
                TextColor = LinkColor,
                FontFamily = FontFamily,
                FontSize = FontSize,
                FontAttributes = FontAttributes,
                TextDecorations = TextDecorations.Underline
            };
            ApplyLabelStyle(link);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (_, _) =>
            {
                // A tap does nothing when LinkCommand is null or its CanExecute returns false for
                // this URL.
                if (LinkCommand?.CanExecute(url) == true)
                    LinkCommand.Execute(url);
            };

            link.GestureRecognizers.Add(tap);
            fs.Spans.Add(link);

            lastIndex = match.Index + match.Length;
        }

        // Adds the text after the last link; this is skipped when the text ends with a URL.
        if (lastIndex < RawText.Length)
        {
            var rest = new Span
            {
                Text = RawText.Substring(lastIndex),
                TextColor = TextColor,
            };
            ApplyLabelStyle(rest);
            fs.Spans.Add(rest);
        }

        FormattedText = fs;
    }
}
