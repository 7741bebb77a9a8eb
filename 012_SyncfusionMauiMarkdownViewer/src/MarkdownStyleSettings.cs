using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.MarkdownViewer
{
    /// <summary>
    /// Represents the style settings for rendering Markdown content in the Markdown viewer.
    /// Provides properties to customize fonts, colors, and layout styles for headings, body text, tables, and other Markdown elements.
    /// </summary>
    public class MarkdownStyleSettings : Element
    {
        /// <summary>
        /// The instance variable that stores the base css.
        /// </summary>
        private string _baseCss = string.Empty;

        /// <summary>
        /// Gets the css style.
        /// </summary>
        internal string _cssStyle = string.Empty;

        /// <summary>
        /// The instance variable that stores the default css.
        /// </summary>
        private readonly string _defaultCss = GetDefaultStyles();

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkdownStyleSettings"/> class.
        /// </summary>
        public MarkdownStyleSettings()
        {
            // The base sheet must be built before the combined sheet, because UpdateCombinedCss
            // reads _baseCss. Both run once here with the bindable defaults; property setters do
            // not rebuild either sheet, so later changes apply only when these methods are called
            // again.
            UpdateBaseCss();
            UpdateCombinedCss();
        }

        #region Dependency Property Registration

        /// <summary>
        /// Bindable property for <see cref="H1FontSize"/>.
        /// </summary>
        public static readonly BindableProperty H1FontSizeProperty =
            BindableProperty.Create(nameof(H1FontSize), typeof(string), typeof(MarkdownStyleSettings), "28px");

        /// <summary>
        /// Bindable property for <see cref="H1Color"/>.
        /// </summary>
        public static readonly BindableProperty H1ColorProperty =
            BindableProperty.Create(nameof(H1Color), typeof(string), typeof(MarkdownStyleSettings), "#1C1B1F");

        /// <summary>
        /// Bindable property for <see cref="H2FontSize"/>.
        /// </summary>
        public static readonly BindableProperty H2FontSizeProperty =
            BindableProperty.Create(nameof(H2FontSize), typeof(string), typeof(MarkdownStyleSettings), "24px");

        /// <summary>
        /// Bindable property for <see cref="H2Color"/>.
        /// </summary>
        public static readonly BindableProperty H2ColorProperty =
            BindableProperty.Create(nameof(H2Color), typeof(string), typeof(MarkdownStyleSettings), "#1C1B1F");

        /// <summary>
        /// Bindable property for <see cref="H3FontSize"/>.
        /// </summary>
        public static readonly BindableProperty H3FontSizeProperty =
            BindableProperty.Create(nameof(H3FontSize), typeof(string), typeof(MarkdownStyleSettings), "22px");

        /// <summary>
        /// Bindable property for <see cref="H3Color"/>.
        /// </summary>
        public static readonly BindableProperty H3ColorProperty =
            BindableProperty.Create(nameof(H3Color), typeof(string), typeof(MarkdownStyleSettings), "#1C1B1F");

        /// <summary>
        /// Bindable property for <see cref="BodyTextColor"/>.
        /// </summary>
        public static readonly BindableProperty BodyTextColorProperty =
            BindableProperty.Create(nameof(BodyTextColor), typeof(string), typeof(MarkdownStyleSettings), "#1C1B1F");

        /// <summary>
        /// Bindable property for <see cref="BodyFontSize"/>.
        /// </summary>
        public static readonly BindableProperty BodyFontSizeProperty =
             BindableProperty.Create(nameof(BodyFontSize), typeof(string), typeof(MarkdownStyleSettings), "16px");

        /// <summary>
        /// Bindable property for <see cref="TableHeaderFontSize"/>.
        /// </summary>
        public static readonly BindableProperty TableHeaderFontSizeProperty =
             BindableProperty.Create(nameof(TableHeaderFontSize), typeof(string), typeof(MarkdownStyleSettings), "14px");

        /// <summary>
        /// Bindable property for <see cref="TableHeaderTextColor"/>.
        /// </summary>
        public static readonly BindableProperty TableHeaderTextColorProperty =
              BindableProperty.Create(nameof(TableHeaderTextColor), typeof(string), typeof(MarkdownStyleSettings), "#1C1B1F");

        /// <summary>
        /// Bindable property for <see cref="TableDataFontSize"/>.
        /// </summary>
        public static readonly BindableProperty TableDataFontSizeProperty =
             BindableProperty.Create(nameof(TableDataFontSize), typeof(string), typeof(MarkdownStyleSettings), "14px");

        /// <summary>
        /// Bindable property for <see cref="TableDataTextColor"/>.
        /// </summary>
        public static readonly BindableProperty TableDataTextColorProperty =
               BindableProperty.Create(nameof(TableDataTextColor), typeof(string), typeof(MarkdownStyleSettings), "#1C1B1F");

        /// <summary>
        /// Bindable property for <see cref="TableBackground"/>.
        /// </summary>
        public static readonly BindableProperty TableBackgroundProperty =
               BindableProperty.Create(nameof(TableBackground), typeof(string), typeof(MarkdownStyleSettings), "#00000000");

        /// <summary>
        /// Bindable property for <see cref="CssStyleRules"/>.
        /// </summary>
        public static readonly BindableProperty CssStyleRulesProperty =
               BindableProperty.Create(nameof(CssStyleRules), typeof(string), typeof(MarkdownStyleSettings), string.Empty);

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the font size of H1 headings.
        /// </summary>
        public string H1FontSize
        {
            get => (string)GetValue(H1FontSizeProperty);
            set => SetValue(H1FontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of H1 headings.
        /// </summary>
        public string H1Color
        {
            get => (string)GetValue(H1ColorProperty);
            set => SetValue(H1ColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the font size of H2 headings.
        /// </summary>
        public string H2FontSize
        {
            get => (string)GetValue(H2FontSizeProperty);
            set => SetValue(H2FontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of H2 headings.
        /// </summary>
        public string H2Color
        {
            get => (string)GetValue(H2ColorProperty);
            set => SetValue(H2ColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the font size of H3 headings.
        /// </summary>
        public string H3FontSize
        {
            get => (string)GetValue(H3FontSizeProperty);
            set => SetValue(H3FontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of H3 headings.
        /// </summary>
        public string H3Color
        {
            get => (string)GetValue(H3ColorProperty);
            set => SetValue(H3ColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of Body Text.
        /// </summary>
        public string BodyTextColor
        {
            get => (string)GetValue(BodyTextColorProperty);
            set => SetValue(BodyTextColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the font size of Body Text.
        /// </summary>
        public string BodyFontSize
        {
            get => (string)GetValue(BodyFontSizeProperty);
            set => SetValue(BodyFontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the font size of table header.
        /// </summary>
        public string TableHeaderFontSize
        {
            get => (string)GetValue(TableHeaderFontSizeProperty);
            set => SetValue(TableHeaderFontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of table header text.
        /// </summary>
        public string TableHeaderTextColor
        {
            get => (string)GetValue(TableHeaderTextColorProperty);
            set => SetValue(TableHeaderTextColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the Table Data font size.
        /// </summary>
        public string TableDataFontSize
        {
            get => (string)GetValue(TableDataFontSizeProperty);
            set => SetValue(TableDataFontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the Table Data Color.
        /// </summary>
        public string TableDataTextColor
        {
            get => (string)GetValue(TableDataTextColorProperty);
            set => SetValue(TableDataTextColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the table background.
        /// </summary>
        public string TableBackground
        {
            get => (string)GetValue(TableBackgroundProperty);
            set => SetValue(TableBackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets the CSS string to override or meet the requirement of MarkdownViewer.
        /// </summary>
        public string CssStyleRules
        {
            get => (string)GetValue(CssStyleRulesProperty);
            set => SetValue(CssStyleRulesProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets all style properties to their default values.
        /// </summary>
        public void ResetToDefaults()
        {
            // Set all properties to their default values
            H1FontSize = (string)H1FontSizeProperty.DefaultValue;
            // Each assignment goes through SetValue, so bindings and property-changed
            // notifications fire as for any other set. This does not rebuild _baseCss or _cssStyle
            // by itself.
            H1Color = (string)H1ColorProperty.DefaultValue;
            H2FontSize = (string)H2FontSizeProperty.DefaultValue;
            H2Color = (string)H2ColorProperty.DefaultValue;
            H3FontSize = (string)H3FontSizeProperty.DefaultValue;
            H3Color = (string)H3ColorProperty.DefaultValue;
            BodyTextColor = (string)BodyTextColorProperty.DefaultValue;
            BodyFontSize = (string)BodyFontSizeProperty.DefaultValue;
            TableHeaderFontSize = (string)TableHeaderFontSizeProperty.DefaultValue;
            TableHeaderTextColor = (string)TableHeaderTextColorProperty.DefaultValue;
            TableDataFontSize = (string)TableDataFontSizeProperty.DefaultValue;
            TableDataTextColor = (string)TableDataTextColorProperty.DefaultValue;
            TableBackground = (string)TableBackgroundProperty.DefaultValue;
            // Resetting CssStyleRules to empty drops every user rule, so the next
            // UpdateCombinedCss yields only the base sheet.
            CssStyleRules = (string)CssStyleRulesProperty.DefaultValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the css base with our own properties.
        /// </summary>
        internal void UpdateBaseCss()
        {
            // Values are inserted verbatim with no validation. A size of "28" without a unit, or a
            // value containing ';' or '}', goes into the CSS as written. A ';' splits the
            // declaration when merged, and a '}' ends the rule early.
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine($"h1 {{ color: {H1Color}; font-size: {H1FontSize} }}");
            stringBuilder.AppendLine($"h2 {{ color: {H2Color}; font-size: {H2FontSize} }}");
            stringBuilder.AppendLine($"h3 {{ color: {H3Color}; font-size: {H3FontSize} }}");
            stringBuilder.AppendLine($"body {{ color: {BodyTextColor}; font-size: {BodyFontSize} }}");
            stringBuilder.AppendLine($"table {{ background-color: {TableBackground} }}");
            stringBuilder.AppendLine($"th {{ color: {TableHeaderTextColor}; font-size: {TableHeaderFontSize} }}");
            stringBuilder.AppendLine($"td {{ color: {TableDataTextColor}; font-size: {TableDataFontSize} }}");
            // The property rules are merged over the default sheet, so for a shared selector like
            // h1 the defaults keep font-family and weight while color and font-size come from the
            // properties. Trimming drops the final newline before parsing.
            _baseCss = CombineCss(_defaultCss, stringBuilder.ToString().Trim());
        }

        /// <summary>
        /// Provides the css style, combining both base css and css string.
        /// </summary>
        internal void UpdateCombinedCss()
        {
            // Combine the base css and css style.
            _cssStyle = CombineCss(_baseCss, CssStyleRules);
        }

        /// <summary>
        /// Combines the default css, our own properties and styling provided for MarkdownViewer.
        /// </summary>
        private string CombineCss(string? currentStyle, string? additionalstyle)
        {
            // The case-insensitive key makes "H1" and "h1" one selector. The entry keeps the
            // spelling of the first occurrence, and its first-insertion position decides where it
            // appears in the output.
            var currentrules = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (!string.IsNullOrWhiteSpace(currentStyle))
            {
                ParseCssRules(currentStyle, currentrules);
            }

            if (!string.IsNullOrWhiteSpace(additionalstyle))
            {
                // Additional rules are parsed after the current ones, so on a clash the later
                // declaration wins per property. Properties not mentioned keep their existing
                // values.
                ParseCssRules(additionalstyle!, currentrules);
            }

            var csssString = new StringBuilder();

            foreach (var rule in currentrules)
            {
                // Each merged selector becomes one single-line rule, e.g. "h1 { font-family:
                // 'Roboto'; ...; color: #1C1B1F; font-size: 28px }".
                csssString.AppendLine($"{rule.Key} {{ {rule.Value} }}");
            }

            return csssString.ToString().Trim();
        }

        /// <summary>
        /// Parse CSS string in to dictionary.
        /// </summary>      
        private void ParseCssRules(string css, Dictionary<string, string> rules)
        {
            if (string.IsNullOrWhiteSpace(css))
            {
                return;
            }

            // Regex to match CSS rules: selector { properties }
            var ruleRegex = new Regex(@"([^{]+)\s*\{\s*([^}]*)\s*\}", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            // Selectors are matched textually, so "th, td" stays a separate key from "th" and
            // "td". An @media block or nested braces do not parse as one rule: the outer selector
            // swallows up to the first inner '{' and its closing '}' is left unmatched.
            var matches = ruleRegex.Matches(css);

            foreach (Match match in matches)
            {
                // A successful match of this pattern always has three groups, so this check never
                // rejects one.
                if (match.Groups.Count >= 3)
                {
                    var selector = match.Groups[1].Value.Trim();
                    var properties = match.Groups[2].Value.Trim();

                    // Empty selectors or empty bodies such as "p { }" are skipped rather than
                    // stored, so they cannot blank out an existing rule.
                    if (!string.IsNullOrWhiteSpace(selector) && !string.IsNullOrWhiteSpace(properties))
                    {
                        // if the same selector is exists then combine css properties.
                        if (rules.TryGetValue(selector, out string? existingProperties))
                        {
                            var currentrule = ParseProperties(properties);
                            var existingrules = ParseProperties(existingProperties);

                            foreach (var rule in currentrule)
                            {
                                existingrules[rule.Key] = rule.Value;
                            }

                            // Re-serialising normalises the body to "key: value; key: value",
                            // which drops comments and any declaration that ParseProperties could
                            // not split.
                            rules[selector] = CombineProperties(existingrules);
                        }
                        else
                        {
                            // A first occurrence is stored as the raw trimmed body. It is only
                            // split into declarations if a later rule repeats the selector.
                            rules[selector] = properties;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits css properties into dictionary.
        /// </summary>      
        private Dictionary<string, string> ParseProperties(string properties)
        {
            var propertiesDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // RemoveEmptyEntries skips the empty piece after a trailing ';'. Splitting on every
            // ';' also breaks values that contain one, such as a data URL.
            var propertyPairs = properties.Split(';', StringSplitOptions.RemoveEmptyEntries);

            foreach (var pair in propertyPairs)
            {
                var keyValue = pair.Split(':', 2, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length == 2)
                {
                    var key = keyValue[0].Trim();
                    var value = keyValue[1].Trim();
                    // Property names are case-insensitive, and a repeated name keeps the last
                    // value, e.g. "color: red; COLOR: blue" gives the color key the value "blue".
                    propertiesDictionary[key] = value;
                }
            }

            return propertiesDictionary;
        }

        /// <summary>
        /// Merging the existing css properties with new css properties.
        /// </summary>      
        private string CombineProperties(Dictionary<string, string> properties)
        {
            // The output has no trailing ';'. This is valid as the last declaration inside a rule.
            return string.Join("; ", from p in properties select p.Key + ": " + p.Value);
        }

        /// <summary>
        /// Gets the default css properties for maui markdown viewer.
        /// </summary>
        private static string GetDefaultStyles()
        {
            // These are the lowest-priority rules. Both the property-based rules and CssStyleRules
            // override them per declaration. Heading, body and table sizes and colours are left
            // out here because the properties always supply them.
            string defaultstyle =
            @"
            body {
                background: #FFFBFE;
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 20px;
            }
            h1 {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 700;
                line-height: 39px;
            }
            h2 {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 700;
                line-height: 32px;
            }
            h3 {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 600;
                line-height: 28px;
            }
            h4 {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 600;
                font-size: 20px;
                line-height: 26px;
            }
            h5 {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 500;
                font-size: 18px;
                line-height: 22px;
            }
            h6 {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 500;
                font-size: 16px;
                line-height: 20px;
            }
            a {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 20px;
                letter-spacing: 0.25px;
                color: #005EEB;
                text-decoration: none;
            }
            a:hover {
                color: #005EEB;
                text-decoration: underline;
                border-bottom: 1px solid #735EAB;
            }
            a:active {
                color: #005EEB;
                text-decoration: underline;
                border-bottom: 1px solid #7965AF;
            }
            ol li {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 32px;
                letter-spacing: 0.15px;
            }
            ul li {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 32px;
                letter-spacing: 0.15px;
            }
            ul li::marker {
                background: #1C1B1F;
            }
            table {
                box-sizing: border-box;
                border-collapse: collapse;
            }
            th, td {
                border: 1px solid #CAC4D0;
                padding: 8px;
            }
            th {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 500;
                line-height: 20px;
                letter-spacing: 0.1px;
                mix-blend-mode: normal;
            }
            td {
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 20px;
                letter-spacing: 0.25px;
                mix-blend-mode: normal;
            }
            pre {
                background: #F7F2FB;
                border-radius: 12px;
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 32px;
                letter-spacing: 0.15px;
                padding: 16px;
                overflow-x: auto;
            }
            code {
                background: #F7F2FB;
                border-radius: 4px;
                font-family: 'Roboto';
                font-style: normal;
                font-weight: 400;
                line-height: 32px;
                letter-spacing: 0.15px;
                padding: 2px 4px;
            }
            blockquote {
                    border-left: 4px solid;
                    margin-left: 0;
                    padding-left: 10px;
                    border-left-color: #dfe2e5;
                    color: #6a737d;
            }
            .mermaid {
                text-align: center;
                margin: 10px 0;
                max-width: 100%;
                overflow-x: auto;
            }
            .mermaid svg {
                max-width: 100%;
                height: auto;
            }
            img {
                max-width: 100%;
                height: auto;
                display: block;
                margin: 0 auto;
            }
            ";

            // The sheet is built once per instance through the _defaultCss field initializer,
            // which runs before the constructor body.
            return defaultstyle;
        }

        #endregion
    }
}
