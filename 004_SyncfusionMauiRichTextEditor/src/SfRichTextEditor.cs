using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Toolbar;
#if ANDROID || __IOS__ || __MACCATALYST__
using HorizontalAlignment = Microsoft.Maui.Controls.HorizontalAlignment;
using Path = System.IO.Path;
using ContentView = Microsoft.Maui.Controls.ContentView;
using Label = Microsoft.Maui.Controls.Label;
using StackLayout = Microsoft.Maui.Controls.StackLayout;
#endif

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// The RichTextEditor enables users to enter and edit rich text content with various formatting options,
    /// including font styles, colors, alignment, lists, and hyperlinks. It provides both visual and HTML-based
    /// editing capabilities, allowing users to create formatted documents, emails, or web content with an
    /// intuitive interface similar to popular word processors.
    /// </summary>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using Syncfusion.Maui.RichTextEditor;
    ///
    /// var editor = new SfRichTextEditor
    /// {
    ///     Text = "Initial content"
    /// };
    /// ]]>
    /// </code>
    /// </example>
    [ContentProperty(nameof(Text))]
    public class SfRichTextEditor : SfView, IDisposable, IParentThemeElement, IThemeElement
    {
        /// <summary>
        /// Identifies the <see cref="EnableAutoSize"/> property. Enables automatic resizing based on content.
        /// </summary>
        public static readonly BindableProperty
            EnableAutoSizeProperty = BindableProperty.Create(
                nameof(EnableAutoSize),
                typeof(bool),
                typeof(SfRichTextEditor),
                defaultValue: false,
                propertyChanged: OnEnableAutoSizeChanged);

        /// <summary>
        /// Identifies the <see cref="TextProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            TextProperty = BindableProperty.Create(
                nameof(Text),
                typeof(string),
                typeof(SfRichTextEditor),
                defaultValue: string.Empty,
                BindingMode.TwoWay,
                propertyChanged: OnTextChanged);

        /// <summary>
        /// Identifies the <see cref="HtmlTextProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            HtmlTextProperty = BindableProperty.Create(
                nameof(HtmlText),
                typeof(string),
                typeof(SfRichTextEditor),
                defaultValue: string.Empty,
                BindingMode.TwoWay,
                propertyChanged: OnHtmlTextChanged);

        /// <summary>
        /// Identifies the <see cref="ReadOnlyProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            ReadOnlyProperty = BindableProperty.Create(
                nameof(ReadOnly),
                typeof(bool),
                typeof(SfRichTextEditor),
                defaultValue: false,
                propertyChanged: OnReadOnlyChanged);

        /// <summary>
        /// Identifies the <see cref="ShowToolbarProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            ShowToolbarProperty = BindableProperty.Create(
                nameof(ShowToolbar),
                typeof(bool),
                typeof(SfRichTextEditor),
                defaultValue: true,
                propertyChanged: OnShowToolbarChanged);

        /// <summary>
        /// Identifies the <see cref="ToolbarPositionProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            ToolbarPositionProperty = BindableProperty.Create(
                nameof(ToolbarPosition),
                typeof(RichTextEditorToolbarPosition),
                typeof(SfRichTextEditor),
                defaultValue: GetDefaultToolbarPosition(),
                propertyChanged: OnToolbarPositionChanged);

        /// <summary>
        /// Identifies the <see cref="BorderColorProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            BorderColorProperty = BindableProperty.Create(
                nameof(BorderColor),
                typeof(Color),
                typeof(SfRichTextEditor),
                defaultValueCreator: bindable => Color.FromRgba("#CAC4D0"),
                propertyChanged: OnBorderColorChanged);

        /// <summary>
        /// Identifies the <see cref="FontStyleBorderProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty FontStyleBorderProperty =
          BindableProperty.Create(
              nameof(FontStyleBorder),
              typeof(Color),
              typeof(SfRichTextEditor),
              defaultValueCreator: bindable => Color.FromRgba("#CAC4D0"),
              propertyChanged: OnFontStyleBorderChanged);

        /// <summary>
        /// Identifies the <see cref="BorderThicknessProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            BorderThicknessProperty = BindableProperty.Create(
                nameof(BorderThickness),
                typeof(double),
                typeof(SfRichTextEditor),
                defaultValue: (double)1,
                defaultBindingMode: BindingMode.Default,
                propertyChanged: OnBorderThicknessChanged);

        /// <summary>
        /// Identifies the <see cref="ToolbarItemsProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            ToolbarItemsProperty = BindableProperty.Create(
                nameof(ToolbarItems),
                typeof(RichTextEditorToolBarItemCollection),
                typeof(SfRichTextEditor),
                defaultValue: default,
                propertyChanged: OnToolbarItemsChanged);

        /// <summary>
        /// Identifies the <see cref="ToolbarSettingsProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
           ToolbarSettingsProperty =
               BindableProperty.Create(
               nameof(ToolbarSettings),
               typeof(RichTextEditorToolbarSettings),
               typeof(SfRichTextEditor),
               defaultValue: null,
               propertyChanged: OnToolbarSettingsChanged);

        /// <summary>
        /// Identifies the <see cref="PlaceholderProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            PlaceholderProperty = BindableProperty.Create(
                nameof(Placeholder),
                typeof(string),
                typeof(SfRichTextEditor),
                defaultValue: "Type Here...",
                propertyChanged: OnPlaceholderChanged);

        /// <summary>
        /// Identifies the <see cref="PlaceholderColorProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            PlaceholderColorProperty = BindableProperty.Create(
                nameof(PlaceholderColor),
                typeof(Color),
                typeof(SfRichTextEditor),
                defaultValue: Colors.Gray,
                propertyChanged: OnPlaceholderColorChanged);

        /// <summary>
        /// Identifies the <see cref="PlaceholderFontFamilyProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            PlaceholderFontFamilyProperty = BindableProperty.Create(
                nameof(PlaceholderFontFamily),
                typeof(string),
                typeof(SfRichTextEditor),
                defaultValue: default,
                propertyChanged: OnPlaceholderFontFamilyChanged);

        /// <summary>
        /// Identifies the <see cref="PlaceholderFontSizeProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            PlaceholderFontSizeProperty = BindableProperty.Create(
                nameof(PlaceholderFontSize),
                typeof(double),
                typeof(SfRichTextEditor),
                defaultValue: (double)12,
                propertyChanged: OnPlaceholderFontSizeChanged);

        /// <summary>
        /// Identifies the <see cref="DefaultTextColorProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            DefaultTextColorProperty = BindableProperty.Create(
                nameof(DefaultTextColor),
                typeof(Color),
                typeof(SfRichTextEditor),
                defaultValue: Colors.Black,
                propertyChanged: OnDefaultTextColorChanged);

        /// <summary>
        /// Identifies the <see cref="EnableWordWrapProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
           EnableWordWrapProperty =
               BindableProperty.Create(
                   nameof(EnableWordWrap),
                   typeof(bool),
                   typeof(SfRichTextEditor),
                   defaultValue: false,
                   propertyChanged: OnWordWrapChanged);

        /// <summary>
        /// Identifies the <see cref="IsFocusedProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            IsFocusedProperty = BindableProperty.Create(
                nameof(IsFocused),
                typeof(bool),
                typeof(SfRichTextEditor),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWayToSource,
                propertyChanged: OnIsFocusedChanged);

        /// <summary>
        /// Identifies the <see cref="DefaultFontFamilyProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            DefaultFontFamilyProperty =
            BindableProperty.Create(
                nameof(DefaultFontFamily),
                typeof(string),
                typeof(SfRichTextEditor),
                defaultValue: "Arial",
                propertyChanged: OnDefaultFontFamilyChanged);

        /// <summary>
        /// Identifies the <see cref="FontFamiliesProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            FontFamiliesProperty =
            BindableProperty.Create(
                nameof(FontFamilies),
                typeof(IList<RichTextEditorFontStyle>),
                typeof(SfRichTextEditor),
                defaultValueCreator: bindable => new List<RichTextEditorFontStyle>
                {
                    new RichTextEditorFontStyle("Arial", string.Empty),
                    new RichTextEditorFontStyle("Times New Roman", "Times Regular.ttf"),
                    new RichTextEditorFontStyle("Courier New", "Courier New.ttf"),
                    new RichTextEditorFontStyle("Courier", "Courier.ttf"),
                    new RichTextEditorFontStyle("Impact", "Impact.ttf")
                },
                propertyChanged: OnDefaultFontFamilyListChanged);

        /// <summary>
        /// Identifies the <see cref="CodeBlockLanguagesProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            CodeBlockLanguagesProperty =
            BindableProperty.Create(
                nameof(CodeBlockLanguages),
                typeof(IList<string>),
                typeof(SfRichTextEditor),
                defaultValueCreator: bindable => new List<string>
                {
                    "Plain Text",
                    "C#",
                    "JavaScript",
                    "TypeScript",
                    "HTML",
                    "CSS",
                    "Java",
                    "Python",
                    "Ruby",
                    "Go",
                    "PHP",
                    "Kotlin",
                    "Swift",
                    "Rust",
                    "SQL"
                },
                propertyChanged: OnCodeBlockLanguagesChanged);

        /// <summary>
        /// Identifies the <see cref="DefaultFontSizeProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            DefaultFontSizeProperty =
            BindableProperty.Create(
                nameof(DefaultFontSize),
                typeof(double),
                typeof(SfRichTextEditor),
                defaultValue: (double)12,
                propertyChanged: OnDefaultFontSizeChanged);

        /// <summary>
        /// Identifies the <see cref="EnterKeyBehaviorProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty
            EnterKeyBehaviorProperty = BindableProperty.Create(
                nameof(EnterKeyBehavior), 
                typeof(RichTextEditorEnterKeyBehavior),
                typeof(SfRichTextEditor), 
                defaultValue: RichTextEditorEnterKeyBehavior.P,
                propertyChanged: OnEnterKeyChanged);

        /// <summary>
        /// Identifies the <see cref="EditorBackgroundColorProperty"/> property.
        /// </summary>
        public static readonly BindableProperty EditorBackgroundColorProperty = BindableProperty.Create(nameof(EditorBackgroundColor), typeof(Color), typeof(SfRichTextEditor), defaultValueCreator: bindable => Colors.White, propertyChanged: OnEditorBackgroundColorChanged);

        /// <summary>
        /// Identifies the <see cref="CanUndoProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty CanUndoProperty = BindableProperty.Create(nameof(CanUndo), typeof(bool), typeof(SfRichTextEditor), defaultValue: false, defaultBindingMode: BindingMode.OneWayToSource);

        /// <summary>
        /// Identifies the <see cref="CanRedoProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty CanRedoProperty = BindableProperty.Create(nameof(CanRedo), typeof(bool), typeof(SfRichTextEditor), defaultValue: false, defaultBindingMode: BindingMode.OneWayToSource);

        /// <summary>
        /// Identifies the <see cref="MaxHistorySizeProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty MaxHistorySizeProperty =
            BindableProperty.Create(nameof(MaxHistorySize), typeof(int), typeof(SfRichTextEditor), defaultValue: 100, propertyChanged: OnMaxHistorySizeChanged);

        /// <summary>
        /// Identifies the <see cref="BatchTimeWindowProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty BatchTimeWindowProperty =
            BindableProperty.Create(nameof(BatchTimeWindow), typeof(TimeSpan), typeof(SfRichTextEditor), defaultValue: TimeSpan.FromMilliseconds(1000), propertyChanged: OnBatchTimeWindowChanged);

        /// <summary>
        /// Identifies the <see cref="BatchCommitTimeoutProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty BatchCommitTimeoutProperty =
            BindableProperty.Create(nameof(BatchCommitTimeout), typeof(TimeSpan), typeof(SfRichTextEditor), defaultValue: TimeSpan.FromMilliseconds(2000), propertyChanged: OnBatchCommitTimeoutChanged);

        /// <summary>
        /// Identifies the <see cref="EnableBatchingProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty EnableBatchingProperty =
            BindableProperty.Create(nameof(EnableBatching), typeof(bool), typeof(SfRichTextEditor), defaultValue: true, propertyChanged: OnEnableBatchingChanged);

        /// <summary>
        /// Identifies the <see cref="ImageInsertCommandProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty ImageInsertCommandProperty = BindableProperty.Create(nameof(ImageInsertCommand), typeof(ICommand), typeof(SfRichTextEditor), defaultValue: null, defaultBindingMode: BindingMode.Default, propertyChanged: null);

        /// <summary>
        /// Identifies the <see cref="QuotationColorProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty QuotationColorProperty = BindableProperty.Create(nameof(QuotationColor), typeof(Color), typeof(SfRichTextEditor), defaultValue: null, defaultBindingMode: BindingMode.Default, propertyChanged: OnQuotationColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="EditorCornerRadiusProperty"/> property.
        /// </summary>
        internal static readonly BindableProperty EditorCornerRadiusProperty = BindableProperty.Create(nameof(EditorCornerRadius), typeof(double), typeof(SfRichTextEditor), defaultValue: 0.0);

        /// <summary>
        /// Identifies the <see cref="TableCellSelectionColorProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            TableCellSelectionColorProperty = BindableProperty.Create(
                nameof(TableCellSelectionColor),
                typeof(Color),
                typeof(SfRichTextEditor),
                defaultValue: Color.FromArgb("#6750A4"),
                defaultBindingMode: BindingMode.Default);

        /// <summary>
        /// Identifies the <see cref="TableCellColorProperty"/> property.
        /// </summary>
        public static readonly BindableProperty
            TableCellColorProperty = BindableProperty.Create(
                nameof(TableCellColor),
                typeof(Color),
                typeof(SfRichTextEditor),
                defaultValue: Color.FromArgb("#CAC4D0"),
                defaultBindingMode: BindingMode.Default);

        /// <summary>
        /// Identifies the <c>EnableLiquidGlassEffect</c> bindable property.
        /// </summary>
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfRichTextEditor), defaultValue: false, defaultBindingMode: BindingMode.Default, propertyChanged: OnLiquidGlassEffectChanged);

        /// <summary>
        /// Identifies the <c>UseHybridWebView</c> bindable property.
        /// </summary>
        public static readonly BindableProperty UseHybridWebViewProperty = BindableProperty.Create(
            nameof(UseHybridWebView),
            typeof(bool),
            typeof(SfRichTextEditor),
            defaultValue: false,
            defaultBindingMode: BindingMode.Default,
            propertyChanged: OnUseHybridWebViewChanged);

        private async Task GetImage()
        {
            Stream? stream = null;
            var result = await FilePicker.PickAsync(new PickOptions
            {
                PickerTitle = SfRichTextEditorResources.GetLocalizedString("SelectImage"),
                FileTypes = FilePickerFileType.Images
            });

            if (result != null)
            {
                stream = await result.OpenReadAsync();
            }

            if (stream != null && _manager != null && _manager.JavaScriptBridge != null)
            {
                await LoadImageToHTML(stream, false);
            }
        }

        private async Task<Stream?> ConvertImageSourceToStreamAsync(ImageSource? imageSource)
        {
            if (imageSource is StreamImageSource streamImageSource)
            {
                return await streamImageSource.Stream(CancellationToken.None);
            }
            else if (imageSource is FileImageSource fileImageSource)
            {
                string filePath = fileImageSource.File;
                if (File.Exists(filePath))
                {
                    return await Task.Run(() => new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, true));
                }
            }
            else if (imageSource is UriImageSource uriImageSource)
            {
                var httpClient = new HttpClient();
                return await httpClient.GetStreamAsync(uriImageSource.Uri);
            }
            return null;
        }

        /// <summary>
        /// This method loads an image stream into the HTML content within a web editor.
        /// </summary>
        /// <param name="imageStream">The stream containing the image data to be loaded.</param>
        /// <param name="isBase64">Indicates whether the image is in Base64 format.</param>
        /// <param name="width">The width of the image to be inserted.</param>
        /// <param name="height">The height of the image to be inserted.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        private async Task<bool> LoadImageToHTML(Stream imageStream, bool isBase64 = false, double width = -1, double height = -1)
        {
            bool widthHasValue = width > 0;
            bool heightHasValue = height > 0;

            if (_manager?.JavaScriptBridge != null && imageStream != null)
            {
                using (var memoryStream = new MemoryStream())
                {
                    await imageStream.CopyToAsync(memoryStream);
                    string base64String = Convert.ToBase64String(memoryStream.ToArray());
                    string imageSrc = "data:image/png;base64," + base64String;
                    var methodName = widthHasValue & heightHasValue ? "insertImageWithSize" : "insertImageAtCursor";
                    var widthHeightValue = widthHasValue & heightHasValue ? $"'{height}','{width}'," : string.Empty;
                    string js = $"{methodName}('{imageSrc}',{widthHeightValue}'{(isBase64.ToString().ToLowerInvariant())}')";
                    await _manager.JavaScriptBridge.ExecuteScriptAsync(js);
                    imageStream.Dispose();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editor automatically resizes its height based on content. Default is <c>false</c>.
        /// </summary>
        public bool EnableAutoSize
        {
            get => (bool)GetValue(EnableAutoSizeProperty);
            set => SetValue(EnableAutoSizeProperty, value);
        }

        // Track pending height when auto-size is enabled to avoid losing user-set HeightRequest
        private double _pendingExplicitHeight = -1;

        private void OnContentHeightChanged(object? sender, ContentChangedEventArgs e)
        {
            if (!EnableAutoSize || _isProcessingHeightChange)
            {
                return;
            }

            if (e.Message is string messageString)
            {
                // Parse JSON message
                var message = JsonSerializer.Deserialize<JsonElement>(messageString);

                if (message.TryGetProperty("type", out var typeElement) &&
                    typeElement.GetString() == "contentHeightChanged" && message.TryGetProperty("height", out var heightElement))

                {
                    var newHeight = heightElement.GetDouble();

                    if (Math.Abs(newHeight - _lastContentHeight) < 2)
                    {
                        return;
                    }

                    _lastContentHeight = newHeight;
                    UpdateEditorHeight();
                }
                else
                {
                    var contentHeightChanged = JsonSerializer.Deserialize<ContentHeightMessage>(messageString);

                    if (contentHeightChanged != null && contentHeightChanged.Type == "contentHeightChanged")
                    {
                        if (Math.Abs(contentHeightChanged.Height - _lastContentHeight) < 2)
                        {
                            return;
                        }

                        _lastContentHeight = contentHeightChanged.Height;
                        UpdateEditorHeight();
                    }
                }
            }
            else if (e.Message is JsonElement jsonElement)
            {
                // Parse JsonElement directly
                if (jsonElement.TryGetProperty("type", out var typeElement) &&
                    typeElement.GetString() == "contentHeightChanged" && jsonElement.TryGetProperty("height", out var heightElement))
                {
                    var newHeight = heightElement.GetDouble();
                    if (Math.Abs(newHeight - _lastContentHeight) < 2)
                    {
                        return;
                    }

                    _lastContentHeight = newHeight;
                    UpdateEditorHeight();
                }
            }
        }

        private static void OnEnableAutoSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                editor.ApplyAutoSizeSetting();
            }
        }

        /// <summary>
        /// Reset any explicit width/height the user may have previously set
        /// on the WebView. This prevents conflicts when toggling auto-size.
        /// </summary>
        private void ResetAutoSizeState()
        {
            if (_webView != null)
            {
                _webView.HeightRequest = -1;
            }

            if (_mainBorder != null)
            {
                _mainBorder.HeightRequest = -1;
            }

            if (_mainGrid != null)
            {
                _mainGrid.HeightRequest = -1;
            }
        }

        private void ApplyAutoSizeSetting()
        {

            if (_webView == null || _manager?.JavaScriptBridge == null)
            {
                return;
            }

            if (EnableAutoSize)
            {
                // store pending height so its not lost user has set heightrequest
                _pendingExplicitHeight = this.HeightRequest;
                if (this.HeightRequest >= 0)
                {
                    this.HeightRequest = -1;
                }

                // Clear potential user-set sizes before using autosize
                ResetAutoSizeState();
                AttachContentHeightObserver();
                UpdateEditorHeight();
            }
            else
            {
                DetachContentHeightObserver();

                // Re-enable scrolling when turning auto-size off
                if (!previousScrolling)
                {
                    previousScrolling = true;
                    SetScrollingEnabled(true);
                }

                // Reset content height tracking to allow fresh observer setup
                _lastContentHeight = 0;
                // do not assume visibility before autosize
                ShowScrollbar();

                // Restore a reasonable height if user switches back and hasn't set height
                if (this.HeightRequest <= 0)
                {
                    // reset any explicit sizes so layout can flow
                    ResetAutoSizeState();
                    _webView.HeightRequest = WebViewMinimumHeight;

                    if (_pendingExplicitHeight > 0)
                    {
                        this.HeightRequest = _pendingExplicitHeight;
                    }
                }
            }
        }

        private void AttachContentHeightObserver()
        {
            if (_isContentObserverAttached || _manager?.JavaScriptBridge == null)
            {
                return;
            }

            // Subscribe to content height changes via unified delegate
            if (_manager != null && _manager.JavaScriptBridge != null)
            {
                _manager.JavaScriptBridge.ContentHeightChanged += OnContentHeightChanged;
            }

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.ExecuteScriptAsync($"window.initializeAutoSize({this.MinimumHeightRequest})");
                    _isContentObserverAttached = true;

                    var initialHeight = await _manager.JavaScriptBridge.ExecuteScriptAsync("window.getCurrentHeight()");
                    if (double.TryParse(initialHeight, out double height))
                    {
                        _lastContentHeight = height;
                        SetEditorHeight(height);
                    }
                }
            });
        }

        private void DetachContentHeightObserver()
        {
            if (!_isContentObserverAttached || _manager?.JavaScriptBridge == null)
            {
                return;
            }

            if (_manager != null && _manager.JavaScriptBridge != null)
            {
                _manager.JavaScriptBridge.ContentHeightChanged -= OnContentHeightChanged;
            }

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.ExecuteScriptAsync("window.detachAutoSize ? window.detachAutoSize() : false");
                    _isContentObserverAttached = false;
                }
            });
        }

        private void OnJavaScriptMessageReceived(object? sender, JavaScriptMessageEventArgs e)
        {
            if (!EnableAutoSize || _isProcessingHeightChange || string.IsNullOrEmpty(e.Message))
            {
                return;
            }
            // Parse JSON message
            var message = JsonSerializer.Deserialize<JsonElement>(e.Message);

            if (message.TryGetProperty("type", out var typeElement) &&
                typeElement.GetString() == "contentHeightChanged" && message.TryGetProperty("height", out var heightElement))
            {

                _lastContentHeight = heightElement.GetDouble();
                UpdateEditorHeight();
            }
        }

        private void UpdateEditorHeight()
        {
            if (_isProcessingHeightChange || _webView == null)
            {
                return;
            }

            _isProcessingHeightChange = true;

            // Get content height from JavaScript if not available
            if (_lastContentHeight <= 0 && _manager?.JavaScriptBridge != null)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (_manager?.JavaScriptBridge != null)
                    {
                        var heightResult = await _manager.JavaScriptBridge.ExecuteScriptAsync("window.getCurrentHeight ? window.getCurrentHeight() : 0");
                        if (double.TryParse(heightResult, out double height))
                        {
                            _lastContentHeight = height;
                            SetEditorHeight(height);
                        }
                    }
                    _isProcessingHeightChange = false;
                });
                return;
            }

            SetEditorHeight(_lastContentHeight);
            _isProcessingHeightChange = false;
        }

        private void SetEditorHeight(double contentHeight)
        {
            if (_webView == null) return;

            var totalBorderValue = (BorderThickness * (ShowToolbar ? 3 : 2)) + (ShowToolbar ? 48 : 0);
            var baseHeight = Math.Max(MinimumHeightRequest - totalBorderValue, Math.Max(contentHeight, this.HeightRequest));

            // Apply height constraints
            if (this.HeightRequest > this.MinimumHeightRequest && this.HeightRequest > 0)
            {
                baseHeight = Math.Min(this.HeightRequest - totalBorderValue, baseHeight);
            }
            else if (this.MaximumHeightRequest >= this.MinimumHeightRequest)
            {
                baseHeight = Math.Min(this.MaximumHeightRequest - totalBorderValue, baseHeight);
            }

            if (EnableAutoSize && (Math.Abs(_webView.HeightRequest - baseHeight) >= 1 || _webView.HeightRequest - baseHeight >= 1))
            {
                _webView.HeightRequest = baseHeight;
                // Ensure layout recalculates after height-driven autosize update
                InvalidateMeasure();

                HideScrollBar();
#if __IOS__ || __MACCATALYST__
                var platformWebView = _webView?.Handler?.PlatformView as WebKit.WKWebView;
                if (platformWebView != null)
                {
                    platformWebView.ScrollView.ShowsVerticalScrollIndicator = false;
                }
#endif

                // Update scrolling based on content overflow
                var shouldEnableScrolling = ((contentHeight > (MaximumHeightRequest - totalBorderValue)) || (contentHeight > (HeightRequest - totalBorderValue))) && MaximumHeightRequest > MinimumHeightRequest;
                if (previousScrolling != shouldEnableScrolling)
                {
                    previousScrolling = shouldEnableScrolling;
                    SetScrollingEnabled(shouldEnableScrolling);
                }
            }
            else
            {
                if (MinimumHeightRequest - totalBorderValue - _webView.HeightRequest > 0)
                {
                    HideScrollBar();
                }
                else if ((baseHeight) < contentHeight)
                {
                    ShowScrollbar();
                }

#if __IOS__ || __MACCATALYST__
                var platformWebView = _webView?.Handler?.PlatformView as WebKit.WKWebView;
                if (platformWebView != null)
                {
                    platformWebView.ScrollView.ShowsVerticalScrollIndicator = true;
                }
#endif
            }
        }

        private void HideScrollBar()
        {
            _ = Task.Run(async () =>
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.ExecuteScriptAsync("window.setHideScrollbars();");
                }
            });
        }

        private void ShowScrollbar()
        {
            _ = Task.Run(async () =>
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.ExecuteScriptAsync("window.setShowScrollbars();");
                }
            });
        }

        private void SetScrollingEnabled(bool enabled)
        {
            if (_manager?.JavaScriptBridge == null) return;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.ExecuteScriptAsync($"window.setScrollingEnabled ? window.setScrollingEnabled({(enabled ? "true" : "false")}) : false");
                }
            });
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(MinimumHeightRequest) && _isInitialized && EnableAutoSize)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (_manager?.JavaScriptBridge != null && _isContentObserverAttached)
                    {
                        await _manager.JavaScriptBridge.ExecuteScriptAsync($"window.setMinimumHeight({this.MinimumHeightRequest})");
                        UpdateEditorHeight();
                    }
                });
            }

            if (propertyName == nameof(FlowDirection))
            {
                _isRTL = false;
                if ((((IVisualElementController)this).EffectiveFlowDirection & EffectiveFlowDirection.RightToLeft) == EffectiveFlowDirection.RightToLeft)
                {
                    _isRTL = true;
                }

                if (_toolbar != null)
                {
                    _toolbar.UpdateToolBarItemFlowDirection(_isRTL);
                }

                if (_isInitialized)
                {
                    SetFlowDirectionToHtml();
                }
            }

            if (propertyName == nameof(AutomationId))
            {
                UpdateToolbarAutomationId();
            }

            if (propertyName == nameof(HeightRequest))
            {
                //Reset explicit height request to apply based on autosize
                if (_webView?.HeightRequest == this.MinimumHeightRequest && this.HeightRequest >= 0)
                {
                    _webView.HeightRequest = -1;
                }

                if (EnableAutoSize && this.HeightRequest >= 0)
                {
                    _pendingExplicitHeight = this.HeightRequest;
                    this.HeightRequest = -1;
                }
            }
        }

        private void SetFlowDirectionToHtml()
        {
            var flowDirection = _isRTL ? "rtl" : "ltr";

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.ExecuteScriptAsync("document.documentElement.setAttribute('dir', '" + flowDirection + "');");
                }
            });
        }

        internal void InitializeAutoSize()
        {
            if (EnableAutoSize)
            {
                ApplyAutoSizeSetting();
            }
        }

        /// <summary>
        /// Gets or sets the text content of the editor.
        /// </summary>
        public string Text
        {
            get => (string)this.GetValue(TextProperty);
            set => this.SetValue(TextProperty, value);
        }

        /// <summary>
        /// Gets or sets the HTML text content of the editor.
        /// </summary>
        public string HtmlText
        {
            get => (string)this.GetValue(HtmlTextProperty);
            set => this.SetValue(HtmlTextProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editor is read-only. Default is <c>false</c>.
        /// </summary>
        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbar is visible in the editor.
        /// </summary>
        public bool ShowToolbar
        {
            get => (bool)GetValue(ShowToolbarProperty);
            set => SetValue(ShowToolbarProperty, value);
        }

        /// <summary>
        /// Gets or sets the position of the toolbar within the editor. Default is <c>RichTextEditorToolbarPosition.Top</c>.
        /// </summary>
        public RichTextEditorToolbarPosition ToolbarPosition
        {
            get => (RichTextEditorToolbarPosition)GetValue(ToolbarPositionProperty);
            set => SetValue(ToolbarPositionProperty, value);
        }

        /// <summary>
        /// Gets or sets the collection of toolbar items available in the editor.
        /// </summary>
        public RichTextEditorToolBarItemCollection ToolbarItems
        {
            get => (RichTextEditorToolBarItemCollection)GetValue(ToolbarItemsProperty);
            set => SetValue(ToolbarItemsProperty, value);
        }

        /// <summary>
        /// Gets or sets the settings for customizing the editor's toolbar, such as background color, icon size, and selected item Color.
        /// </summary>
        public RichTextEditorToolbarSettings ToolbarSettings
        {
            get { return (RichTextEditorToolbarSettings)(GetValue(ToolbarSettingsProperty)); }
            set { SetValue(ToolbarSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the placeholder text displayed when the editor is empty.
        /// </summary>
        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        /// <summary>Gets or sets the placeholder text color.</summary>
        public Color PlaceholderColor
        {
            get => (Color)GetValue(PlaceholderColorProperty);
            set => SetValue(PlaceholderColorProperty, value);
        }

        /// <summary>Gets or sets the placeholder text fontfamily.</summary>
        public string PlaceholderFontFamily
        {
            get => (string)GetValue(PlaceholderFontFamilyProperty);
            set => SetValue(PlaceholderFontFamilyProperty, value);
        }

        /// <summary>Gets or sets the placeholder text fontsize.</summary>
        public double PlaceholderFontSize
        {
            get => (double)GetValue(PlaceholderFontSizeProperty);
            set => SetValue(PlaceholderFontSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the default text color for the editor.
        /// </summary>
        public Color DefaultTextColor
        {
            get => (Color)GetValue(DefaultTextColorProperty);
            set => SetValue(DefaultTextColorProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether word wrapping is enabled in the editor.
        /// </summary>
        public bool EnableWordWrap
        {
            get => (bool)GetValue(EnableWordWrapProperty);
            set => SetValue(EnableWordWrapProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the editor is currently focused.
        /// </summary>
        public bool IsFocused
        {
            get => (bool)GetValue(IsFocusedProperty);
            private set => SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// Gets or sets the default font family for the editor content.
        /// </summary>
        public string DefaultFontFamily
        {
            get { return (string)(GetValue(DefaultFontFamilyProperty)); }
            set { SetValue(DefaultFontFamilyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection of font families available for selection in the editor.
        /// </summary>
        public IList<RichTextEditorFontStyle> FontFamilies
        {
            get { return (IList<RichTextEditorFontStyle>)GetValue(FontFamiliesProperty); }
            set { SetValue(FontFamiliesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the list of supported programming languages that can be applied to code blocks in the editor.
        /// </summary>
        /// <remarks>
        /// This property controls which languages appear in the code block language selector.
        /// When no languages are specified, the editor will use a default set of commonly used programming languages.
        /// You can customize this collection to include only the languages relevant to your application or add additional ones not included by default.
        /// </remarks>
        public IList<string> CodeBlockLanguages
        {
            get { return (IList<string>)GetValue(CodeBlockLanguagesProperty); }
            set { SetValue(CodeBlockLanguagesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default font size for the editor content.
        /// </summary>
        public double DefaultFontSize
        {
            get { return (double)(GetValue(DefaultFontSizeProperty)); }
            set { SetValue(DefaultFontSizeProperty, value); }
        }

        internal IList<RichTextEditorParagraphFormat> ParagraphFormats
        {
            get;
            set;
        }

        internal IList<Color> HighlightColorPalettes
        {
            get;
            set;
        }

        internal IList<Color> TextColorPalettes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the editor background color.
        /// </summary>
        public Color EditorBackgroundColor { get => (Color)GetValue(EditorBackgroundColorProperty); set => SetValue(EditorBackgroundColorProperty, value); }

        /// <summary>
        /// Gets or sets the border color of the editor.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the border thickness of the editor.
        /// </summary>
        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// Gets or sets the corner radius of the editor and toolbar border.
        /// </summary>
        internal double EditorCornerRadius
        {
            get => (double)GetValue(EditorCornerRadiusProperty);
            set => SetValue(EditorCornerRadiusProperty, value);
        }

        internal int CursorPosition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the selected cell background color of the table in the editor.
        /// </summary>
        public Color TableCellSelectionColor
        {
            get => (Color)GetValue(TableCellSelectionColorProperty);
            set => SetValue(TableCellSelectionColorProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cell background color of the table in the editor.
        /// </summary>
        public Color TableCellColor
        {
            get => (Color)GetValue(TableCellColorProperty);
            set => SetValue(TableCellColorProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the liquid glass effect is enabled.
        /// </summary>
        public bool EnableLiquidGlassEffect
        {
            get => (bool)GetValue(EnableLiquidGlassEffectProperty);
            set => SetValue(EnableLiquidGlassEffectProperty, value);
        }

        /// <summary>
        /// Gets or sets whether to use HybridWebView for the editor.
        /// </summary>
        public bool UseHybridWebView
        {
            get => (bool)GetValue(UseHybridWebViewProperty);
            set => SetValue(UseHybridWebViewProperty, value);
        }

        internal bool CanUndo { get => (bool)GetValue(CanUndoProperty); private set => SetValue(CanUndoProperty, value); }

        internal bool CanRedo { get => (bool)GetValue(CanRedoProperty); private set => SetValue(CanRedoProperty, value); }

        internal int MaxHistorySize { get => (int)GetValue(MaxHistorySizeProperty); set => SetValue(MaxHistorySizeProperty, value); }

        internal TimeSpan BatchTimeWindow { get => (TimeSpan)GetValue(BatchTimeWindowProperty); set => SetValue(BatchTimeWindowProperty, value); }

        internal TimeSpan BatchCommitTimeout { get => (TimeSpan)GetValue(BatchCommitTimeoutProperty); set => SetValue(BatchCommitTimeoutProperty, value); }

        internal bool EnableBatching { get => (bool)GetValue(EnableBatchingProperty); set => SetValue(EnableBatchingProperty, value); }

        internal RichTextEditorEnterKeyBehavior EnterKeyBehavior
        {
            get => (RichTextEditorEnterKeyBehavior)GetValue(EnterKeyBehaviorProperty);
            set => SetValue(EnterKeyBehaviorProperty, value);
        }

        internal ICommand ImageInsertCommand { get => (ICommand)GetValue(ImageInsertCommandProperty); set => SetValue(ImageInsertCommandProperty, value); }

        internal Color FontStyleBorder { get => (Color)GetValue(FontStyleBorderProperty); set => SetValue(FontStyleBorderProperty, value); }

        internal Color QuotationColor { get => (Color)GetValue(QuotationColorProperty); set => SetValue(QuotationColorProperty, value); }

        /// <summary>
        /// Occurs when the editor gains focus.
        /// </summary>
        public event EventHandler? Focused;

        /// <summary>
        /// Occurs when the editor loses focus.
        /// </summary>
        public event EventHandler? Unfocused;

        /// <summary>
        /// Occurs when the text content of the editor changes.
        /// </summary>
        public event EventHandler<RichTextEditorTextChangedEventArgs>? TextChanged;

        /// <summary>
        /// Occurs when a hyperlink in the editor is clicked.
        /// </summary>
        public event EventHandler<RichTextEditorHyperlinkClickedEventArgs>? HyperlinkClicked;

        /// <summary>
        /// Occurs when the formatting of the text in the editor changes.
        /// </summary>
        public event EventHandler<RichTextEditorFormatChangedEventArgs>? FormatChanged;

        /// <summary>
        /// Occurs when an image is requested to be inserted in the editor.
        /// </summary>
        public event EventHandler<RichTextEditorImageRequestedEventArgs>? ImageRequested;

        internal event EventHandler<TableChangedEventArgs>? TableChanged;

        internal event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

        internal event EventHandler<EditorActionEventArgs>? UndoPerformed;

        internal event EventHandler<EditorActionEventArgs>? RedoPerformed;

        internal event EventHandler? HistoryStateChanged;

        private void OnImageInsert(RichTextEditorImageRequestedEventArgs e)
        {
            ImageRequested?.Invoke(this, e);
        }

        internal void OnTableChanged(TableChangedEventArgs tableChangedEventArgs)
        {
            TableChanged?.Invoke(this, tableChangedEventArgs);
        }

        private RichTextEditorImageRequestedEventArgs imageRequestedEventArgs = new RichTextEditorImageRequestedEventArgs();

        private RichTextEditorTextChangedEventArgs textchangedEventArgs = new RichTextEditorTextChangedEventArgs(string.Empty, string.Empty);

        private string currentTheme = "light";

        private string previousHeight = "0";

        /// <summary>
        /// Initializes a new instance of the <see cref="SfRichTextEditor"/> class.
        /// </summary>
        public SfRichTextEditor()
        {
            this.InitializeTheme();

            this.TextColorPalettes = GetPaletteColorList();

            this.HighlightColorPalettes = GetPaletteColorList();
            this.ParagraphFormats = Enum.GetValues(typeof(RichTextEditorParagraphFormat)).Cast<RichTextEditorParagraphFormat>().ToList();

            InitializeColorListAndHeadingStyles();
            InitializeControl();
        }

        /// <summary>
        /// Initializes the web adapter for the platform.
        /// </summary>
        private void InitializeWebAdapter()
        {
            if (_webEditorView != null)
            {
                return;
            }

            CreateWebAdapterForCurrentMode();
            _ = _webEditorView?.LoadHtmlFileAsync();
        }

        private void CreateWebAdapterForCurrentMode()
        {
            if (this.UseHybridWebView)
            {
                _webEditorView = new HybridWebViewAdapter();
            }
            else
            {
                _webEditorView = new WebViewAdapter();
            }

            _webView = _webEditorView.PlatformView;
        }

        private static object GetDefaultToolbarPosition()
        {
            return RichTextEditorToolbarPosition.Top;
        }

        private float iconAlpha = 0.6f;

        private void InitializeColorListAndHeadingStyles()
        {
            TextColorPalettes = GetPaletteColorList();
            HighlightColorPalettes = GetPaletteColorList();
        }

        private void InitializeTheme()
        {
            ThemeElement.InitializeThemeResources(this, "SfRichTextEditorTheme");
            this.SetDynamicResource(FontStyleBorderProperty, "SfRichTextEditorFontStyleBorder");
            this.SetDynamicResource(QuotationColorProperty, "SfRichTextEditorQuotationColor");
            this.SetDynamicResource(EditorCornerRadiusProperty, "SfRichTextEditorCornerRadius");
            LocalizationResourceAccessor.InitializeDefaultResource("Syncfusion.Maui.RichTextEditor.Resources.SfRichTextEditor", typeof(SfRichTextEditor));
        }

        /// <summary>
        /// Initializes the web view for the editor.
        /// </summary>
        private void InitializeWebView()
        {
            InitializeWebAdapter();

            if (_webView == null)
            {
                return;
            }

            _webView.MinimumHeightRequest = WebViewMinimumHeight;
            _webView.MinimumWidthRequest = WebViewMinimumWidth;
            _webView.Loaded += OnWebViewLoaded;
            _webView.Focused += OnWebViewFocused;
            _webView.Unfocused += OnWebViewUnfocused;
            _manager = new RichTextEditorManager(this);
            _selectionManager = new SelectionManager();
            _batchedHistoryManager = new BatchedUndoRedoManager
            {
                MaxHistorySize = MaxHistorySize,
                BatchTimeWindow = BatchTimeWindow,
                BatchCommitTimeout = BatchCommitTimeout,
                EnableBatching = EnableBatching
            };

            _manager.Initialize(_webView);

            _tableManager = new TableManager(_manager.JavaScriptBridge);
            _tableManager.SetEditor(this);
        }

        private void InitializeToolbarItems()
        {
            _canClearDefaultToolbarItems = true;
            if (this.ToolbarSettings == null)
            {
                this.ToolbarSettings = new RichTextEditorToolbarSettings();
            }

            ToolbarItems = new RichTextEditorToolBarItemCollection();
            ToolbarItems.CollectionChanged += OnToolbarItemsCollectionChanged;
            _toolbar = new RichTextEditorToolbar();
            _toolbar.SetEditor(this, _manager);
            _toolbar.HeightRequest = 48;
            _toolbar.BindEnableLiquidGlassEffect(this);
        }

        private void InitializeControl()
        {
            InitializeWebView();
            InitializeToolbarItems();
            InitializeLayout();
            EnsureHyperlinkPopup();
            SubscribeToKeyboardEvents();
        }

        /// <summary>
        /// Handles the WebViewLoaded event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">EventArgs.</param>
        private void OnWebViewLoaded(object? sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                //// Delay a bit to ensure JS is ready
                _ = Task.Run(async () =>
                {
                    await Task.Delay(500);
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        ConnectSelectionManager();
                        ConnectFormattingManager();
                        ConnectFontManager();
                        ConnectParagraphManager();
                        ConnectHeadingManager();
                        ConnectCodeBlockManager();
                        ConnectListManager();
                        ConnectHyperlinkManager();
                        ConnectHistoryManager();
                        _isInitialized = true;
                        ApplyInitialProperties();
                        InitializeAutoSize();
                    });
                });
            }
        }

        /// <summary>
        /// Event handler for when the WebView gains focus.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">FocusEventArgs.</param>
        private void OnWebViewFocused(object? sender, FocusEventArgs e)
        {
            if (!isPerformingToolbarAction)
            {
                IsFocused = true;
                Focused?.Invoke(this, EventArgs.Empty);
            }

            isPerformingToolbarAction = false;
        }

        /// <summary>
        /// Event handler for when the WebView loses focus.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">FocusEventArgs.</param>
        private void OnWebViewUnfocused(object? sender, FocusEventArgs e)
        {
            if (!isPerformingToolbarAction)
            {
                IsFocused = false;
                Unfocused?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the theme style of the control.
        /// </summary>
        /// <returns>A <see cref="ResourceDictionary"/>.</returns>
        ResourceDictionary IParentThemeElement.GetThemeDictionary()
        {
            return new SfRichTextEditorStyles();
        }

        /// <inheritdoc/>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <inheritdoc/>
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Event handler for when the WebView navigation is completed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">WebNavigatedEventArgs.</param>
        private void OnWebViewNavigated(object? sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success && !_isInitialized)
            {
                ConnectSelectionManager();
                ConnectFormattingManager();
                ConnectFontManager();
                ConnectParagraphManager();
                ConnectHeadingManager();
                ConnectCodeBlockManager();
                ConnectListManager();
                ConnectHyperlinkManager();
                ConnectHistoryManager();
                _isInitialized = true;
                ApplyInitialProperties();
                InitializeAutoSize();
            }
        }

        /// <summary>
        /// Apply the inital property while loading
        /// </summary>
        private async void ApplyInitialProperties()
        {
            if (_manager != null)
            {
                LoadFontFamilies();

                if (_manager.JavaScriptBridge != null)
                {
                    await _manager.JavaScriptBridge.SetDefaultFontFamilyAsync(DefaultFontFamily);
                }

                if (_manager.JavaScriptBridge != null)
                {
                    UpdateEditorBackground();
                    await _manager.JavaScriptBridge.SetDefaultFontSizeAsync(FormattableString.Invariant($"{DefaultFontSize}px"));
                }

                // Initialize content
                //// Prefer HtmlText so HTML (e.g., <table>) is preserved; if not provided, use Text.
                var newHtmlText = HtmlText ?? string.Empty;
                var newText = Text ?? string.Empty;

                // Normalize Text to HTML lines only when HtmlText is not provided
                if (!string.IsNullOrEmpty(newText) && string.IsNullOrEmpty(newHtmlText))
                {
                    await _manager.UpdateHtmlContentAsync(newText, false, DefaultFontSize);
                }
                if (!string.IsNullOrEmpty(newHtmlText))
                {
                    for (int attempt = 1; attempt <= 3; attempt++)
                    {
                        await _manager.UpdateHtmlContentAsync(newHtmlText, true, DefaultFontSize);
                        await Task.Delay(100 * attempt); // Wait longer each attempt

                        var currentContent = await GetHtmlText();
                        if (!string.IsNullOrEmpty(currentContent))
                        {
                            break; // Success
                        }
                    }
                }

                UpdateEditorContentHeight();

                if (_manager?.JavaScriptBridge != null)
                {
                    var colorString = ColorUtilities.ToRgbaString(PlaceholderColor);
                    await _manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('placeholder').style.color = '{colorString}';");

                    if (!string.IsNullOrEmpty(PlaceholderFontFamily))
                    {
                        await _manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('placeholder').style.fontFamily = '{PlaceholderFontFamily}';");
                    }

                    if (!string.IsNullOrEmpty(Placeholder))
                    {
                        var escapedPlaceholder = Placeholder.Replace("'", "\\'");
                        await _manager.JavaScriptBridge.ExecuteScriptAsync(FormattableString.Invariant($"setPlaceholderWithFontTag('{escapedPlaceholder}', {PlaceholderFontSize});"));
                    }

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        var textColorString = ColorUtilities.ToRgbaString(DefaultTextColor);
                        if (_toolbar != null && _toolbar._textColorBoxView != null)
                        {
                            _toolbar._textColorBoxView.Color = DefaultTextColor;
                            _toolbar.UpdateInitialTextColorPickerSelectionColor(DefaultTextColor);
                        }

                        if (_toolbar != null && _toolbar._highlightColorBoxView != null)
                        {
                            _toolbar._highlightColorBoxView.Color = EditorBackgroundColor;
                            _toolbar.UpdateInitialHighlightColorPickerSelectionColor(EditorBackgroundColor);
                        }

                        await _manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('editor').style.color = '{textColorString}';");

                        if (_toolbar != null && _toolbar._fontSizeComboBox != null)
                        {
                            _toolbar._fontSizeComboBox.Text = DefaultFontSize.ToString() + " pt";
                        }

                        if (_toolbar != null && _toolbar._fontFamilyComboBox != null)
                        {
                            _toolbar._fontFamilyComboBox.Text = DefaultFontFamily;
                        }
                    });

                    await _manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.wordWrap = 'break-word';");
                    if (EnableWordWrap)
                    {
                        await _manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.wordBreak = 'break-all';");
                        await _manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.overflowWrap = 'break-word';");
                    }
                    else
                    {
                        await _manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.wordBreak = 'normal';");
                        await _manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.overflowWrap = 'normal';");
                    }

                    if (string.IsNullOrEmpty(Text) && PlaceholderFontSize > 24)
                    {
                        await _manager.JavaScriptBridge.ExecuteScriptAsync("window.setHideScrollbars();");
                    }
                }

                // Set read-only state if needed
                if (ReadOnly && _manager != null)
                {
                    if (_toolbar != null)
                    {
                        _toolbar.UpdateReadOnlyState(ReadOnly);
                    }

                    await _manager.UpdateReadOnlyStateAsync(ReadOnly);
                }

                if (_formattingManager != null)
                {
                    await _formattingManager.SetEnterKeyModeAsync(this.EnterKeyBehavior);
                }

                // Set flow direction
                if (_isRTL)
                {
                    SetFlowDirectionToHtml();
                }

                // Apply initial theme to code blocks and blockquotes
                if (_manager != null)
                {
                    _ = _manager.JavaScriptBridge?.ExecuteScriptAsync($"changeQuotationAndCodeBlockStyleTheme('{currentTheme}');");
                }
            }

            this.isInitialPropertiesApplied = true;
        }

        /// <summary>
        /// Initializes the layout for the editor.
        /// </summary>
        private void InitializeLayout()
        {
            _mainGrid = new Grid
            {
                RowSpacing = 0
            };

            _boxView = new BoxView { BackgroundColor = BorderColor, HeightRequest = ShowToolbar ? BorderThickness : 0 };

            _mainBorder = new Border
            {
                Stroke = BorderColor,
                StrokeThickness = BorderThickness,
                StrokeShape = new RoundRectangle
                {
                    CornerRadius = 0
                },
            };

            bool isToolbarTop = ToolbarPosition == RichTextEditorToolbarPosition.Top;

            _mainGrid.RowDefinitions.Add(new RowDefinition { Height = isToolbarTop ? GridLength.Auto : GridLength.Star });
            _mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _mainGrid.RowDefinitions.Add(new RowDefinition { Height = isToolbarTop ? GridLength.Star : GridLength.Auto });

            _mainGrid.Children.Add(_toolbar);
            _mainGrid.Children.Add(_boxView);
            _mainGrid.Children.Add(_webView);

            _mainBorder.Content = _mainGrid;

            if (!Children.Contains(_mainBorder))
            {
                Children.Add(_mainBorder);
            }

            UpdateLayout();
        }

        private SfPopup? _hyperlinkPopup;
        private const double HyperlinkPopupWidth = 191;
        private const double HyperlinkPopupHeight = 56; // Height of the hyperlink toolbar
        private const double WebViewMinimumHeight = 56;
        private const double WebViewMinimumWidth = 200;
        private const double HyperlinkToolbarMargin = 8; // Margin between toolbar and hyperlink popup

        private void EnsureHyperlinkPopup()
        {
            if (_hyperlinkPopup != null)
            {
                return;
            }

            var content = _toolbar?._secondaryHyperlinkToolbar;

            _hyperlinkPopup = new SfPopup
            {
                WidthRequest = HyperlinkPopupWidth,
                HeightRequest = HyperlinkPopupHeight,
                AutoSizeMode = PopupAutoSizeMode.Height,
                ShowHeader = false,
                ContentTemplate = new DataTemplate(() => content),
                ShowOverlayAlways = false,
                AutoCloseDuration =  2000,
                PopupStyle = new PopupStyle
                {
                    HasShadow = true
                },

            };
            _hyperlinkPopup.SetBinding(
    SfPopup.EnableLiquidGlassEffectProperty,
    new Binding(
        nameof(EnableLiquidGlassEffect),
        source: this));
        }

        internal void HideHyperLinkPopUp()
        {
            if (_hyperlinkPopup != null && _hyperlinkPopup.IsOpen)
            {
                _hyperlinkPopup.IsOpen = false;
            }
        }

        private void ShowHyperlinkPopup(double x, double y, double w, double h)
        {
            if (_hyperlinkPopup == null || _webView == null)
            {
                return;
            }

            if (!EnableLiquidGlassEffect)
            {
                _hyperlinkPopup.PopupStyle.CornerRadius = 6;
            }

            bool isToolbarTop = ShowToolbar && ToolbarPosition == RichTextEditorToolbarPosition.Top;

            var popupX = x + (isToolbarTop ? 0 : (BorderThickness + this.Padding.Left));
            var popupY = y + HyperlinkToolbarMargin + BorderThickness;

            var editorWidth = _webView.Width;
            var editorHeight = _webView.Height;

            // Clamp horizontally within editor width
            popupX = Math.Min(popupX, editorWidth - HyperlinkPopupWidth - HyperlinkToolbarMargin);
            popupX = Math.Max(HyperlinkToolbarMargin, popupX);

            // If popup would go beyond bottom edge, move above caret (y)
            if (popupY + HyperlinkPopupHeight > editorHeight)
            {
                popupY = y - HyperlinkPopupHeight - HyperlinkToolbarMargin - Math.Min(h, editorHeight) + BorderThickness;
                popupY = Math.Max(HyperlinkToolbarMargin, popupY); // ensure it stays within top
            }

            if (!isToolbarTop)
            {
                popupY += Padding.Top + HyperlinkPopupHeight;
            }

            _hyperlinkPopup.ShowRelativeToView(
    isToolbarTop ? (_toolbar ?? (View)this) : this,
    isToolbarTop ? PopupRelativePosition.AlignBottom : PopupRelativePosition.AlignTop,
    popupX,
    popupY);
        }

        private void UpdateLayout()
        {
            if (_mainGrid == null)
            {
                return;
            }

            var isToolbarTop = ToolbarPosition == RichTextEditorToolbarPosition.Top;

            _mainGrid.RowDefinitions[0].Height = isToolbarTop ? GridLength.Auto : GridLength.Star;
            _mainGrid.RowDefinitions[2].Height = isToolbarTop ? GridLength.Star : GridLength.Auto;

            if (_toolbar != null)
            {
                _toolbar.IsVisible = ShowToolbar;
                if (_boxView != null)
                {
                    if (EnableLiquidGlassEffect)
                    {
                        _mainGrid.Margin = new Thickness(12, 16, 12, 12);
                        _toolbar.Margin = new Thickness(0, 0, 0, 12);
                        _boxView.Margin = (_boxView.BackgroundColor == Colors.Transparent || _boxView.HeightRequest == 0) ? new Thickness(0) : new Thickness(0, 0, 0, 12);
                    }
                    else
                    {
                        _mainGrid.Margin = new Thickness(0);
                        _toolbar.Margin = new Thickness(0);
                        _boxView.Margin = new Thickness(0);
                    }

                    _boxView.HeightRequest = ShowToolbar ? BorderThickness : 0;
                }
            }

            Grid.SetRow(_toolbar, isToolbarTop ? 0 : 2);
            Grid.SetRow(_boxView, 1);

            if (_webView != null)
            {
                Grid.SetRow(_webView, isToolbarTop ? 2 : 0);
            }
        }

        private async void OnContentChanged(object _, ContentChangedEventArgs e)
        {
            if (e.Message == null)
            {
                return;
            }

            if (_manager != null)
            {
                var newText = await _manager.GetRawString();
                this.UpdateEditorContentHeight();
                if (newText != null && newText != Text)
                {
                    _isTextInternallyUpdated = true;
                    SetValue(TextProperty, newText);
                    this.UpdateTextChangeArgs(this.Text);
                    TextChanged?.Invoke(this, textchangedEventArgs);
                }

                var htmlText = await GetHtmlText();
                if (this.isInitialPropertiesApplied && htmlText != HtmlText)
                {
                    _isHtmlTextInternallyUpdated = true;
                    SetValue(HtmlTextProperty, htmlText);
                }


                if (e.ActionType == ActionType.PasteOperation)
                {
                    _ = Task.Run(async () =>
                    {
                        await Task.Delay(100);

                        if (_toolbar != null)
                        {
                            await _toolbar.HandlePasteOperationAsync();
                        }
                    });
                }
            }
        }

        private void UpdateEditorContentHeight()
        {
            if (EnableAutoSize)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (_manager != null && _manager.JavaScriptBridge != null)
                    {
                        var currentHeightString = await _manager.JavaScriptBridge.ExecuteScriptAsync("window.getCurrentHeight ? window.getCurrentHeight() : 0");
                        if (this.previousHeight != currentHeightString && currentHeightString != null)
                        {
                            this.previousHeight = currentHeightString;
                            double.TryParse(currentHeightString.ToString(), out var currentHeight);
                            SetEditorHeight(currentHeight);
                        }
                    }
                });
            }
        }

        private void UpdateBorderStrokeThickness()
        {
            if (_boxView != null)
            {
                _boxView.HeightRequest = ShowToolbar ? BorderThickness : 0;
            }

            if (_mainBorder == null)
            {
                return;
            }

            var normalizedThickness = Math.Max(0, BorderThickness);
            _mainBorder.StrokeThickness = normalizedThickness;
            _mainBorder.StrokeShape = EnableLiquidGlassEffect ? new RoundRectangle { CornerRadius = EditorCornerRadius } : new Microsoft.Maui.Controls.Shapes.Rectangle();
        }

        private void UpdateBorderColor()
        {
            if (_boxView != null)
            {
                _boxView.BackgroundColor = BorderColor;
            }

            if (_mainBorder != null)
            {
                _mainBorder.Stroke = BorderColor;
            }
        }

        private void ConnectSelectionManager()
        {
            if (_selectionManager != null)
            {
                if (_manager?.JavaScriptBridge != null)
                {
                    _selectionManager.SetJavaScriptBridge(_manager.JavaScriptBridge);
                    _selectionManager.SelectionChanged += OnSelectionChanged;
                }
            }
        }

        private void ConnectHistoryManager()
        {
            if (_batchedHistoryManager == null || _manager?.JavaScriptBridge == null)
            {
                return;
            }

            _batchedHistoryManager.StateChanged += OnHistoryStateChanged;
            _manager.JavaScriptBridge.HistoryActionRequested += OnHistoryActionRequested;
            _manager.JavaScriptBridge.UndoRequested += OnUndoRequested;
            _manager.JavaScriptBridge.RedoRequested += OnRedoRequested;
            _manager.JavaScriptBridge.ListFormatChanged += OnJavaScriptListFormatChanged;
        }

        private void ConnectFormattingManager()
        {
            if (_manager?.JavaScriptBridge != null)
            {
                _formattingManager = new FormattingManager(_manager.JavaScriptBridge);
                _formattingManager.FormatChanged += OnFormatChanged;
                _manager.JavaScriptBridge.FormatChanged += OnJavaScriptFormatChanged;
                _manager.JavaScriptBridge.SelectionChanged += OnJavaScriptSelectionChanged;
                _manager.JavaScriptBridge.ContentChanged += OnContentChanged;
                _manager.JavaScriptBridge.MessageReceived += OnJavaScriptFocusMessageReceived;
            }
        }

        private void OnJavaScriptFocusMessageReceived(object? sender, JavaScriptMessageEventArgs e)
        {
            using var jsonDoc = JsonDocument.Parse(e.Message);
            var root = jsonDoc.RootElement;

            if (root.TryGetProperty("type", out var typeElement) &&
                typeElement.GetString() == "editorFocused" &&
                root.TryGetProperty("data", out var dataElement))
            {
                bool isFocused = dataElement.GetBoolean();
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var eventArgs = new FocusEventArgs(this, isFocused);
                    if (isFocused)
                    {
                        OnWebViewFocused(this, eventArgs);
                    }
                    else
                    {
                        OnWebViewUnfocused(this, eventArgs);
                    }
                });
            }
        }

        private void ConnectFontManager()
        {
            if (_manager?.JavaScriptBridge != null)
            {
                _fontManager = new FontManager(_manager.JavaScriptBridge);
                _fontManager.FontChanged += OnFontChanged;
            }
        }

        private void ConnectParagraphManager()
        {
            if (_manager?.JavaScriptBridge != null)
            {
                _paragraphManager = new ParagraphManager(_manager.JavaScriptBridge);
                _paragraphManager.ParagraphFormatChanged += OnParagraphFormatChanged;
            }
        }

        private void ConnectCodeBlockManager()
        {
            if (_manager == null || _manager.JavaScriptBridge == null)
            {
                return;
            }

            _codeBlockManager = new CodeBlockManager(_manager.JavaScriptBridge);
        }

        /// <summary>
        /// Inserts a code block at the current selection
        /// </summary>
        /// <param name="language">Optional programming language for syntax highlighting context</param>
        /// <returns>A task that represents the asynchronous operation</returns>
        internal async Task InsertCodeBlockAsync(string language)
        {
            if (_codeBlockManager != null)
            {
                await _codeBlockManager.InsertCodeBlockAsync(language);
            }
            else
            {
                // Fallback - treat as preformatted block
                if (_headingManager != null)
                {
                    await _headingManager.FormatCodeBlockAsync();
                }
            }
        }

        private void OnJavaScriptFormatChanged(object? sender, RichTextEditorFormatChangedEventArgs e)
        {
            if (e.NewFormat != null)
            {
                // Use the block formatting when available; otherwise query the code block state from the web view
                if (e.NewFormat.BlockFormatting != null)
                {
                    var isCodeBlock = e.NewFormat.BlockFormatting.IsCodeBlock;
                    this._toolbar?.HandleCodeBlockStatus(isCodeBlock);
                }
                else
                {
                    _ = HandleCodeBlockFallbackAsync();
                }

                this._toolbar?.UpdateToolbarState(e.NewFormat);

                e.OldFormat = previousFormat;
                if (!this.IsFormatEqual(previousFormat, e.NewFormat))
                {
                    previousFormat = e.NewFormat;
                    this.FormatChanged?.Invoke(this, e);
                }
            }
        }

        private async Task HandleCodeBlockFallbackAsync()
        {
            if (_manager?.JavaScriptBridge == null) return;

            var result = await _manager.JavaScriptBridge.ExecuteScriptAsync("isInCodeBlock()");
            bool isInCodeBlock = result == "true";
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _toolbar?.HandleCodeBlockStatus(isInCodeBlock);
                _toolbar?.UpdateCodeBlockButtonState(isInCodeBlock);
            });
        }

        private void OnJavaScriptSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            this.SelectionChanged?.Invoke(this, e);
        }

        private void OnHistoryActionRequested(object? sender, HistoryActionEventArgs e)
        {
            _batchedHistoryManager?.RecordAction(e.Action);
        }

        private void OnUndoRequested(object? sender, EventArgs e)
        {
            this.Undo();
        }

        private void OnRedoRequested(object? sender, EventArgs e)
        {
            this.Redo();
        }

        private void OnJavaScriptListFormatChanged(object? sender, ListFormattingStatus listStatus)
        {
            if (_listManager != null)
            {
                _listManager.OnListFormatChanged(listStatus);
            }
        }

        private void OnHistoryStateChanged(object? sender, EventArgs e)
        {
            if (_batchedHistoryManager != null)
            {
                this.CanUndo = _batchedHistoryManager.CanUndo;
                this.CanRedo = _batchedHistoryManager.CanRedo;
            }

            if (this._toolbar != null)
            {
                _toolbar?.UpdateHistoryState(CanUndo, CanRedo);
            }

            this.OnHistoryStateChanged();
        }

        private void OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            _ = Task.Run(async () =>
            {
                if (_formattingManager != null)
                {
                    RichTextEditorFormatType formatStatus = await _formattingManager.GetFormattingStatusAsync();

                    if (_headingManager != null && formatStatus.BlockFormatting == null)
                    {
                        var blockFormat = await _headingManager.GetCurrentBlockFormatAsync();
                        formatStatus.BlockFormatting = blockFormat;
                    }

                    MainThread.BeginInvokeOnMainThread(() => this._toolbar?.UpdateToolbarState(formatStatus));
                }
            });

            this.SelectionChanged?.Invoke(this, e);
        }

        internal virtual void OnUndoPerformed(EditorActionEventArgs e)
        {
            this.UndoPerformed?.Invoke(this, e);
        }

        internal virtual void OnRedoPerformed(EditorActionEventArgs e)
        {
            this.RedoPerformed?.Invoke(this, e);
        }

        protected virtual void OnHistoryStateChanged()
        {
            this.HistoryStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnFormatChanged(object? sender, RichTextEditorFormatChangedEventArgs e)
        {
            if (e.NewFormat != null)
            {
                var isCodeBlock = e.NewFormat.BlockFormatting?.IsCodeBlock ?? false;

                if (this._toolbar != null)
                {
                    this._toolbar.HandleCodeBlockStatus(isCodeBlock);
                }

                this._toolbar?.UpdateToolbarState(e.NewFormat);

                e.OldFormat = previousFormat;

                if (!(this.IsFormatEqual(previousFormat, e.NewFormat)))
                {
                    previousFormat = e.NewFormat;
                    if (this._toolbar != null)
                    {
                        this._toolbar.UpdateToolbarState(e.NewFormat);
                    }

                    this.FormatChanged?.Invoke(this, e);
                }
            }
        }

        private bool IsFormatEqual(RichTextEditorFormatType oldFormat, RichTextEditorFormatType newFormat)
        {
            if (oldFormat == null)
            {
                return false;
            }

            return oldFormat.Equals(newFormat);
        }

        private void OnFontChanged(object? sender, FontChangedEventArgs e)
        {
            _ = Task.Run(async () =>
            {
                if (_formattingManager != null)
                {
                    RichTextEditorFormatType formatStatus = await _formattingManager.GetFormattingStatusAsync();

                    if (_headingManager != null && formatStatus.BlockFormatting == null)
                    {
                        var blockFormat = await _headingManager.GetCurrentBlockFormatAsync();
                        formatStatus.BlockFormatting = blockFormat;
                    }

                    MainThread.BeginInvokeOnMainThread(() => this._toolbar?.UpdateToolbarState(formatStatus));
                }
            });
        }

        private void OnParagraphFormatChanged(object? sender, ParagraphFormattingStatus e)
        {
            _ = Task.Run(async () =>
            {
                if (_formattingManager != null)
                {
                    RichTextEditorFormatType formatStatus = await _formattingManager.GetFormattingStatusAsync();
                    formatStatus.ParagraphFormatting = e;
                    if (_headingManager != null)
                    {
                        var blockFormat = await _headingManager.GetCurrentBlockFormatAsync();
                        formatStatus.BlockFormatting = blockFormat;
                    }
                    MainThread.BeginInvokeOnMainThread(() => this._toolbar?.UpdateToolbarState(formatStatus));
                }
            });
        }

        private void UpdateToolbarItems(object oldValue, object newValue)
        {
            if (newValue is not RichTextEditorToolBarItemCollection toolbarItems || this._toolbar == null || this._toolbar._primaryToolbar == null)
            {
                return;
            }

            if (oldValue is INotifyCollectionChanged observableCollection)
            {
                observableCollection.CollectionChanged -= OnToolbarItemsCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newObservableCollection)
            {
                newObservableCollection.CollectionChanged += OnToolbarItemsCollectionChanged;
            }

            _toolbar?._primaryToolbar?.Items?.Clear();
            _canClearDefaultToolbarItems = false;

            if (toolbarItems.Count > 0)
            {
                _toolbarItems = [];
                int index = 0;
                foreach (RichTextToolbarItem item in toolbarItems)
                {
                    BaseToolbarItem toolbarItem;

                    if (item.Type == RichTextToolbarOptions.Separator)
                    {
                        toolbarItem = _toolbar?.GetSeparatorItem();
                    }
                    else
                    {
                        toolbarItem = _toolbar?.CreateToolbarItem(item.Type);
                    }

                    if (toolbarItem != null)
                    {
                        _toolbarItems.Add(toolbarItem);
                    }

                    index++;
                }

                if (this._toolbar != null && this._toolbar._primaryToolbar != null)
                {
                    this._toolbar._primaryToolbar.Items = _toolbarItems;
                    this.UpdateToolbarAppearance();
                }
            }
        }

        private void OnToolbarItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (this._toolbar == null)
            {
                return;
            }

            if (_canClearDefaultToolbarItems)
            {
                _toolbar?._primaryToolbar?.Items.Clear();
                _canClearDefaultToolbarItems = false;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    if (_toolbar?._primaryToolbar != null)
                    {
                        List<BaseToolbarItem> currentItems = _toolbar._primaryToolbar.Items.ToList();
                        ObservableCollection<BaseToolbarItem> updatedItems = new ObservableCollection<BaseToolbarItem>();

                        var index = e.NewStartingIndex;

                        foreach (var value in currentItems)
                        {
                            if (value != null)
                            {
                                updatedItems.Add(value);
                            }
                        }

                        foreach (var item in e.NewItems)
                        {
                            if (item is RichTextToolbarItem richTextItem)
                            {
                                if (richTextItem != null)
                                {
                                    BaseToolbarItem toolbarItem;

                                    if (richTextItem.Type == RichTextToolbarOptions.Separator)
                                    {
                                        toolbarItem = _toolbar.GetSeparatorItem();
                                    }
                                    else
                                    {
                                        toolbarItem = _toolbar.CreateToolbarItem(richTextItem.Type);
                                    }

                                    if (toolbarItem != null)
                                    {
                                        if (index < updatedItems.Count)
                                        {
                                            updatedItems.Insert(index, toolbarItem);
                                        }
                                        else if (!updatedItems.Contains(toolbarItem))
                                        {
                                            updatedItems.Add(toolbarItem);
                                        }
                                    }
                                }
                            }
                        }

                        _toolbar._primaryToolbar.Items.Clear();
                        _toolbar._primaryToolbar.Items = updatedItems;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    if (_toolbar?._primaryToolbar != null)
                    {
                        int index = e.OldStartingIndex;
                        foreach (var item in e.OldItems)
                        {
                            if (item is RichTextToolbarItem)
                            {
                                _toolbar._primaryToolbar.Items.RemoveAt(index);
                            }
                            index++;
                        }

                        List<BaseToolbarItem> currentItems = _toolbar._primaryToolbar.Items.ToList();
                        ObservableCollection<BaseToolbarItem> updatedItems = new ObservableCollection<BaseToolbarItem>();

                        foreach (var value in currentItems)
                        {
                            if (value != null)
                            {
                                updatedItems.Add(value);
                            }
                        }

                        _toolbar._primaryToolbar.Items.Clear();

                        _toolbar._primaryToolbar.Items = updatedItems;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _toolbar?._primaryToolbar?.Items.Clear();
            }

            this.UpdateToolbarAppearance();
        }

        private void UpdateToolbarItemAppearance(SfToolbarItem sfToolbarItem)
        {
            if (sfToolbarItem.Icon != null)
            {
                if (Application.Current != null)
                {
                    var resourceDictionary = Application.Current.Resources.MergedDictionaries;
                    if (resourceDictionary != null)
                    {
                        var theme = resourceDictionary.OfType<SyncfusionThemeResourceDictionary>().FirstOrDefault();

                        if (theme != null)
                        {
                            sfToolbarItem.DisabledTextColor = this.ToolbarSettings.DisabledIconColor.WithAlpha(this.iconAlpha);

                        }
                        else
                        {
                            sfToolbarItem.DisabledTextColor = this.ToolbarSettings.TextColor.WithAlpha(this.iconAlpha);
                        }
                    }

                }

                sfToolbarItem.Icon.Color = this.ToolbarSettings.TextColor;
            }

            if (sfToolbarItem.DefaultView is DefaultToolbarItemView toolbarItemView)
            {
                var effectView = toolbarItemView.EffectsView;
                if (effectView != null)
                {
                    effectView.RippleAnimationDuration = 300d;
                    effectView.RippleBackground = this.ToolbarSettings.SelectionColor;
                }
            }

            View view = sfToolbarItem.View;

            if (view is TouchManager touchManager)
            {
                this.UpdateTouchManagerContent(touchManager);

                touchManager.SelectionBackground = this.ToolbarSettings.SelectionColor;
                touchManager.HighlightBackground = this.ToolbarSettings.HoverIconColor;
                touchManager.RippleBackground = this.ToolbarSettings.SelectionColor;
            }
            else if (view is Border border && border.Content is TouchManager touchManager1)
            {
                if (touchManager1.Content is SfComboBox comboBox)
                {
                    this.UpdateComboBoxColor(comboBox);
                }

                touchManager1.SelectionBackground = this.ToolbarSettings.SelectionColor;
                touchManager1.HighlightBackground = this.ToolbarSettings.HoverIconColor;
                touchManager1.RippleBackground = this.ToolbarSettings.SelectionColor;
            }
            else if (view is SfColorPicker colorPicker)
            {
                colorPicker.SelectedColorButtonHovered = this.ToolbarSettings.HoverIconColor;
                colorPicker.DropDownButtonHovered = this.ToolbarSettings.HoverIconColor;

                colorPicker.SelectedColorButtonPressed = this.ToolbarSettings.SelectionColor;
                colorPicker.DropDownButtonPressed = this.ToolbarSettings.SelectionColor;
            }
        }

        private void UpdateTouchManagerContent(TouchManager customView)
        {
            var view = customView.Content;

            if (view is Label label)
            {
                label.TextColor = this.ToolbarSettings.TextColor;
                label.BackgroundColor = this.ToolbarSettings.BackgroundColor;
            }
            else if (view is SfComboBox comboBox)
            {
                this.UpdateComboBoxColor(comboBox);
            }
            else if (view is Grid grid)
            {
                this.UpdateLabelColors(grid.Children);
                grid.BackgroundColor = this.ToolbarSettings.BackgroundColor;
            }
        }

        private void UpdateComboBoxColor(SfComboBox combobox)
        {
            if (combobox.CustomView is HorizontalStackLayout stackLayout)
            {
                this.UpdateLabelColors(stackLayout.Children);
                this.UpdateLabelBackgroundColors(stackLayout.Children);
                stackLayout.BackgroundColor = this.ToolbarSettings.BackgroundColor;
            }

            var selectionColor = this.ToolbarSettings.SelectionColor;
            combobox.SelectedDropDownItemBackground = selectionColor.WithAlpha(0.15f);
            combobox.MouseHoverColor = this.ToolbarSettings.HoverBackground;
        }

        private void UpdateToolbarItemAutomationId(SfToolbarItem sfToolbarItem)
        {
            var view = sfToolbarItem.View;

            if (view is TouchManager touchview)
            {
                if (touchview.Content is StackLayout stackLayout)
                {
                    this.UpdateLabelId(stackLayout.Children, sfToolbarItem.Name);
                }
                else if (touchview.Content is SfComboBox combobox)
                {
                    if (combobox.CustomView is Border border && border.Content is HorizontalStackLayout stackLayout1)
                    {
                        this.UpdateLabelId(stackLayout1.Children, sfToolbarItem.Name);
                    }
                }
                else if (touchview.Content is Grid grid)
                {
                    this.UpdateLabelId(grid.Children, sfToolbarItem.Name);
                }
            }
        }

        private void UpdateLabelColors(IEnumerable<IView> children)
        {
            foreach (var child in children)
            {
                if (child is Label label)
                {
                    label.TextColor = this.ToolbarSettings.TextColor;
                }
            }
        }

        private void UpdateLabelBackgroundColors(IEnumerable<IView> children)
        {
            foreach (var child in children)
            {
                if (child is Label label)
                {
                    label.Background = this.ToolbarSettings.BackgroundColor;
                }
            }
        }

        private void UpdateLabelId(IEnumerable<IView> children, string itemName)
        {
            if (string.IsNullOrEmpty(this.AutomationId))
                return;

            foreach (var child in children)
            {
                if (child is Label label)
                {
                    if (label.Text.Equals("\uE705"))
                    {
                        label.AutomationId = $"{this.AutomationId}_toolbar_{itemName}_dropdownbtn";
                        return;
                    }

                    label.AutomationId = $"{this.AutomationId}_toolbar_{itemName}";
                }
            }
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                string newText = newValue as string ?? string.Empty;
                //// Set text via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager != null && editor._isInitialized)
                    {
                        if (!editor._isTextInternallyUpdated)
                        {
                            await editor._manager.UpdateHtmlContentAsync(newText, false, editor.DefaultFontSize);
                        }

                        editor._isTextInternallyUpdated = false;
                    }
                });
            }
        }

        private static async void OnHtmlTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                string newHtml = newValue as string ?? string.Empty;

                // Input size validation
                if (newHtml.Length > 10000000) // 10MB limit
                    return;

                if (editor._manager != null && editor._isInitialized)
                {
                    if (!editor._isHtmlTextInternallyUpdated)
                    {
                        await editor._manager.UpdateHtmlContentAsync(newHtml, true, editor.DefaultFontSize);
                    }

                    editor._isHtmlTextInternallyUpdated = false;

                    var newText = await editor._manager.GetRawString();
                    if (newText != null && newText != editor.Text)
                    {
                        editor._isTextInternallyUpdated = true;
                        editor.SetValue(TextProperty, newText);
                    }
                }
            }
        }

        private void UpdateTextChangeArgs(string newText)
        {
            textchangedEventArgs.OldText = textchangedEventArgs.NewText;
            textchangedEventArgs.NewText = newText;
        }

        private static void OnShowToolbarChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateLayout();
            }
        }

        private static void OnToolbarPositionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateLayout();
            }
        }

        private static void OnToolbarItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateToolbarItems(oldValue, newValue);
            }
        }

        private static void OnToolbarSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor)
            {
                if (oldValue is RichTextEditorToolbarSettings toolbarSettings)
                {
                    BindableObject.SetInheritedBindingContext(toolbarSettings, null);
                    toolbarSettings.Parent = null;
                }
            }

            if (bindable is SfRichTextEditor editor)
            {
                if (newValue is RichTextEditorToolbarSettings newToolbarSettings)
                {
                    newToolbarSettings.Parent = editor;
                    BindableObject.SetInheritedBindingContext(newToolbarSettings, editor.BindingContext);
                    editor.UpdateToolbarAppearance();
                }
            }
        }

        /// <summary>
        /// Handles the ReadOnly property change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the ReadOnly property.</param>
        /// <param name="newValue">New value of the ReadOnly property.</param>
        private static void OnReadOnlyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                var readOnly = (bool)newValue;

                if (editor._toolbar != null)
                {
                    editor._toolbar.UpdateReadOnlyState(readOnly);
                }

                //// Set read-only state via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager != null)
                    {
                        await editor._manager.UpdateReadOnlyStateAsync(readOnly);
                    }
                });
            }
        }

        private static void OnPlaceholderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                string placeholder = newValue as string ?? string.Empty;
                //// Update placeholder via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null && !string.IsNullOrEmpty(placeholder))
                    {
                        var escapedPlaceholder = placeholder.Replace("'", "\\'");
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync(FormattableString.Invariant($"setPlaceholderWithFontTag('{escapedPlaceholder}', {editor.PlaceholderFontSize});"));
                    }
                });
            }
        }

        /// <summary>
        /// Handles the PlaceholderColorProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the PlaceholderColorProperty.</param>
        /// <param name="newValue">New value of the the PlaceholderColorProperty.</param>
        private static void OnPlaceholderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                Color color = (Color)newValue;
                string colorString = ColorUtilities.ToRgbaString(color);
                //// Update placeholder via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null)
                    {
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('placeholder').style.color = '{colorString}';");
                    }
                });
            }
        }

        /// <summary>
        /// Handles the PlaceholderFontFamilyProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the PlaceholderFontFamilyProperty.</param>
        /// <param name="newValue">New value of the the PlaceholderFontFamilyProperty.</param>
        private static void OnPlaceholderFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                string? fontFamily = newValue as string;
                if (string.IsNullOrEmpty(fontFamily))
                {
                    return;
                }

                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null)
                    {
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('placeholder').style.fontFamily = '{fontFamily}';");
                    }
                });
            }
        }

        /// <summary>
        /// Handles the PlaceholderFontSizeProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the PlaceholderFontSizeProperty.</param>
        /// <param name="newValue">New value of the the PlaceholderFontSizeProperty.</param>
        private static void OnPlaceholderFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                double fontSize = (double)newValue;
                editor.SetValue(PlaceholderFontSizeProperty, fontSize);

                //// Update placeholder via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null && !string.IsNullOrEmpty(editor.Placeholder))
                    {
                        string placeholder = editor.Placeholder;
                        var escapedPlaceholder = placeholder.Replace("'", "\\'");
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync(FormattableString.Invariant($"setPlaceholderWithFontTag('{escapedPlaceholder}', {fontSize});"));
                    }
                });
            }
        }

        /// <summary>
        /// Handles the DefaultTextColorProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the DefaultTextColorProperty.</param>
        /// <param name="newValue">New value of the the DefaultTextColorProperty.</param>
        private static void OnDefaultTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                Color color = (Color)newValue;
                string colorString = ColorUtilities.ToRgbaString(color);
                //// Update editor text color via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null)
                    {
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('editor').style.color = '{colorString}';");
                    }
                });
            }
        }

        /// <summary>
        /// Handles the IsFocusedProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the IsFocused.</param>
        /// <param name="newValue">New value of the IsFocused.</param>
        private static void OnIsFocusedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                if (editor._isInitialized && newValue is bool focused)
                {
                    if (focused)
                    {
                        editor.Focus();
                    }
                    else
                    {
                        editor.Unfocus();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the WordWrapProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the WordWrap.</param>
        /// <param name="newValue">New value of the WordWrap.</param>
        private static void OnWordWrapChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                var wordWrapMode = (bool)newValue;
                //// Update text via JavaScript
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null)
                    {
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.wordWrap = 'break-word';");

                        if (wordWrapMode)
                        {
                            await editor._manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.wordBreak = 'break-all';");
                            await editor._manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.overflowWrap = 'break-word';");
                        }
                        else
                        {
                            await editor._manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.wordBreak = 'normal';");
                            await editor._manager.JavaScriptBridge.ExecuteScriptAsync("document.getElementById('editor').style.overflowWrap = 'normal';");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Handles the DefaultFontFamilyListProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the DefaultFontFamilyListProperty.</param>
        /// <param name="newValue">New value of the the DefaultFontFamilyListProperty.</param>
        private static void OnDefaultFontFamilyListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                IList<RichTextEditorFontStyle> fontList = (IList<RichTextEditorFontStyle>)newValue;

                editor._toolbar?.UpdateFontFamilySource(fontList);

                if (editor._isInitialized)
                {
                    editor.LoadFontFamilies();
                }
            }
        }

        /// <summary>
        /// Handles the CodeBlockLanguagesProperty change to update available programming languages in code block selection.
        /// </summary>
        /// <param name="bindable">The bindable object that triggered the change event.</param>
        /// <param name="oldValue">The previous language list before the change.</param>
        /// <param name="newValue">The new language list that was applied.</param>
        private static void OnCodeBlockLanguagesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._toolbar != null)
            {
                // Simply update the toolbar's language list
                editor._toolbar.UpdateCodeBlockLanguageList();
            }
        }

        /// <summary>
        /// Handles the DefaultFontFamilyProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the DefaultFontFamilyProperty.</param>
        /// <param name="newValue">New value of the the DefaultFontFamilyProperty.</param>
        private static void OnDefaultFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                string fontFamily = newValue as string ?? "Arial";
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null)
                    {
                        await editor._manager.JavaScriptBridge.SetDefaultFontFamilyAsync(fontFamily);
                    }
                });
            }
        }

        /// <summary>
        /// Handles the DefaultFontSizeProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the DefaultFontSizeProperty.</param>
        /// <param name="newValue">New value of the the DefaultFontSizeProperty.</param>
        private static void OnDefaultFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                double fontSize = (double)newValue;
                _ = Task.Run(async () =>
                {
                    if (editor._manager?.JavaScriptBridge != null)
                    {
                        await editor._manager.JavaScriptBridge.SetDefaultFontSizeAsync(FormattableString.Invariant($"{fontSize}px"));
                    }
                });
            }
        }

        /// <summary>
        /// Handles the EnterKeyBehaviorProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the EnterKeyBehaviorProperty.</param>
        /// <param name="newValue">New value of the the EnterKeyBehaviorProperty.</param>
        private static void OnEnterKeyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._isInitialized)
            {
                var enterKeyMode = (RichTextEditorEnterKeyBehavior)newValue;

                _ = Task.Run(async () =>
                {
                    if (editor._formattingManager != null)
                    {
                        await editor._formattingManager.SetEnterKeyModeAsync(enterKeyMode);
                    }
                });
            }
        }

        /// <summary>
        /// Handles the OnEditorBackgroundColorChanged change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the OnEditorBackgroundColorChanged.</param>
        /// <param name="newValue">New value of the the OnEditorBackgroundColorChanged.</param>
        private static void OnEditorBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateEditorBackground();
            }
        }

        private static void OnUseHybridWebViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfRichTextEditor editor)
            {
                return;
            }

            // Only switch modes if the value actually changed
            if (oldValue is bool oldMode && newValue is bool newMode && oldMode != newMode)
            {
                editor.SwitchWebModeAsync(newMode);
            }
        }

        private static void OnLiquidGlassEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfRichTextEditor editor)
            {
                return;
            }

            editor._toolbar?.ApplyComboBoxLiquidGlass((bool)newValue);
            editor._toolbar?.BindEnableLiquidGlassEffect(editor);
            editor.UpdateBorderColor();
            editor.UpdateBorderStrokeThickness();
            editor.UpdateLayout();
        }

        private async void UpdateEditorBackground()
        {
            if (_webView == null)
            {
                return;
            }

            UpdateBackgroundColor(this.EditorBackgroundColor);
            UpdateWebViewBackgroundColor(_webView, this.EditorBackgroundColor);
            var backgroundColorString = ColorUtilities.ToRgbaString(this.EditorBackgroundColor);

            //// Update text via JavaScript
            if (_manager != null && _manager.JavaScriptBridge != null)
            {
                await _manager.JavaScriptBridge.ExecuteScriptAsync($"document.getElementById('editor').style.backgroundColor  = '{backgroundColorString}';");
            }
        }

        private void UpdateBackgroundColor(object newValue)
        {
            if (this._webView == null)
            {
                return;
            }

#if __IOS__ || __MACCATALYST__
            // The colour is put on again whenever the web view gets a new handler. The handler is
            // hooked on this web view alone, removed before it is added, so nothing app-wide keeps
            // the editor and a colour change adds no second one.
            this._webView.HandlerChanged -= OnWebViewHandlerChanged;
            this._webView.HandlerChanged += OnWebViewHandlerChanged;
#endif
        }

        private void OnWebViewHandlerChanged(object? sender, EventArgs e)
        {
            if (sender is WebView webView && webView == this._webView)
            {
                UpdateWebViewBackgroundColor(webView, this.EditorBackgroundColor);
            }
        }

        private void UpdateWebViewBackgroundColor(View webView, object newValue)
        {
#if __IOS__ || __MACCATALYST__
            if ((webView.Handler as IElementHandler)?.PlatformView is WebKit.WKWebView platformWebView)
            {
                platformWebView.BackgroundColor = ColorUtilities.ToUIColor((Color)newValue);
                platformWebView.Opaque = false;
            }
#endif
        }

        /// <summary>
        /// Handles the MaxHistorySizeProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the MaxHistorySizeProperty.</param>
        /// <param name="newValue">New value of the the MaxHistorySizeProperty.</param>
        private static void OnMaxHistorySizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._batchedHistoryManager != null)
            {
                editor._batchedHistoryManager.MaxHistorySize = (int)newValue;
            }
        }

        /// <summary>
        /// Handles the BatchTimeWindowProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the BatchTimeWindowProperty.</param>
        /// <param name="newValue">New value of the the BatchTimeWindowProperty.</param>
        private static void OnBatchTimeWindowChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._batchedHistoryManager != null)
            {
                editor._batchedHistoryManager.BatchTimeWindow = (TimeSpan)newValue;
            }
        }

        /// <summary>
        /// Handles the BatchCommitTimeoutProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the BatchCommitTimeoutProperty.</param>
        /// <param name="newValue">New value of the the BatchCommitTimeoutProperty.</param>
        private static void OnBatchCommitTimeoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._batchedHistoryManager != null)
            {
                editor._batchedHistoryManager.BatchCommitTimeout = (TimeSpan)newValue;
            }
        }

        /// <summary>
        /// Handles the EnableBatchingProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the EnableBatchingProperty.</param>
        /// <param name="newValue">New value of the the EnableBatchingProperty.</param>
        private static void OnEnableBatchingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor && editor._batchedHistoryManager != null)
            {
                editor._batchedHistoryManager.EnableBatching = (bool)newValue;
            }
        }

        /// <summary>
        /// Handles the BorderColorProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the BorderColorProperty.</param>
        /// <param name="newValue">New value of the the BorderColorProperty.</param>
        private static void OnBorderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateBorderColor();
            }
        }

        /// <summary>
        /// Handles the FontStyleBorderProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the FontStyleBorderProperty.</param>
        /// <param name="newValue">New value of the the FontStyleBorderProperty.</param>
        private static void OnFontStyleBorderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateToolbarItemBorder();
            }
        }

        private void UpdateToolbarItemBorder()
        {
            var fontFamilyToolbarItems = _toolbar?._primaryToolbar?.Items.OfType<SfToolbarItem>().Where(item => item.Name.Contains("Font")).ToList();
            if (fontFamilyToolbarItems != null)
            {
                foreach (var sfToolbarItem in fontFamilyToolbarItems)
                {
                    if (sfToolbarItem.View is TouchManager touchManager && touchManager.Content is SfComboBox combobox)
                    {
                        if (combobox.CustomView is Border border)
                        {
                            border.Stroke = BorderColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the BorderThicknessProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the BorderThicknessProperty.</param>
        /// <param name="newValue">New value of the the BorderThicknessProperty.</param>
        private static void OnBorderThicknessChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                editor.UpdateBorderStrokeThickness();
            }
        }

        /// <summary>
        /// Handles the QuotationColorProperty change.
        /// </summary>
        /// <param name="bindable">
        /// Bindable object. Used to access the instance of the view that uses the attached property.
        /// </param>
        /// <param name="oldValue">Old value of the QuotationColorProperty.</param>
        /// <param name="newValue">New value of the the QuotationColorProperty.</param>
        private static void OnQuotationColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfRichTextEditor editor)
            {
                if (Application.Current != null)
                {
                    var resourceDictionary = Application.Current.Resources.MergedDictionaries;
                    if (resourceDictionary != null)
                    {
                        var theme = resourceDictionary.OfType<SyncfusionThemeResourceDictionary>().FirstOrDefault();
                        if (theme != null)
                        {
                            if (theme.VisualTheme == SfVisuals.MaterialDark)
                            {
                                editor.currentTheme = "dark";
                            }
                            else
                            {
                                editor.currentTheme = "light";
                            }
                        }
                    }
                }

                if (editor._manager != null && editor._manager.JavaScriptBridge != null && !string.IsNullOrEmpty(editor.currentTheme))
                {
                    // Apply theme change to code blocks and blockquotes
                    _ = Task.Run(async () =>
                    {
                        await editor._manager.JavaScriptBridge.ExecuteScriptAsync($"changeQuotationAndCodeBlockStyleTheme('{editor.currentTheme}');");
                    });
                }
            }
        }

        private async void LoadFontFamily(string name, string displayName)
        {
            Stream? fontfamilystream = EmbeddedResourceHelper.GetFontStream(name);
            if (fontfamilystream == null)
            {
                return;
            }

            using var memoryStream = new MemoryStream();
            await fontfamilystream.CopyToAsync(memoryStream);
            var base64String = Convert.ToBase64String(memoryStream.ToArray());
            //// Load font into document
            var fontfamilyjs = $"loadFontToDocument('{displayName}', '{base64String}');";
            if (fontfamilystream != null && _manager != null && _manager.JavaScriptBridge != null)
            {
                await _manager.JavaScriptBridge.ExecuteScriptAsync(fontfamilyjs);
            }
        }

        private void LoadFontFamilies()
        {
            if (_manager == null)
            {
                return;
            }

            foreach (var fontstyle in this.FontFamilies)
            {
                if (fontstyle != null && !string.IsNullOrEmpty(fontstyle.FontFileName) && !string.IsNullOrEmpty(fontstyle.DisplayText))
                {
                    LoadFontFamily(fontstyle.FontFileName, fontstyle.DisplayText);
                }
            }
        }

        private static List<Color> GetPaletteColorList()
        {
            return new List<Color>
            {
                Color.FromArgb("#FF000000"),
                Color.FromArgb("#FFFF0000"),
                Color.FromArgb("#FFFF0066"),
                Color.FromArgb("#FF9933CC"),
                Color.FromArgb("#FF6666FF"),
                Color.FromArgb("#FF3399FF"),
                Color.FromArgb("#FF33CCFF"),
                Color.FromArgb("#FF00CC99"),
                Color.FromArgb("#FFFFFF00"),
                Color.FromArgb("#FFFFFF99")
            };
        }

        private async Task<bool> RestoreEditorStateAsync(string content, int cursorPosition)
        {
            if (_manager?.JavaScriptBridge != null)
            {
                return await _manager.JavaScriptBridge.RestoreEditorStateAsync(content, cursorPosition);
            }

            return false;
        }

        private async void SwitchWebModeAsync(bool newMode)
        {
            DetachWebViewEvents();
            RemoveWebView();
            DisposeExistingInstance();
            _isInitialized = false;
            InitializeWebView();
            if (_mainGrid != null && _webView != null)
            {
                _mainGrid.Children.Add(_webView);
                UpdateLayout();
            }
        }

        private void DisposeExistingInstance()
        {
            _webEditorView = null;
            _webView = null;
            _batchedHistoryManager = null;
            _selectionManager = null;
            _tableManager = null;
            _manager = null;
        }

        private void RemoveWebView()
        {
            if (_mainGrid != null && _webView != null)
            {
                _mainGrid.Children.Remove(_webView);
            }
        }

        private void DetachWebViewEvents()
        {
            try
            {
                if (_webView != null)
                {
                    _webView.Loaded -= OnWebViewLoaded;
                    _webView.Focused -= OnWebViewFocused;
                    _webView.Unfocused -= OnWebViewUnfocused;
                }
            }
            catch
            {
            }
        }

        internal async Task<string> GetHtmlText()
        {
            if (_manager != null)
            {
                return await _manager.GetHtmlContentAsync();
            }

            return string.Empty;
        }

        /// <summary>
        /// Focuses the editor.
        /// </summary>
        public async void Focus()
        {
            if (!_isInitialized || _isDisposed || _webView == null)
            {
                return;
            }

            if (_manager?.JavaScriptBridge != null)
            {
                try
                {
                    await Task.Delay(10);
                    await _manager.JavaScriptBridge.ExecuteScriptAsync("window.focusEditor()");
                }
                catch (Exception)
                {
                    // Focus attempt failed, continue without throwing
                }
            }
        }

        /// <summary>
        /// Toggles bold formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the selected text will be formatted with bold or removed bold formatting.
        /// If no text is selected, the formatting will be applied to the text inserted after the cursor position.
        /// If the selected text or the text before the cursor position is already bold, the bold formatting will be removed; otherwise, bold formatting will be applied.
        /// </remarks>
        public async void ToggleBold()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.FormatBoldAsync();
            }
        }

        internal async Task<bool> IsInCodeBlockAsync()
        {
            if (_manager?.JavaScriptBridge == null)
            {
                return false;
            }

            var result = await _manager.JavaScriptBridge.ExecuteScriptAsync("isInCodeBlock()");
            return result?.Trim().ToLower() == "true";
        }

        internal async Task RemoveCodeBlockAsync()
        {
            if (_codeBlockManager != null)
            {
                await _codeBlockManager.RemoveCodeBlockAsync();
            }
        }

        /// <summary>
        /// Toggles italic formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the selected text will be formatted with italic or removed italic formatting.
        /// If no text is selected, the formatting will be applied to the text inserted after the cursor position.
        /// If the selected text or the text before the cursor position is already italic, the italic formatting will be removed; otherwise, italic formatting will be applied.
        /// </remarks>
        public async void ToggleItalic()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.FormatItalicAsync();
            }
        }

        /// <summary>
        /// Toggles underline formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the selected text will be formatted with underline or removed underline formatting.
        /// If no text is selected, the formatting will be applied to the text inserted after the cursor position.
        /// If the selected text or the text before the cursor position is already underlined, the underline formatting will be removed; otherwise, underline formatting will be applied.
        /// </remarks>
        public async void ToggleUnderline()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.FormatUnderlineAsync();
            }
        }

        /// <summary>
        /// Toggles strikethrough formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the selected text will be formatted with strikethrough or removed strikethrough formatting.
        /// If no text is selected, the formatting will be applied to the text inserted after the cursor position.
        /// If the selected text or the text before the cursor position is already strikethrough, the strikethrough formatting will be removed; otherwise, strikethrough formatting will be applied.
        /// </remarks>
        public async void ToggleStrikethrough()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.FormatStrikethroughAsync();
            }
        }

        /// <summary>
        /// Toggles subscript formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the selected text will be formatted with subscript or removed subscript formatting.
        /// If no text is selected, the formatting will be applied to the text inserted after the cursor position.
        /// If the selected text or the text before the cursor position is already in subscript, the subscript formatting will be removed; otherwise, subscript formatting will be applied.
        /// </remarks>
        public async void ToggleSubscript()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.FormatSubscriptAsync();
            }
        }

        /// <summary>
        /// Toggles superscript formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the selected text will be formatted with superscript or removed superscript formatting.
        /// If no text is selected, the formatting will be applied to the text inserted after the cursor position.
        /// If the selected text or the text before the cursor position is already in superscript, the superscript formatting will be removed; otherwise, superscript formatting will be applied.
        /// </remarks>
        public async void ToggleSuperscript()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.FormatSuperscriptAsync();
            }
        }

        /// <summary>
        /// Applies a specified color to the text at the current cursor position or selected text
        /// </summary>
        /// <param name="color">The color to apply to the text in the editor, specified as maui color</param>
        public async void ApplyTextColor(Color color)
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (color != null)
            {
                if (_formattingManager != null)
                {
                    await _formattingManager.FormatTextColorAsync(color);
                }
            }
        }

        /// <summary>
        /// Applies a specified highlight color to the current text selection
        /// </summary>
        /// <param name="color">The color to apply to the text in the editor, specified as maui color</param>
        public async void ApplyHighlightColor(Color color)
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (color != null)
            {
                if (_formattingManager != null)
                {
                    await _formattingManager.FormatBackgroundColorAsync(color);
                }
            }
        }

        /// <summary>
        /// Clears formatting for selected text or at cursor position.
        /// </summary>
        /// <remarks>
        /// If text is selected, the formatting will be removed from the selected text.
        /// If no text is selected, the formatting will be removed from the text inserted after the cursor position.
        /// </remarks>
        internal async void ClearFormat()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_formattingManager != null)
            {
                await _formattingManager.RemoveFormatAsync();
            }
        }

        /// <summary>
        /// Undoes the last editing action in the RichTextEditor.
        /// </summary>
        public async void Undo()
        {
            if (_batchedHistoryManager != null)
            {
                if (!_batchedHistoryManager.CanUndo)
                {
                    return;
                }

                var batch = _batchedHistoryManager.Undo();
                if (batch != null)
                {
                    var batchAction = batch.CreateBatchAction();
                    var success = await RestoreEditorStateAsync(batchAction.BeforeContent, batchAction.BeforeCursorPosition);
                    if (success)
                    {
                        this.OnUndoPerformed(new EditorActionEventArgs(batchAction));
                        if (_manager != null && _manager.JavaScriptBridge != null)
                        {
                            await _manager.JavaScriptBridge.ExecuteScriptAsync("updateCurrentContentForUndoRedo();");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redo the last undo editing action in the RichTextEditor.
        /// </summary>
        public async void Redo()
        {
            if (_batchedHistoryManager != null)
            {
                if (!_batchedHistoryManager.CanRedo)
                {
                    return;
                }

                var batch = _batchedHistoryManager.Redo();
                if (batch != null)
                {
                    var batchAction = batch.CreateBatchAction();
                    var success = await RestoreEditorStateAsync(batchAction.AfterContent, batchAction.AfterCursorPosition);
                    if (success)
                    {
                        this.OnRedoPerformed(new EditorActionEventArgs(batchAction));
                        if (_manager != null && _manager.JavaScriptBridge != null)
                        {
                            await _manager.JavaScriptBridge.ExecuteScriptAsync("updateCurrentContentForUndoRedo();");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a specified font family to the current text selection in the RichTextEditor.
        /// </summary>
        /// <param name="fontFamily">A string representing the font family to be applied, such as 'Arial' or 'Times New Roman'</param>
        public async void ApplyFontFamily(string fontFamily)
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (!string.IsNullOrEmpty(fontFamily))
            {
                if (_fontManager != null)
                {
                    await _fontManager.SetFontFamilyAsync(fontFamily);
                }
            }
        }

        /// <summary>
        /// Applies a specified font size to the current text selection in the RichTextEditor.
        /// </summary>
        /// <param name="fontSize">A double representing the font family to be applied, such as 8, 12.</param>
        public async void ApplyFontSize(double fontSize)
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_fontManager != null)
            {
                await _fontManager.SetFontSizeAsync(fontSize);
            }
        }

        /// <summary>
        /// Aligns text to the left.
        /// </summary>
        public async void AlignLeft()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_paragraphManager != null)
            {
                await _paragraphManager.AlignLeftAsync().ContinueWith(t => true);
            }
        }

        /// <summary>
        /// Aligns text to the center.
        /// </summary>
        public async void AlignCenter()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_paragraphManager != null)
            {
                await _paragraphManager.AlignCenterAsync().ContinueWith(t => true);
            }
        }

        /// <summary>
        /// Aligns text to the right.
        /// </summary>
        public async void AlignRight()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_paragraphManager != null)
            {
                await _paragraphManager.AlignRightAsync().ContinueWith(t => true);
            }
        }

        /// <summary>
        /// Aligns text to justified.
        /// </summary>
        public async void AlignJustify()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_paragraphManager != null)
            {
                await _paragraphManager.AlignJustifyAsync().ContinueWith(t => true);
            }
        }

        /// <summary>
        /// Inserts the given image at the current cursor position.
        /// </summary>
        public async void InsertImage(RichTextEditorImageSource imageSource)
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if(imageSource != null && imageSource.Source is not null)
            {
                var width = imageSource.Width;
                var height = imageSource.Height;
                var isBase64 = imageSource.ImageFormat == RichTextEditorImageFormat.Base64;

                var stream = await ConvertImageSourceToStreamAsync(imageSource.Source);
                if (stream is not null)
                { 
                    await LoadImageToHTML(stream, isBase64, width, height);
                }
            }
        }

        /// <summary>
        /// Increases indent for selected text or at cursor position by 40px.
        /// </summary>
        public async void IncreaseIndent()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_paragraphManager != null)
            {
                await _paragraphManager.IncreaseIndentAsync().ContinueWith(t => true);
            }
        }

        /// <summary>
        /// Decreases indent for selected text or at cursor position by 40 px.
        /// </summary>
        public async void DecreaseIndent()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_paragraphManager != null)
            {
                await _paragraphManager.DecreaseIndentAsync().ContinueWith(t => true);
            }
        }

        /// <summary>
        /// Edits the hyperlink at the current cursor position with a new URL and optional new label.
        /// </summary>
        /// <remarks>
        /// Modifies an existing hyperlink by updating its URL and, if provided, its label text.
        /// Only operates if a hyperlink exists at the current cursor position.
        /// </remarks>
        /// <param name="text">The hyperlink text to match</param>
        /// <param name="oldUrl">The exisitng URL of the hyperlink to match</param>
        /// <param name="newUrl">The new URL to set for the hyperlink (null to keep existing URL)</param>
        public async void EditHyperlink(string text, string oldUrl, string newUrl)
        {
            if (!_isInitialized || _isDisposed || _hyperlinkManager == null)
            {
                return;
            }

            await EditHyperlinkAsync(text, newUrl, oldUrl, null);
        }

        /// <summary>
        /// Inserts a hyperlink at the current cursor location with the specified display text and URL.
        /// </summary>
        /// <remarks>
        /// This method is similar to <see cref="InsertHyperlinkAsync(string, string?, string?)"/> 
        /// </remarks>
        /// <param name="displayText">The text to Show.</param>
        /// <param name="url">The URL of the hyperlink.</param>
        public async void InsertHyperlink(string displayText, string url)
        {
            if (!_isInitialized || _isDisposed || _hyperlinkManager == null)
            {
                return;
            }

            await _hyperlinkManager.InsertHyperlinkAsync(url, displayText, null);
        }

        /// <summary>
        /// Moves the cursor to the end of the document.
        /// </summary>
        public async void MoveCursorToEnd()
        {
            if (!_isInitialized || _isDisposed || _manager?.JavaScriptBridge == null)
            {
                return;
            }

            await _manager.JavaScriptBridge.ExecuteScriptAsync("window.moveCursorToEnd();");
        }

        /// <summary>
        /// Moves the cursor to the start of the document.
        /// </summary>
        public async void MoveCursorToStart()
        {
            if (!_isInitialized || _isDisposed || _manager?.JavaScriptBridge == null)
            {
                return;
            }

            await _manager.JavaScriptBridge.ExecuteScriptAsync("window.moveCursorToStart();");
        }

        /// <summary>
        /// Removes the link formattng applied to the text at current cursor position or selected text.
        /// </summary>
        public async void RemoveHyperlink(string text, string Url)
        {
            if (!_isInitialized || _isDisposed || _hyperlinkManager == null)
            {
                return;
            }

            await _hyperlinkManager.RemoveHyperlinkAsync(text, Url);
        }

        /// <summary>
        /// Toggles bulleted list formatting at the current cursor position or for selected text.
        /// </summary>
        public async void ToggleBulletList()
        {
            if (!_isInitialized || _isDisposed || _listManager == null)
            {
                return;
            }

            await _listManager.InsertUnorderedListAsync(null);
        }

        /// <summary>
        /// Toggles numbered list formatting at the current cursor position or for selected text.
        /// </summary>
        public async void ToggleNumberedList()
        {
            if (!_isInitialized || _isDisposed || _listManager == null)
            {
                return;
            }

            await _listManager.InsertOrderedListAsync(null);
        }

        /// <summary>
        /// Unfocuses the editor.
        /// </summary>
        public async void Unfocus()
        {
            if (!_isInitialized || _isDisposed)
            {
                return;
            }

            if (_manager?.JavaScriptBridge != null)
            {
                await _manager.JavaScriptBridge.ExecuteScriptAsync("window.unfocusEditor()");
            }
        }

        /// <summary>
        /// Inserts a table at the current cursor position with the specified number of rows and columns.
        /// </summary>
        /// <param name="rowCount">The number of rows in the table.</param>
        /// <param name="columnCount">The number of columns in the table.</param>
        public async void InsertTable(int rowCount, int columnCount)
        {
            if (!_isInitialized || _isDisposed || _tableManager == null)
            {
                return;
            }

            await _tableManager.InsertTableAsync(rowCount, columnCount);
            await _tableManager.ExecuteScriptAsync("moveCursorToFirstTableCell();");
        }

        internal async Task UpdateToolbarStateAsync()
        {
            if (!_isInitialized || _isDisposed || _formattingManager == null)
            {
                return;
            }

            RichTextEditorFormatType formatStatus = await _formattingManager.GetFormattingStatusAsync();
            _toolbar?.UpdateToolbarState(formatStatus);
        }

        private bool _isContentObserverAttached;
        private bool _isProcessingHeightChange;
        private double _lastContentHeight;
        private View? _webView;
        private IWebEditorView? _webEditorView;
        private Grid? _mainGrid;
        internal RichTextEditorToolbar? _toolbar;
        private bool _isRTL;
        private RichTextEditorManager? _manager;
        private SelectionManager? _selectionManager;
        private FormattingManager? _formattingManager;
        private FontManager? _fontManager;
        private ParagraphManager? _paragraphManager;
        private BatchedUndoRedoManager? _batchedHistoryManager;
        internal CodeBlockManager? _codeBlockManager;
        private bool _isDisposed;
        private bool _isInitialized;
        internal bool isInitialPropertiesApplied;
        private ObservableCollection<BaseToolbarItem>? _toolbarItems;
        private HeadingManager? _headingManager;
        private HyperlinkManager? _hyperlinkManager;
        private ListManager? _listManager;
        private double _lastWidth = 0;
        private double _lastHeight = 0;
        private bool _isTextInternallyUpdated;
        private bool _isHtmlTextInternallyUpdated;
        RichTextEditorFormatType previousFormat;
        internal bool isPerformingToolbarAction;
        private bool _canClearDefaultToolbarItems;
        internal TableManager? _tableManager;
        private Border? _mainBorder;
        private BoxView? _boxView;
        bool previousScrolling;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (_lastWidth > 0 && _lastHeight > 0)
            {
                if (Math.Abs(_lastWidth - width) > 1 || Math.Abs(_lastHeight - height) > 1)
                {
                    if (EnableAutoSize && _isInitialized)
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await Task.Delay(150);
                            if (_manager?.JavaScriptBridge != null)
                            {
                                System.Console.WriteLine($"Window size changed: {width}x{height}, recalculating height");
                                var heightResult = await _manager.JavaScriptBridge.ExecuteScriptAsync("window.getCurrentHeight ? window.getCurrentHeight() : 0");
                                if (double.TryParse(heightResult, out double contentHeight) && _lastContentHeight != contentHeight)
                                {
                                    _lastContentHeight = contentHeight;
                                    SetEditorHeight(contentHeight);
                                }
                            }
                        });
                    }
                }
            }

            _lastWidth = width;
            _lastHeight = height;
        }

        internal async Task<string> GetRawString()
        {
            if (!_isInitialized || _isDisposed || _manager == null)
            {
                return string.Empty;
            }

            if (_manager != null)
            {
                return await _manager.GetRawString();
            }
            return string.Empty;
        }

        internal bool InsertHTMLText(string text)
        {
            if (!_isInitialized || _isDisposed || this._manager?.JavaScriptBridge == null)
            {
                return false;
            }

            string script = $"document.execCommand('insertHTML', false, {JsonSerializer.Serialize(text)});";
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await this._manager.JavaScriptBridge.ExecuteScriptAsync(script);
            });

            return true;
        }

        internal async Task InsertImageFromToolbarAsync()
        {
            imageRequestedEventArgs = new RichTextEditorImageRequestedEventArgs();

            if (this.ImageInsertCommand != null && this.ImageInsertCommand.CanExecute(imageRequestedEventArgs))
            {
                this.ImageInsertCommand.Execute(imageRequestedEventArgs);
            }

            OnImageInsert(imageRequestedEventArgs);
            if (!imageRequestedEventArgs.IsHandled)
            {
                await GetImage();
            }
        }

        internal void UpdateToolbarAppearance()
        {
            if (this._toolbar == null || this._toolbar._primaryToolbar == null || this._toolbar._secondaryHyperlinkToolbar == null)
            {
                return;
            }

            this._toolbar.BackgroundColor = this.ToolbarSettings.BackgroundColor;
            this._toolbar._primaryToolbar.Background = this.ToolbarSettings.BackgroundColor;
            this._toolbar._secondaryHyperlinkToolbar.Background = this.ToolbarSettings.BackgroundColor;
            this._toolbar._primaryToolbar.ForwardButtonBackground = this.ToolbarSettings.ForwardIconBackground;
            this._toolbar._primaryToolbar.ForwardButtonIconColor = this.ToolbarSettings.ForwardIconColor;
            this._toolbar._primaryToolbar.BackwardButtonIconColor = this.ToolbarSettings.BackwardIconColor;
            this._toolbar._primaryToolbar.BackwardButtonBackground = this.ToolbarSettings.BackwardIconBackground;
            this._toolbar._primaryToolbar.DividedLineStroke = this.ToolbarSettings.ButtonSeparatorColor;

            iconAlpha = this.ToolbarSettings.TextColor.Alpha * 0.6f;

            foreach (var value in this._toolbar._primaryToolbar.Items)
            {
                if (value is SfToolbarItem sfToolbarItem)
                {
                    sfToolbarItem.SelectionHighlightColor = this.ToolbarSettings.SelectionColor.WithAlpha(0.12f);
                    sfToolbarItem.ItemHoverBackground = this.ToolbarSettings.HoverBackground;
                    this.UpdateToolbarItemAppearance(sfToolbarItem);
                }
                else if (value is SeparatorToolbarItem separatorToolbarItem)
                {
                    separatorToolbarItem.Stroke = ToolbarSettings.SeparatorColor;
                    separatorToolbarItem.StrokeThickness = this.ToolbarSettings.SeparatorThickness;
                }
            }

            foreach (var value in this._toolbar._secondaryHyperlinkToolbar.Items)
            {
                if (value is SfToolbarItem sfToolbarItem)
                {
                    sfToolbarItem.SelectionHighlightColor = this.ToolbarSettings.SelectionColor.WithAlpha(0.12f);
                    sfToolbarItem.ItemHoverBackground = this.ToolbarSettings.HoverBackground;
                    this.UpdateToolbarItemAppearance(sfToolbarItem);
                }
            }

            this._toolbar._primaryToolbar.OverflowMode = this.ToolbarSettings.IsScrollButtonVisible ? ToolbarItemOverflowMode.NavigationButtons : ToolbarItemOverflowMode.Scroll;
        }

        internal void UpdateToolbarAutomationId()
        {
            if (this._toolbar == null || this._toolbar._primaryToolbar == null || this._toolbar._secondaryHyperlinkToolbar == null)
            {
                return;
            }

            foreach (var value in this._toolbar._primaryToolbar.Items)
            {
                if (value is SfToolbarItem sfToolbarItem)
                {
                    this.UpdateToolbarItemAutomationId(sfToolbarItem);
                }
            }

            foreach (var value in this._toolbar._secondaryHyperlinkToolbar.Items)
            {
                if (value is SfToolbarItem sfToolbarItem)
                {
                    this.UpdateToolbarItemAutomationId(sfToolbarItem);
                }
            }
        }

        private void UpdateOverlayToolbarAppearance(SfToolbarItem sfToolbarItem)
        {
            var overlayToolbar = sfToolbarItem.OverlayToolbar;
            if (overlayToolbar == null)
            {
                return;
            }

            if (overlayToolbar != null && overlayToolbar.Items?.Count > 0)
            {
                overlayToolbar.BackIconColor = this.ToolbarSettings.BackwardIconColor;
                overlayToolbar.BackgroundColor = this.ToolbarSettings.BackgroundColor;

                foreach (var value in overlayToolbar.Items)
                {
                    if (value is SfToolbarItem childSfToolbarItem)
                    {
                        this.UpdateToolbarItemAppearance(childSfToolbarItem);
                        if (childSfToolbarItem.OverlayToolbar != null)
                        {
                            this.UpdateOverlayToolbarAppearance(childSfToolbarItem);
                        }
                    }
                    else if (value is SeparatorToolbarItem childSeparatorToolbarItem)
                    {
                        childSeparatorToolbarItem.Stroke = ToolbarSettings.SeparatorColor;
                        childSeparatorToolbarItem.StrokeThickness = this.ToolbarSettings.SeparatorThickness;
                    }
                }
            }
        }

        #region Internal methods to interact with underline libraries

        /// <summary>
        /// Sets the selection to the specified start and end positions in the HTML content.
        /// </summary>
        /// <param name="start">The start position of the selection.</param>
        /// <param name="end">The end position of the selection.</param>
        /// <returns>A Boolean indicating success or failure.</returns>
        internal async Task<bool> SetSelectionAsync(int start, int end)
        {
            if (!_isInitialized || _isDisposed)
            {
                return false;
            }

            if (start < 0 || end < start)
            {
                throw new ArgumentException($"Invalid selection range");
            }

            return await (_selectionManager?.SetSelectionAsync(start, end) ?? Task.FromResult(false));
        }

        /// <summary>
        /// Sets the cursor to the specified position in the HTML content.
        /// </summary>
        /// <param name="position">The position where the cursor should be set in the HTML content.</param>
        /// <returns>A Boolean indicating success or failure.</returns>
        internal async Task<bool> SetCursorPositionAsync(int position)
        {
            if (!_isInitialized || _isDisposed)
            {
                return false;
            }

            if (position < 0)
            {
                throw new ArgumentException($"Cursor position cannot be negative");
            }

            return await (_selectionManager?.SetCursorPositionAsync(position) ?? Task.FromResult(false));
        }

        /// <summary>
        /// Formats the selected text with the specified format type.
        /// </summary>
        /// <param name="formatStatus">The format status to apply to the selected text.</param>
        /// <returns>A Boolean indicating success or failure.</returns>
        internal async Task<bool> FormatTextAsync(RichTextEditorFormatType formatStatus)
        {
            if (!_isInitialized || _isDisposed)
            {
                return false;
            }

            if (formatStatus == null)
            {
                throw new ArgumentNullException(nameof(formatStatus));
            }

            return await (_formattingManager?.FormatTextAsync(formatStatus) ?? Task.FromResult(false));
        }

        /// <summary>
        /// Gets the formatting status of the selected text.
        /// </summary>
        /// <returns>The format status of the selected text.</returns>
        internal async Task<RichTextEditorFormatType> GetFormattingStatusAsync()
        {
            if (!_isInitialized || _isDisposed)
            {
                return new RichTextEditorFormatType();
            }

            return await (_formattingManager?.GetFormattingStatusAsync() ?? Task.FromResult(new RichTextEditorFormatType()));
        }

        /// <summary>
        /// Toggles the specified format for the selected text.
        /// </summary>
        /// <param name="formatType">The format type to toggle.</param>
        /// <returns>A Boolean indicating success or failure.</returns>
        internal async Task<bool> ToggleFormatAsync(string formatType)
        {
            if (!_isInitialized || _isDisposed)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(formatType))
            {
                throw new ArgumentException("Format type cannot be null or empty.", nameof(formatType));
            }

            return await (_formattingManager?.ToggleFormatAsync(formatType) ?? Task.FromResult(false));
        }

        /// <summary>
        /// Gets the list of available fonts in the editor.
        /// </summary>
        /// <returns>A read-only list of available font styles</returns>
        internal IReadOnlyList<RichTextEditorFontStyle> GetAvailableFonts()
        {
            return _fontManager?.AvailableFonts ?? new List<RichTextEditorFontStyle>().AsReadOnly();
        }

        /// <summary>
        /// Gets the list of common font sizes available in the editor.
        /// </summary>
        /// <returns>A read-only list of common font size</returns>
        internal IReadOnlyList<double> GetCommonFontSizes()
        {
            return _fontManager?.CommonFontSizes ?? new List<double>().AsReadOnly();
        }

        #endregion

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindableObject.SetInheritedBindingContext(ToolbarSettings, BindingContext);
        }

        /// <summary>
        /// Releases all resources used by the <see cref="SfRichTextEditor"/> instance.
        /// </summary> 
        /// <remarks>This method should be called when the editor is no longer needed to ensure that all
        /// associated resources, including managed and unmanaged objects, are properly cleaned up. After calling this
        /// method, the instance should not be used.</remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources associated with this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Detach event handlers if web view exists
            if (_webView != null)
            {
                _webView.Focused -= OnWebViewFocused;
                _webView.Unfocused -= OnWebViewUnfocused;
            }

            // Dispose and detach managers
            if (_selectionManager != null)
            {
                _selectionManager.SelectionChanged -= OnSelectionChanged;
                _selectionManager.Dispose();
                _selectionManager = null;
            }

            if (_formattingManager != null)
            {
                _formattingManager.FormatChanged -= OnFormatChanged;
                _formattingManager.Dispose();
                _formattingManager = null;
            }

            if (_fontManager != null)
            {
                _fontManager.FontChanged -= OnFontChanged;
                _fontManager.Dispose();
                _fontManager = null;
            }

            if (_paragraphManager != null)
            {
                _paragraphManager.ParagraphFormatChanged -= OnParagraphFormatChanged;
                _paragraphManager.Dispose();
                _paragraphManager = null;
            }

            if (_headingManager != null)
            {
                _headingManager.BlockFormatChanged -= OnBlockFormatChanged;
                _headingManager.Dispose();
                _headingManager = null;
            }

            if (_codeBlockManager != null)
            {
                _codeBlockManager.Dispose();
                _codeBlockManager = null;
            }

            if (_listManager != null)
            {
                _listManager.ListFormatChanged -= OnListFormatChanged;
                _listManager.Dispose();
                _listManager = null;
            }

            if (_hyperlinkManager != null)
            {
                _hyperlinkManager.Dispose();
                _hyperlinkManager = null;
            }

            // Unsubscribe JavaScript-level events
            if (_manager?.JavaScriptBridge != null)
            {
                _manager.JavaScriptBridge.FormatChanged -= OnJavaScriptFormatChanged;
                _manager.JavaScriptBridge.SelectionChanged -= OnJavaScriptSelectionChanged;
                _manager.JavaScriptBridge.ContentChanged -= OnContentChanged;
                _manager.JavaScriptBridge.KeyPressed -= JavaScriptBridge_KeyPressed;
                _manager.JavaScriptBridge.Dispose();
            }

            // Dispose history and manager objects
            _batchedHistoryManager?.Dispose();
            _batchedHistoryManager = null;

            _headingManager?.Dispose();
            _headingManager = null;

            _manager?.Dispose();
            _manager = null;

            // Clear references to UI elements
            _webView = null;
            _toolbar = null;

            _isDisposed = true;
        }

        private void SubscribeToKeyboardEvents()
        {
        }

        /// <summary>
        /// Applies a paragraph format to the editor content.
        /// </summary>
        public async void ApplyParagraphFormat(RichTextEditorParagraphFormat heading)
        {
            if (_headingManager != null)
            {
                switch (heading)
                {
                    case RichTextEditorParagraphFormat.Heading1:
                        await _headingManager.FormatHeadingAsync(1);
                        break;
                    case RichTextEditorParagraphFormat.Heading2:
                        await _headingManager.FormatHeadingAsync(2);
                        break;
                    case RichTextEditorParagraphFormat.Heading3:
                        await _headingManager.FormatHeadingAsync(3);
                        break;
                    case RichTextEditorParagraphFormat.Heading4:
                        await _headingManager.FormatHeadingAsync(4);
                        break;
                    case RichTextEditorParagraphFormat.Paragraph:
                        await _headingManager.FormatParagraphAsync();
                        break;
                    default:
                        await _headingManager.FormatParagraphAsync();
                        break;
                }
            }
        }

        private void ConnectHeadingManager()
        {
            if (_manager == null || _manager.JavaScriptBridge == null)
            {
                return;
            }

            _headingManager?.Dispose();
            _headingManager = new HeadingManager(_manager.JavaScriptBridge);
            _headingManager.BlockFormatChanged += OnBlockFormatChanged;
        }

        private void OnBlockFormatChanged(object? sender, BlockFormattingStatus e)
        {
            _ = Task.Run(async () =>
            {
                if (_formattingManager != null)
                {
                    RichTextEditorFormatType formatStatus = await _formattingManager.GetFormattingStatusAsync();
                    formatStatus.BlockFormatting = e;
                    MainThread.BeginInvokeOnMainThread(() => _toolbar?.UpdateToolbarState(formatStatus));
                }
            });
        }

        /// <summary>
        /// Occurs when the format of the hyperlink changes in the editor.
        /// </summary>
        /// <remarks>
        /// This event is raised when any formatting change occurs within the hyperlink, such as text style, 
        /// font properties, or other formatting attributes.
        /// </remarks>
        internal event EventHandler<RichTextEditorFormatChangedEventArgs>? HyperlinkFormatChanged;

        /// <summary>
        /// Gets the currently selected text in the editor.
        /// </summary>
        /// <returns>The selected text as a string. Returns an empty string if no text is selected.</returns>
        public async System.Threading.Tasks.Task<string> GetSelectedText()
        {
            if (_manager?.JavaScriptBridge == null)
            {
                return string.Empty;
            }

            // Get the currently selected text using JavaScript
            string script = "window.getEditorSelection().text || '';";
            string? selectedText = await _manager.JavaScriptBridge.ExecuteScriptAsync(script);
            return selectedText ?? string.Empty;
        }

        /// <summary>
        /// Inserts a hyperlink at the current cursor position or replaces selected text with a hyperlink.
        /// </summary>
        /// <param name="url">The URL for the hyperlink. Should include protocol (e.g., "https://").</param>
        /// <param name="text">The display text for the hyperlink. If null or empty, uses selected text or URL.</param>
        /// <param name="title">Optional title attribute for the hyperlink (tooltip text).</param>
        /// <returns>A task that represents the asynchronous operation. The task result indicates whether the hyperlink was successfully inserted.</returns>
        public async System.Threading.Tasks.Task<bool> InsertHyperlinkAsync(string url, string? text, string? title = null)
        {
            if (this._hyperlinkManager == null)
            {
                return false;
            }

            // If text is null or empty, use selected text or the URL
            if (string.IsNullOrEmpty(text))
            {
                text = await this.GetSelectedText();
                if (string.IsNullOrEmpty(text))
                {
                    text = url;
                }
            }

            return await this._hyperlinkManager.InsertHyperlinkAsync(url, text, title);
        }

        /// <summary>
        /// Edits an existing hyperlink, changing its URL, text, and/or title. When text is null, the text of the oldvalue and the newvalue should be same.
        /// </summary>
        /// <param name="text">The hyperlink text to match</param>
        /// <param name="oldUrl">The existing URL of the hyperlink to match</param>
        /// <param name="newUrl">The new URL to set for the hyperlink (null to keep existing URL)</param>
        /// <param name="title">The new title to set for the hyperlink (null to keep existing title)</param>
        /// <returns>A task that represents the asynchronous operation. The task result indicates whether the hyperlink was successfully edited.</returns>
        internal async System.Threading.Tasks.Task<bool> EditHyperlinkAsync(string text, string newUrl, string? oldUrl = null, string? title = null)
        {
            if (this._hyperlinkManager == null)
            {
                return false;
            }

            return await this._hyperlinkManager.EditHyperlinkAsync(text, newUrl, oldUrl, title);
        }

        /// <summary>
        /// Removes the hyperlink at the current cursor position or from selected text while preserving the text content.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation. The task result indicates whether the hyperlink was successfully removed.</returns>
        internal async System.Threading.Tasks.Task<bool> RemoveHyperlinkAsync()
        {
            if (this._hyperlinkManager == null)
            {
                return false;
            }

            return await this._hyperlinkManager.RemoveHyperlinkAsync(null, null);
        }

        /// <summary>
        /// Gets information about the hyperlink at the current cursor position, if any.
        /// </summary>
        /// <returns>A HyperlinkInfo object containing details about the hyperlink at the current position, or null if no hyperlink exists at that position.</returns>
        internal async System.Threading.Tasks.Task<HyperlinkInfo?> GetHyperlinkInfoAsync()
        {
            if (this._hyperlinkManager == null)
            {
                return null;
            }

            return await this._hyperlinkManager.GetHyperlinkInfoAsync();
        }

        private void ConnectHyperlinkManager()
        {
            if (_manager == null || _manager.JavaScriptBridge == null)
            {
                return;
            }

            _hyperlinkManager = new HyperlinkManager(_manager.JavaScriptBridge);
            _hyperlinkManager.HyperlinkFormatChanged += OnHyperlinkFormatChanged;
            _manager.JavaScriptBridge.HyperlinkFormatChanged += OnJavaScriptHyperlinkFormatChanged;
            _manager.JavaScriptBridge.HyperlinkClicked += OnJavaScriptHyperlinkSelected;
            _manager.JavaScriptBridge.HyperLinkToolbarOpening += OnJavaScriptHyperLinkToolbarOpening;
            _manager.JavaScriptBridge.KeyPressed += JavaScriptBridge_KeyPressed;
        }

        private void JavaScriptBridge_KeyPressed(object? sender, EventArgs e)
        {
            HideHyperLinkPopUp();
        }

        private void OnJavaScriptHyperLinkToolbarOpening(object? sender, LinkPosition e)
        {
            ShowHyperlinkPopup(e.X, e.Y, e.W, e.H);
        }

        private void OnJavaScriptHyperlinkSelected(object? sender, RichTextEditorHyperlinkClickedEventArgs e)
        {
            this.HyperlinkClicked?.Invoke(this, e);
        }

        private void OnHyperlinkFormatChanged(object? sender, RichTextEditorFormatChangedEventArgs e)
        {
            HyperlinkFormatChanged?.Invoke(this, e);
            _ = Task.Run(async () => await this.UpdateToolbarStateAsync());
        }

        private void OnJavaScriptHyperlinkFormatChanged(object? sender, string hyperlinkData)
        {
            _hyperlinkManager?.OnHyperlinkFormatChanged(hyperlinkData);
        }

        internal event EventHandler<ListFormattingStatus>? ListFormatChanged;

        internal async Task<bool> InsertOrderedListAsync(string? listStyle = null)
        {
            if (_listManager == null)
                return false;

            var result = await _listManager.InsertOrderedListAsync(listStyle);
            if (result)
            {
                await this.UpdateToolbarStateAsync();
            }
            return result;
        }

        internal async Task<bool> InsertUnorderedListAsync(string? listStyle = null)
        {
            if (_listManager == null)
                return false;

            var result = await _listManager.InsertUnorderedListAsync(listStyle);
            if (result)
            {
                await this.UpdateToolbarStateAsync();
            }
            return result;
        }

        private void ConnectListManager()
        {
            if (_manager == null || _manager.JavaScriptBridge == null)
            {
                return;
            }

            _listManager = new ListManager(_manager.JavaScriptBridge);
            _listManager.ListFormatChanged += OnListFormatChanged;
        }

        private void OnListFormatChanged(object? sender, ListFormattingStatus listStatus)
        {
            ListFormatChanged?.Invoke(this, listStatus);
        }

        private sealed class ContentHeightMessage
        {
            internal double Height { get; set; }

            internal string Type { get; set; } = string.Empty;
        }
    }
}
