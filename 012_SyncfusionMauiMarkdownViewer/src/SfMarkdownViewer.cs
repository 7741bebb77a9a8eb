using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core;
using Syncfusion.Office.Markdown;
using Microsoft.Maui.Graphics;
using System.ComponentModel;

namespace Syncfusion.Maui.MarkdownViewer
{
    /// <summary>    
    /// Represents a custom MarkdownViewer control based on WebView
    /// </summary>
    public class SfMarkdownViewer : SfView
    {
        private readonly WebView _webView;
        private bool hasMermaid;
        private string _plainHTML;

        /// <summary>
        /// Represents the bindable property for the Markdown Source.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(SfMarkdownViewer), string.Empty,
            propertyChanged: OnMarkdownSourceChanged);

        /// <summary>
        /// Gets or sets the source of the Markdown content to be displayed.
        /// Can be a file path, URL, or raw Markdown string.
        /// </summary>
        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the global style settings for the Markdown Viewer.
        /// </summary>
        public static readonly BindableProperty SettingsProperty =
            BindableProperty.Create(nameof(Settings), typeof(MarkdownStyleSettings), typeof(SfMarkdownViewer), null,
            propertyChanged: OnMarkdownStyleSettingsChanged);

        public MarkdownStyleSettings Settings
        {
            get => (MarkdownStyleSettings)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

        /// <summary>
        /// Event called when a hyperlink is clicked in the Markdown Viewer.
        /// </summary>
        public event EventHandler<MarkdownHyperlinkClickedEventArgs> HyperlinkClicked;

        /// <summary>
        /// Initializes a new instance of the SfMarkdownViewer class.
        /// </summary>
        public SfMarkdownViewer()
        {
            LicenseHelper.ValidateLicense(this);
            // Initialize Settings
            Settings = new MarkdownStyleSettings();
            _webView = new WebView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _webView.Navigating += WebView_Navigating;

            Add(_webView);
        }


        /// <summary>
        /// Gets the Markdown text from the source property.
        /// </summary>
        /// <returns>The Markdown content as a string.</returns>
        public string GetMarkdownText()
        {
            if (string.IsNullOrWhiteSpace(Source))
            {
                return string.Empty;
            }

            // Check if source is a URL
            if (Uri.TryCreate(Source, UriKind.Absolute, out Uri uri))
            {
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    using (HttpClient client = new HttpClient())
                    {
                        return client.GetStringAsync(uri).GetAwaiter().GetResult();
                    }
                }
            }

            if (File.Exists(Source))
            {
                return File.ReadAllText(Source);
            }
            return Source;
        }

        /// <summary>
        /// Converts the Markdown content into HTML format.
        /// </summary>
        /// <returns>The HTML representation of the Markdown content.</returns>
        public string GetHtmlText()
        {
            string markdownContent = GetMarkdownText();
            hasMermaid = IsMermaidPresent(markdownContent);
            if (string.IsNullOrEmpty(markdownContent))
            {
                return string.Empty;
            }

            MarkdownToHtmlConverter converter = new MarkdownToHtmlConverter();
            string htmlContent = converter.ToHtml(markdownContent);

            if (hasMermaid)
            {
                htmlContent = ProcessMermaidDiagrams(htmlContent);
            }

            return htmlContent;
        }

        /// <summary>
        /// Extracts plain text content from the Markdown, filtering out Markdown-specific syntax.
        /// </summary>
        /// <returns>The plain text content with Markdown formatting removed.</returns>
        public string GetText()
        {
            string markdownContent = GetMarkdownText();
            if (string.IsNullOrEmpty(markdownContent))
            {
                return string.Empty;
            }

            // Strip Markdown formatting to get plain text
            return StripMarkdownFormatting(markdownContent);
        }

        /// <summary>
        /// Called when the BindingContext of the view changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Settings != null)
            {
                // Set inherited binding context to Settings so it can access ViewModel properties
                SetInheritedBindingContext(Settings, BindingContext);
            }
        }

        /// <summary>
        /// Called when the parent is set on the view.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Set parent for Settings so it can find parent properties
            if (Settings != null)
            {
                Settings.Parent = this;
            }
        }

        /// <summary>
        /// Handles changes to the Markdown source and updates the HTML output.
        /// </summary>
        private static void OnMarkdownSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SfMarkdownViewer viewer = bindable as SfMarkdownViewer;
            if (viewer != null)
            {
                try
                {
                    viewer._plainHTML = viewer.ApplyScripts(viewer.GetHtmlText());
                }
                catch (Exception)
                {
                    viewer.hasMermaid = false;
                    viewer._plainHTML = viewer.ApplyScripts(string.Empty);
                }
                viewer.ApplyCurrentStyles();
            }
        }

        private static void OnMarkdownStyleSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SfMarkdownViewer viewer = bindable as SfMarkdownViewer;

            if (viewer != null)
            {
                // Unsubscribe from old settings
                if (oldValue is MarkdownStyleSettings oldSettings)
                {
                    oldSettings.Parent = null;
                    SetInheritedBindingContext(oldSettings, null);
                    oldSettings.PropertyChanged -= viewer.MarkdownStyleSettings_PropertyChanged;
                }

                // Subscribe to new settings
                if (newValue is MarkdownStyleSettings newSettings)
                {
                    newSettings.Parent = viewer;
                    SetInheritedBindingContext(newSettings, viewer.BindingContext);
                    newSettings.PropertyChanged += viewer.MarkdownStyleSettings_PropertyChanged;
                    newSettings.UpdateBaseCss();
                    newSettings.UpdateCombinedCss();

                    // Re-apply styles if we have HTML content
                    if (!string.IsNullOrEmpty(viewer._plainHTML))
                    {
                        viewer.ApplyCssStyles(newSettings._cssStyle);
                    }
                }
            }
        }

        private void MarkdownStyleSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is MarkdownStyleSettings settings)
            {
                if (e.PropertyName == MarkdownStyleSettings.CssStyleRulesProperty.PropertyName)
                {
                    settings.UpdateCombinedCss();
                }
                else
                {
                    settings.UpdateBaseCss();
                    settings.UpdateCombinedCss();
                }

                ApplyCssStyles(settings._cssStyle);
            }
        }

        /// <summary>
        /// Sets the HTML content to be displayed inside the WebView.
        /// </summary>
        /// <param name="html">The HTML string.</param>
        private void SetHtmlToWebView(string html)
        {
            _webView.Source = new HtmlWebViewSource { Html = html };
        }

        /// <summary>
        /// Adds basic HTML structure with essential scripts for hyperlinks and responsive tables.
        /// </summary>
        /// <param name="htmlContent">The original HTML content.</param>
        /// <returns>Modified HTML content with essential scripts and structure.</returns>
        private string ApplyScripts(string htmlContent)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("  <meta name='viewport' content='width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=no'>");
            if (hasMermaid)
            {
                sb.AppendLine($"<script src=\"https://cdn.jsdelivr.net/npm/mermaid/dist/mermaid.min.js\"></script>");
            }
            sb.AppendLine("  <script>");
            sb.AppendLine("    document.addEventListener('DOMContentLoaded', function() {");
            
            if (hasMermaid)
            {
                sb.AppendLine("      function initMermaid() {");
                sb.AppendLine("        if (typeof mermaid !== 'undefined') {");
                sb.AppendLine("          try {");
                sb.AppendLine("            mermaid.initialize({");
                sb.AppendLine("              startOnLoad: true,");
                sb.AppendLine("              theme: 'default',");
                sb.AppendLine("              securityLevel: 'antiscript',");
                sb.AppendLine("              flowchart: { useMaxWidth: true, htmlLabels: true },");
                sb.AppendLine("              sequence: { useMaxWidth: true, wrap: true },");
                sb.AppendLine("              logLevel: 'error'");
                sb.AppendLine("            });");
                sb.AppendLine("            setTimeout(function() { mermaid.contentLoaded(); }, 100);");
                sb.AppendLine("          } catch (e) {");
                sb.AppendLine("            console.error('Mermaid failed:', e);");
                sb.AppendLine("          }");
                sb.AppendLine("        } else {");
                sb.AppendLine("          setTimeout(initMermaid, 200);");
                sb.AppendLine("        }");
                sb.AppendLine("      }");
                sb.AppendLine("      initMermaid();");
            }
            
            // Connect hyperlinks to handle navigation
            sb.AppendLine("      var links = document.getElementsByTagName('a');");
            sb.AppendLine("      for (var i = 0; i < links.length; i++) {");
            sb.AppendLine("        links[i].addEventListener('click', function(event) {");
            sb.AppendLine("          // The WebView_Navigating event in C# will handle this URL");
            sb.AppendLine("          // and can decide whether to cancel navigation or not");
            sb.AppendLine("        });");
            sb.AppendLine("      }");

            // Ensure tables are responsive
            sb.AppendLine("      var tables = document.getElementsByTagName('table');");
            sb.AppendLine("      for (var i = 0; i < tables.length; i++) {");
            sb.AppendLine("        var table = tables[i];");
            sb.AppendLine("        if (table.offsetWidth > document.body.offsetWidth) {");
            sb.AppendLine("          table.style.display = 'block';");
            sb.AppendLine("          table.style.overflowX = 'auto';");
            sb.AppendLine("        } else {");
            sb.AppendLine("          table.style.display = 'table';");
            sb.AppendLine("          table.style.overflowX = 'hidden';");
            sb.AppendLine("        }");
            sb.AppendLine("      }");

            // Make images responsive
            sb.AppendLine("      var images = document.getElementsByTagName('img');");
            sb.AppendLine("      for (var i = 0; i < images.length; i++) {");
            sb.AppendLine("        var img = images[i];");
            sb.AppendLine("        img.style.maxWidth = '100%';");
            sb.AppendLine("        img.style.height = 'auto';");
            sb.AppendLine("      }");

            // Report the content height; with diagrams this is delayed until they are rendered
            if (hasMermaid)
            {
                sb.AppendLine("      setTimeout(function() {");
                sb.AppendLine("        var height = document.body.scrollHeight;");
                sb.AppendLine("        window.location.href = 'app://contentheight/' + height;");
                sb.AppendLine("      }, 1000);");
            }
            else
            {
                sb.AppendLine("      var height = document.body.scrollHeight;");
                sb.AppendLine("      window.location.href = 'app://contentheight/' + height;");
            }
            sb.AppendLine("    });");
            sb.AppendLine("  </script>");
            sb.AppendLine("  <style>");
            sb.AppendLine("{{STYLES_PLACEHOLDER}}");
            sb.AppendLine("  </style>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");
            sb.AppendLine(htmlContent);
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            return sb.ToString();
        }

        /// <summary>
        /// Inserts the specified CSS styles into the HTML content and loads it into the WebView.
        /// </summary>
        /// <param name="cssStyles">The CSS styles to be applied to the HTML content.</param>
        private void ApplyCssStyles(string cssStyles)
        {
            string finalHtml = String.Empty;
            if (_plainHTML != null)
            {
                finalHtml = _plainHTML.Replace("{{STYLES_PLACEHOLDER}}", cssStyles ?? string.Empty);
            }
            SetHtmlToWebView(finalHtml);
        }

        /// <summary>
        /// Applies the current style settings to the HTML content.
        /// </summary>
        private void ApplyCurrentStyles()
        {
            if (Settings != null)
            {
                ApplyCssStyles(Settings._cssStyle);
            }
        }

        /// <summary>
        /// Handles navigation events in the WebView, detects which hyperlink was clicked,
        /// and fires the HyperlinkClicked event.
        /// </summary>
        private void WebView_Navigating(object sender, Microsoft.Maui.Controls.WebNavigatingEventArgs e)
        {
            // Cancel navigation to the internal content height URL
            if (e.Url.StartsWith("app://contentheight/"))
            {
                e.Cancel = true;
                return;
            }
            
            // Only handle when HyperlinkClicked has subscribers and the URL isn't empty or special
            if (HyperlinkClicked != null && 
                !string.IsNullOrWhiteSpace(e.Url) && 
                !e.Url.Equals("about:blank", StringComparison.OrdinalIgnoreCase) &&
                !e.Url.StartsWith("data:", StringComparison.OrdinalIgnoreCase) &&
                !e.Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                // Create event args with the clicked URL
                var args = new MarkdownHyperlinkClickedEventArgs(e.Url, e.Cancel);
                
                // Fire the event, allowing handlers to modify args.Cancel if needed
                HyperlinkClicked?.Invoke(this, args);
                
                // Apply the potentially modified Cancel value from handlers
                e.Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Determines whether the Markdown content contains Mermaid diagrams.
        /// This method checks if the Markdown content includes Mermaid code fences, 
        /// which are typically used to define diagrams like flowcharts, sequence diagrams, etc.
        /// </summary>
        /// <param name="markdownContent">The Markdown content as a string.</param>
        /// <returns>
        /// <c>true</c> if the Markdown content contains Mermaid diagrams; otherwise, <c>false</c>.
        /// </returns>
        private bool IsMermaidPresent(string markdownContent)
        {
            if (string.IsNullOrEmpty(markdownContent))
            {
                return false;
            }
            return markdownContent.Contains("```mermaid") ||
                           markdownContent.Contains("~~~mermaid");
        }

        /// <summary>
        /// Processes the HTML content to convert Mermaid code blocks into Mermaid divs
        /// whose diagram source is carried as encoded text.
        /// </summary>
        /// <param name="html">The HTML content containing Mermaid code blocks.</param>
        /// <returns>HTML content with Mermaid diagrams properly formatted.</returns>
        private string ProcessMermaidDiagrams(string html)
        {
            string mermaidRegexPattern = @"<pre><code\s+class=""language-mermaid"">([\s\S]*?)</code></pre>";
            
            return Regex.Replace(html, mermaidRegexPattern, match =>
            {
                // Extract the diagram code and decode HTML entities
                string mermaidCode = match.Groups[1].Value;
                mermaidCode = WebUtility.HtmlDecode(mermaidCode);
                
                // Additional cleaning to preserve arrow syntax and special characters
                mermaidCode = mermaidCode.Trim();
                
                // Mermaid decodes the entities of the element content before parsing the diagram
                return $@"<div class=""mermaid"">{WebUtility.HtmlEncode(mermaidCode)}</div>";
            }, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// Strips Markdown formatting from text to extract plain content.
        /// </summary>
        /// <param name="markdown">The Markdown text to process.</param>
        /// <returns>Plain text with Markdown syntax removed.</returns>
        private string StripMarkdownFormatting(string markdown)
        {
            if (string.IsNullOrEmpty(markdown))
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            string[] lines = markdown.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            bool inCodeBlock = false;
            bool inList = false;

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                string trimmed = line.TrimStart();

                // Toggle code block state on fence markers
                if (trimmed.StartsWith("```") || trimmed.StartsWith("~~~"))
                {
                    inCodeBlock = !inCodeBlock;
                    continue;
                }

                // Keep content of code blocks
                if (inCodeBlock)
                {
                    result.AppendLine(line);
                    continue;
                }

                // Handle headers
                if (trimmed.StartsWith("#"))
                {
                    int headerStart = line.IndexOf('#');
                    while (headerStart < line.Length && (line[headerStart] == '#' || line[headerStart] == ' '))
                        headerStart++;
                    
                    if (headerStart < line.Length)
                    {
                        string headerText = StripInlineFormatting(line.Substring(headerStart).Trim());
                        result.AppendLine(headerText);
                        
                        // Add extra line after headers for readability
                        if (i < lines.Length - 1 && !string.IsNullOrWhiteSpace(lines[i + 1]))
                            result.AppendLine();
                    }
                    continue;
                }

                // Handle blockquotes
                if (trimmed.StartsWith(">"))
                {
                    int quoteStart = trimmed.IndexOf('>') + 1;
                    string quoteText = StripInlineFormatting(trimmed.Substring(quoteStart).Trim());
                    result.AppendLine(quoteText);
                    continue;
                }

                // Handle list items
                if ((trimmed.StartsWith("-") || trimmed.StartsWith("*") || trimmed.StartsWith("+")) && 
                    trimmed.Length > 1 && char.IsWhiteSpace(trimmed[1]))
                {
                    string listItem = trimmed.Substring(2).Trim();
                    // Handle task lists
                    if (listItem.StartsWith("[ ]") || listItem.StartsWith("[x]"))
                    {
                        listItem = listItem.Substring(3).Trim();
                    }
                    result.AppendLine(StripInlineFormatting(listItem));
                    inList = true;
                    continue;
                }

                // Handle numbered lists
                if (Regex.IsMatch(trimmed, @"^\d+\.\s"))
                {
                    Match match = Regex.Match(trimmed, @"^\d+\.\s");
                    string listItem = trimmed.Substring(match.Length).Trim();
                    result.AppendLine(StripInlineFormatting(listItem));
                    inList = true;
                    continue;
                }

                // Handle empty lines
                if (inList && (string.IsNullOrWhiteSpace(trimmed) || line.StartsWith("    ")))
                {
                    // Handle indented list continuation
                    string indentedContent = line.TrimStart();
                    if (!string.IsNullOrWhiteSpace(indentedContent))
                    {
                        result.AppendLine(indentedContent);
                        continue;
                    }
                    else
                    {
                        inList = false;
                        result.AppendLine();
                        continue;
                    }
                }
                else
                {
                    inList = false;
                }

                // Handle horizontal rules
                if (trimmed == "---" || trimmed == "***" || trimmed == "___")
                {
                    result.AppendLine();
                    continue;
                }

                // Process inline formatting
                string processed = StripInlineFormatting(line);

                result.AppendLine(processed);

                // Add an empty line after content lines if there's a paragraph break
                if (i < lines.Length - 1 && string.IsNullOrWhiteSpace(lines[i + 1]) && !string.IsNullOrWhiteSpace(processed))
                {
                    result.AppendLine();
                }
            }

            // Clean up excessive blank lines
            string cleanedResult = result.ToString();
            while (cleanedResult.Contains(Environment.NewLine + Environment.NewLine + Environment.NewLine))
            {
                cleanedResult = cleanedResult.Replace(Environment.NewLine + Environment.NewLine + Environment.NewLine, Environment.NewLine + Environment.NewLine);
            }

            return cleanedResult.Trim();

            // Removes inline formatting (code, emphasis, strikethrough, images, links, HTML tags) from one line's text
            static string StripInlineFormatting(string processed)
            {
                // Remove inline code
                processed = Regex.Replace(processed, @"`([^`]+)`", "$1");

                // Remove bold/italic formatting
                processed = Regex.Replace(processed, @"\*\*\*([^*]+)\*\*\*", "$1"); // Bold + Italic
                processed = Regex.Replace(processed, @"(?<![\p{L}\p{N}])___([^_]+)___(?![\p{L}\p{N}])", "$1"); // Bold + Italic (alt syntax)
                processed = Regex.Replace(processed, @"\*\*([^*]+)\*\*", "$1"); // Bold
                processed = Regex.Replace(processed, @"(?<![\p{L}\p{N}])__([^_]+)__(?![\p{L}\p{N}])", "$1"); // Bold (alt syntax)
                processed = Regex.Replace(processed, @"\*([^*]+)\*", "$1"); // Italic
                processed = Regex.Replace(processed, @"(?<![\p{L}\p{N}])_([^_]+)_(?![\p{L}\p{N}])", "$1"); // Italic (alt syntax)
                
                // Remove strikethrough
                processed = Regex.Replace(processed, @"~~([^~]+)~~", "$1");
                
                // Remove images but keep alt text
                processed = Regex.Replace(processed, @"!\[([^\]]+)\]\([^)]+\)", "$1");
                
                // Remove links but keep text
                processed = Regex.Replace(processed, @"\[([^\]]+)\]\([^)]+\)", "$1");
                
                // Remove HTML tags
                processed = Regex.Replace(processed, @"<[^>]+>", string.Empty);
                return processed;
            }
        }

        /// <summary>
        /// Cleanup method to unsubscribe from WebView events when disposed.
        /// </summary>
        ~SfMarkdownViewer()
        {
            if (_webView != null)
            {
                _webView.Navigating -= WebView_Navigating;
            }
        }
    }
}
