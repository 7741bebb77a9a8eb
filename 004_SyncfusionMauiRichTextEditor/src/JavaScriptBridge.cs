using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Popup;
using System.Diagnostics.CodeAnalysis;
#if __ANDROID__
using Android.Webkit;
using Android.Graphics;
using Android.Widget;
using Android.Views;
#elif __IOS__
using UIKit;
using WebKit;
#elif __MACCATALYST__
using WebKit;
#endif

namespace Syncfusion.Maui.RichTextEditor
{
    internal class JavaScriptBridge
    {
        #region Fields
        private readonly WeakReference<View> _webViewRef;
        private bool isScriptHandlerAdded;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when a message is received from the JavaScript environment.
        /// </summary>
        /// <remarks>Subscribe to this event to handle messages sent from JavaScript code back to the
        /// application. The event provides details about the received message, including its content and sender.
        /// Unsubscribing from this event is recommended when the handler is no longer needed to avoid memory
        /// leaks.</remarks>
        internal event EventHandler<JavaScriptMessageEventArgs>? MessageReceived;

        /// <summary>
        /// Occurs when the content in the editor has changed, typically by any editing action.
        /// </summary>
        /// <remarks>Subscribe to this event to monitor changes such as text input, paste operations, or
        /// programmatic content updates. The event provides details about the nature of the change, allowing applications to
        /// implement features like auto-save, validation, or real-time preview. This event may be raised frequently during
        /// active editing sessions.</remarks>
        internal event EventHandler<ContentChangedEventArgs>? ContentChanged;


        /// <summary>
        /// Occurs when the height of the content area changes by any editing action.
        /// </summary>
        /// <remarks>Subscribe to this event to be notified whenever the content height is updated by any editing
        /// action.</remarks>
        internal event EventHandler<ContentChangedEventArgs>? ContentHeightChanged;
        /// <summary>
        /// Occurs when the current format of the selected text is changed.
        /// </summary>
        /// <remarks>Subscribe to this event to be notified whenever the formatting at the selection in the control is
        /// updated.</remarks>
        internal event EventHandler<RichTextEditorFormatChangedEventArgs>? FormatChanged;

        /// <summary>
        /// Occurs when a hyperlink in the editor is clicked.
        /// </summary>
        /// <remarks>Subscribe to this event to be notified when a hyperlink is clicked; the event provides the
        /// URL and the display text of the link.</remarks>
        internal event EventHandler<RichTextEditorHyperlinkClickedEventArgs>? HyperlinkClicked;

        /// <summary>
        /// Occurs when the hyperlink toolbar is about to open for a clicked link in the RichTextEditor.
        /// </summary>
        /// <remarks>This event is raised before <see cref="HyperlinkClicked"/>.
        /// Handlers receive a LinkPosition object containing the position and size of the link.</remarks>
        internal event EventHandler<LinkPosition>? HyperLinkToolbarOpening;

        /// <summary>
        /// Occurs when text selection changes in the control.
        /// </summary>
        /// <remarks>Subscribe to this event to be notified whenever the selection is
        /// updated.</remarks>
        internal event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

        /// <summary>
        /// Occurs when an undo or redo operation is performed on the editor.
        /// </summary>
        /// <remarks>Subscribe to this event to handle updates that need to occur after an undo or redo
        /// action is executed. This is useful for actions such as refreshing the UI, updating related data, or logging
        /// changes.</remarks>
        internal event EventHandler<HistoryActionEventArgs>? HistoryActionRequested;

        /// <summary>
        /// Occurs when an undo operation is requested and text editing module triggers the undo operation in JavaScript.
        /// </summary>
        /// <remarks>Subscribe to this event to handle undo requests in Maui. This is typically
        /// used to synchronize the native text editor with JavaScript's undo operations.</remarks>
        internal event EventHandler? UndoRequested;

        /// <summary>
        /// Occurs when a redo operation is requested and text editing module triggers the redo operation in JavaScript.
        /// </summary>
        /// <remarks>Subscribe to this event to handle redo requests in Maui. This is typically
        /// used to synchronize the native text editor with JavaScript's redo operations.</remarks>
        internal event EventHandler? RedoRequested;

        /// <summary>
        /// Occurs when the hyperlink format changes.
        /// </summary>
        /// <remarks>Subscribe to this event to handle hyperlink format changes. This is typically
        /// used to update the native text editor with JavaScript's changes.</remarks>
        internal event EventHandler<string>? HyperlinkFormatChanged;

        /// <summary>
        /// Occurs when a single character key is pressed in the editor.
        /// </summary>
        /// <remarks>Subscribe to this event to handle single character key presses in the editor. This is typically
        /// used to synchronize the native text editor with JavaScript's keydown events.</remarks>
        internal event EventHandler? KeyPressed;

        /// <summary>
        /// Occurs when the list format of the selected text changes.
        /// </summary>
        /// <remarks>Subscribe to this event to be notified when the list formatting status changes,
        /// such as when the selection enters or exits a list.</remarks>
        internal event EventHandler<ListFormattingStatus>? ListFormatChanged;

        /// <summary>
        /// Occurs when a right-click context menu is requested on a table cell in the editor.
        /// </summary>
        internal event EventHandler<TableContextMenuEventArgs>? TableContextMenuRequested;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaScriptBridge"/> class.
        /// </summary>
        /// <param name="webView">The <see cref="View"/> instance that will host the JavaScript environment.</param>
        internal JavaScriptBridge(View webView)
        {
            _webViewRef = new WeakReference<View>(webView ?? throw new ArgumentNullException(nameof(webView)));
            SetupMessageHandlers();
        }

        internal JavaScriptBridge()
        {

        }
        #endregion

        #region Initialization Methods
        /// <summary>
        /// Sets up message handlers for receiving messages from the JavaScript environment.
        /// Each platform has its own mechanism for bridging JavaScript and .NET.
        /// These handlers should be called once so the scripts and javascript interface are loaded.
        /// </summary>
        void SetupMessageHandlers()
        {
            if (_webViewRef?.TryGetTarget(out View? webView) != true)
            {
                return;
            }
           
#if __ANDROID__
            SetupAndroidMessageHandler(webView);
#elif __IOS__
            SetupiOSMessageHandler(webView);
#elif __MACCATALYST__
            SetupiOSMessageHandler(webView);
#elif __WINDOWS__
            SetupWindowsMessageHandler(webView);
#endif
        }

#if __IOS__ || __MACCATALYST__

        void SetupiOSMessageHandler(View webView)
        {
            webView.Loaded += (s, e) =>
            {
                if (webView.Handler?.PlatformView is WKWebView platformWebView && !isScriptHandlerAdded)
                {
                    var messageHandler = new iOSMessageHandler(this);
                    platformWebView.Configuration.UserContentController.AddScriptMessageHandler(messageHandler, "jsBridge");
                    
                    isScriptHandlerAdded = true;
                }
            };
        }
        /// <summary>
        /// Script message handler for iOS.
        /// </summary>
        internal class iOSMessageHandler : WKScriptMessageHandler
        {
            private readonly WeakReference<JavaScriptBridge> _bridgeRef;

            internal iOSMessageHandler(JavaScriptBridge bridge)
            {
                _bridgeRef = new WeakReference<JavaScriptBridge>(bridge);
            }

            public override void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
            {
                if (_bridgeRef.TryGetTarget(out JavaScriptBridge? bridge))
                {
                    string? messageBody = message.Body?.ToString();
                    if (!string.IsNullOrEmpty(messageBody))
                    {
                        bridge.ProcessMessage(messageBody);
                    }
                }
            }
        }
#endif
        #endregion

        #region Utility Methods
        /// <summary>
        /// Parses the boolean result for set content or set cursor selection from JavaScript execution.
        /// </summary>
        /// <param name="result">The result string from JavaScript execution.</param>
        /// <returns>True if result indicates success (true), false otherwise.</returns>
        static bool ParseBooleanResult(string? result)
        {
            if (string.IsNullOrWhiteSpace(result))
            {
                return false;
            }
            
            return bool.TryParse(result.Trim(), out bool parsedResult) && parsedResult;
        }
        #endregion

        #region Message Processing

        /// <summary>
        /// Parses the raw JSON payload sent by JavaScript and routes it to the appropriate handler.
        /// </summary>
        /// <param name="messageJson">Raw message string.</param>
        void ProcessMessage(string messageJson)
        {
            OnMessageReceived(new JavaScriptMessageEventArgs(messageJson));
            using JsonDocument document = JsonDocument.Parse(messageJson);
            JsonElement root = document.RootElement;
            if (root.TryGetProperty("type", out JsonElement typeElement))
            {
                string? messageType = typeElement.GetString();
                switch (messageType)
                {
                    case "formatChanged":
                        if (root.TryGetProperty("data", out JsonElement formatData))
                            HandleFormatChanged(formatData);
                        break;
                    case "selectionChanged":
                        if (root.TryGetProperty("data", out JsonElement selectionData))
                            HandleSelectionChanged(selectionData);
                        break;
                    case "recordAction":
                        if (root.TryGetProperty("data", out JsonElement actionData))
                            HandleHistoryAction(actionData);
                        break;
                    case "performUndo":
                        HandleUndoRequest();
                        break;
                    case "performRedo":
                        HandleRedoRequest();
                        break;
                    case "hyperlinkFormatChanged":
                        if (root.TryGetProperty("data", out JsonElement hyperlinkFormatData))
                        {
                            string data = hyperlinkFormatData.GetRawText();
                            HandleHyperlinkFormatChanged(data);
                        }
                        break;
                    case "listFormatChanged":
                        if (root.TryGetProperty("data", out JsonElement listFormatData))
                        {
                            string listData = listFormatData.GetString() ?? string.Empty;
                            HandleListFormatChanged(listData);
                        }
                        break;
                    case "editorFocused":
                        if (root.TryGetProperty("data", out JsonElement isFocusedElement))
                        {
                            bool isFocused = isFocusedElement.GetBoolean();
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                if (_webViewRef != null && _webViewRef.TryGetTarget(out View? webViewInstance))
                                {
                                    // Dynamically call Focus() if editor receives keyboard focus
                                    if (isFocused)
                                    {
                                        webViewInstance.Focus();
                                    }
                                }
                            });
                        }
                        break;
                    case "contentChanged":
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            ContentChanged?.Invoke(this, new ContentChangedEventArgs(messageJson,ActionType.TextInsert));
                        }); 
                        break;
                    case "contentHeightChanged":
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            ContentHeightChanged?.Invoke(this, new ContentChangedEventArgs(messageJson, ActionType.TextInsert));
                        });
                        break;
                    case "hyperlinkClicked":
                        if (root.TryGetProperty("data", out JsonElement linkDataElement))
                        {
                            JsonElement linkData = linkDataElement.GetProperty("hyper");
                            JsonElement positionData = linkDataElement.GetProperty("rect");
                            JsonElement pageData = linkDataElement.GetProperty("page");
                            double pageX = pageData.GetProperty("selpagex").GetDouble();
                            double bottom = positionData.GetProperty("bottom").GetDouble();
                            double w = positionData.GetProperty("w").GetDouble();
                            double h = positionData.GetProperty("h").GetDouble();
                            HandleHyperlinkSelected(linkData, pageX, bottom, w, h);
                        }
                        break;

                    case "keydown":
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            KeyPressed?.Invoke(this, EventArgs.Empty);
                        });
                        break;

                    case "tableContextMenu":
                        if (root.TryGetProperty("data", out JsonElement contextMenuData))
                        {
                            double x = contextMenuData.GetProperty("x").GetDouble();
                            double y = contextMenuData.GetProperty("y").GetDouble();
                            TableContextMenuRequested?.Invoke(this, new TableContextMenuEventArgs(x, y));
                        }
                        break;
                }
            }
        }

         /// <summary>
        /// Translates the JSON payload emitted by <c>formatChanged</c> events into localized format values.
        /// Raises <see cref="FormatChanged"/> so views can update UI state.
        /// </summary>
        /// <param name="data"><c>JsonElement</c> describing the active format.</param>
        void HandleFormatChanged(JsonElement data)
        {
            RichTextEditorFormatType formatStatus = new RichTextEditorFormatType();
            if (data.ValueKind != JsonValueKind.Object)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    FormatChanged?.Invoke(this, new RichTextEditorFormatChangedEventArgs(formatStatus, null));
                });
                return;
            }
            if (data.TryGetProperty("isBold", out JsonElement boldElement))
            {
                formatStatus.IsBold = boldElement.GetBoolean();
            }
            if (data.TryGetProperty("isItalic", out JsonElement italicElement))
            {
                formatStatus.IsItalic = italicElement.GetBoolean();
            }
            if (data.TryGetProperty("isUnderline", out JsonElement underlineElement))
            {
                formatStatus.IsUnderline = underlineElement.GetBoolean();
            }
            if (data.TryGetProperty("isStrikethrough", out JsonElement strikethroughElement))
            {
                formatStatus.IsStrikethrough = strikethroughElement.GetBoolean();
            }
            if (data.TryGetProperty("isSubscript", out JsonElement subscriptElement))
            {
                formatStatus.IsSubscript = subscriptElement.GetBoolean();
            }
            if (data.TryGetProperty("isSuperscript", out JsonElement superscriptElement))
            {
                formatStatus.IsSuperscript = superscriptElement.GetBoolean();
            }
            if (data.TryGetProperty("textColor", out JsonElement textColorElement) && textColorElement.ValueKind == JsonValueKind.String)
            {
                formatStatus.TextColor = ColorUtilities.ParseRgbString(textColorElement.GetString() ?? string.Empty);
            }
            if (data.TryGetProperty("backgroundColor", out JsonElement highlightedColorElement) && highlightedColorElement.ValueKind == JsonValueKind.String)
            {
                formatStatus.HighlightedColor = ColorUtilities.ParseRgbString(highlightedColorElement.GetString() ?? string.Empty);
            }
            if (data.TryGetProperty("cursorPosition", out JsonElement cursorPositionElement))
            {
                formatStatus.CursorPosition = cursorPositionElement.GetInt32();
            }
            if (data.TryGetProperty("hasSelection", out JsonElement hasSelectionElement))
            {
                formatStatus.HasSelection = hasSelectionElement.GetBoolean();
            }
            if (data.TryGetProperty("isInHyperlink", out JsonElement ishyperlinkelement))
            {
                formatStatus.IsHyperlink = ishyperlinkelement.GetBoolean();
            }
            if (data.TryGetProperty("fontFamily", out JsonElement fontFamilyElement) && fontFamilyElement.ValueKind == JsonValueKind.String)
            {
                string fontFamilyValue = fontFamilyElement.GetString() ?? "Default";
                fontFamilyValue = CleanFontFamilyResult(fontFamilyValue);
                //when mixed fonts are there, we will only take the first font family in the string
                if (fontFamilyValue.Contains(','))
                {
                    fontFamilyValue = fontFamilyValue.Split(',')[0].Trim();
                }
                formatStatus.FontFamily = fontFamilyValue;
            }
            if (data.TryGetProperty("fontSize", out JsonElement fontSizeElement) && fontSizeElement.ValueKind == JsonValueKind.String)
            {
                formatStatus.FontSize = fontSizeElement.GetString()?.Replace("px", " pt") ?? "Default";
            }
            if (data.TryGetProperty("paragraphAlignment", out JsonElement paragraphAlignmentElement) && paragraphAlignmentElement.ValueKind == JsonValueKind.String)
            {
                ParagraphFormattingStatus paragraphFormattingStatus = new ParagraphFormattingStatus();
                string alignmentValue = paragraphAlignmentElement.GetString()?.ToLowerInvariant() ?? "left";
                paragraphFormattingStatus.Alignment = alignmentValue switch
                {
                    "center" => SfTextAlignment.Center,
                    "right" => SfTextAlignment.Right,
                    "justify" => SfTextAlignment.Justify,
                    _ => SfTextAlignment.Left,
                };
                formatStatus.ParagraphFormatting = paragraphFormattingStatus;
            }
            BlockFormattingStatus blockFormattingStatus = new BlockFormattingStatus();
            bool hasBlockFormatting = false;
            if (data.TryGetProperty("blockType", out JsonElement blockTypeElement) && blockTypeElement.ValueKind == JsonValueKind.String)
            {
                blockFormattingStatus.BlockType = blockTypeElement.GetString() ?? "paragraph";
                hasBlockFormatting = true;
            }
            if (data.TryGetProperty("headingLevel", out JsonElement headingLevelElement))
            {
                blockFormattingStatus.HeadingLevel = headingLevelElement.GetInt32();
                hasBlockFormatting = true;
            }
            if (data.TryGetProperty("isQuotation", out JsonElement isQuotationElement))
            {
                blockFormattingStatus.IsQuotation = isQuotationElement.GetBoolean();
                hasBlockFormatting = true;
            }
            bool isCodeBlock = false;
            if (data.TryGetProperty("isInCodeBlock", out JsonElement isInCodeBlockElement))
            {
                isCodeBlock = isInCodeBlockElement.GetBoolean();
                blockFormattingStatus.IsCodeBlock = isCodeBlock;
                hasBlockFormatting = true;
                hasBlockFormatting = true;
            }
            if (data.TryGetProperty("hasMixedBlocks", out JsonElement hasMixedBlocksElement))
            {
                blockFormattingStatus.HasMixedBlocks = hasMixedBlocksElement.GetBoolean();
                hasBlockFormatting = true;
            }
            if (hasBlockFormatting)
            {
                formatStatus.BlockFormatting = blockFormattingStatus;
            }
            // Parse list formatting
            if (data.TryGetProperty("listType", out JsonElement listTypeElement) && listTypeElement.ValueKind == JsonValueKind.String)
            {
                ListFormattingStatus listFormattingStatus = new ListFormattingStatus { ListType = listTypeElement.GetString() ?? "none" };
                if (data.TryGetProperty("listStyle", out JsonElement listStyleElement))
                {
                    listFormattingStatus.ListStyle = listStyleElement.GetString() ?? "default";
                }
                if (data.TryGetProperty("nestingLevel", out JsonElement nestingLevelElement))
                {
                    listFormattingStatus.NestingLevel = nestingLevelElement.GetInt32();
                }
                if (data.TryGetProperty("canIncreaseNesting", out JsonElement canIncreaseElement))
                {
                    listFormattingStatus.CanIncreaseNesting = canIncreaseElement.GetBoolean();
                }
                if (data.TryGetProperty("canDecreaseNesting", out JsonElement canDecreaseElement))
                {
                    listFormattingStatus.CanDecreaseNesting = canDecreaseElement.GetBoolean();
                }
                if (data.TryGetProperty("hasMixedLists", out JsonElement hasMixedListsElement))
                {
                    listFormattingStatus.HasMixedLists = hasMixedListsElement.GetBoolean();
                }
                listFormattingStatus.IsOrderedList = listFormattingStatus.ListType.Equals("ol", StringComparison.OrdinalIgnoreCase);
                listFormattingStatus.IsUnorderedList = listFormattingStatus.ListType.Equals("ul", StringComparison.OrdinalIgnoreCase);
                listFormattingStatus.IsInList = listFormattingStatus.IsOrderedList || listFormattingStatus.IsUnorderedList;
                formatStatus.ListFormatting = listFormattingStatus;
            }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                FormatChanged?.Invoke(this, new RichTextEditorFormatChangedEventArgs(formatStatus, null));
            });
        }

        /// <summary>
        /// Normalizes the value returned by <c>GetFontFamily</c>, trimming quotes.
        /// </summary>
        /// <param name="fontFamilyResult">Raw font result.</param>
        /// <returns>Clean font family.</returns>
        static string CleanFontFamilyResult(string fontFamilyResult)
        {
            if (string.IsNullOrWhiteSpace(fontFamilyResult))
            {
                return "default";
            }

            string result = fontFamilyResult.Trim();

            // Remove surrounding quotes
            result = result.Trim('"', '\'');
            //when mixed fonts are there, we will only take the first font family in the string
            if (result.Contains(','))
            {
                result = result.Split(',')[0].Trim().Trim('"', '\'');
            }
            return !string.IsNullOrWhiteSpace(result) ? result : "default";
        }

        /// <summary>
        /// Parses the message emitted by <c>selectionChanged</c> events and raises <see cref="SelectionChanged"/>.
        /// </summary>
        /// <param name="data">Selection payload containing text and indices.</param>
        void HandleSelectionChanged(JsonElement data)
        {
            string text = data.TryGetProperty("text", out JsonElement textElement)
                ? textElement.GetString() ?? string.Empty
                : string.Empty;
            int start = data.TryGetProperty("start", out JsonElement startElement)
                ? startElement.GetInt32()
                : 0;
            int end = data.TryGetProperty("end", out JsonElement endElement)
                ? endElement.GetInt32()
                : 0;
            int length = data.TryGetProperty("length", out JsonElement lengthElement)
                ? lengthElement.GetInt32()
                : 0;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(text, start, end, length));
            });
        }

        /// <summary>
        /// Deserializes history-action metadata and forwards it as <see cref="EditorAction"/> details.
        /// </summary>
        /// <param name="data">Element describing the latest action.</param>
        void HandleHistoryAction(JsonElement data)
        {
            string? actionTypeString = data.TryGetProperty("actionType", out JsonElement actionTypeElement)
                ? actionTypeElement.GetString()
                : null;
            if (string.IsNullOrEmpty(actionTypeString) || !Enum.TryParse<ActionType>(actionTypeString, out ActionType actionType))
                return;
            string beforeContent = data.TryGetProperty("beforeContent", out JsonElement beforeElement)
                ? beforeElement.GetString() ?? string.Empty
                : string.Empty;
            string afterContent = data.TryGetProperty("afterContent", out JsonElement afterElement)
                ? afterElement.GetString() ?? string.Empty
                : string.Empty;
            int beforeCursorPosition = data.TryGetProperty("beforeCursorPosition", out JsonElement beforeCursorElement)
                ? beforeCursorElement.GetInt32()
                : 0;
            int afterCursorPosition = data.TryGetProperty("afterCursorPosition", out JsonElement afterCursorElement)
                ? afterCursorElement.GetInt32()
                : 0;
            EditorAction editorAction = new EditorAction(actionType, beforeContent, afterContent, beforeCursorPosition, afterCursorPosition, null);
            HistoryActionEventArgs eventArgs = new HistoryActionEventArgs(editorAction);
            OnHistoryActionRequested(eventArgs);
        }

        /// <summary>
        /// Responds to hyperlink clicks, parsing the JSON payload and raising <see cref="HyperlinkClicked"/> with the resolved values.
        /// </summary>
        /// <param name="hyperlinkElement">Serialized hyperlink element containing text and URL.</param>
        private void HandleHyperlinkSelected(JsonElement hyperlinkElement, double x, double y, double w, double h)
        {
            if (hyperlinkElement.ValueKind == JsonValueKind.String)
            {
                string? jsonString = hyperlinkElement.GetString();
                if (!string.IsNullOrEmpty(jsonString))
                {
                    using JsonDocument document = JsonDocument.Parse(jsonString);
                    JsonElement root = document.RootElement;
                    string url = root.TryGetProperty("url", out JsonElement urlElement)
                        ? urlElement.GetString() ?? string.Empty
                        : string.Empty;
                    string displayText = root.TryGetProperty("text", out JsonElement textElement)
                        ? textElement.GetString() ?? string.Empty
                        : string.Empty;
                    if (!string.IsNullOrEmpty(url))
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            HyperLinkToolbarOpening?.Invoke(this, new LinkPosition(x, y, w, h));
                            HyperlinkClicked?.Invoke(this, new RichTextEditorHyperlinkClickedEventArgs(url, displayText));
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Handles the undo request from JavaScript and triggers the undo operation in Maui.
        /// </summary>
        void HandleUndoRequest()
        {
            OnUndoRequested();
        }

        /// <summary>
        /// Handles the redo request from JavaScript and triggers the redo operation in Maui.
        /// </summary>
        void HandleRedoRequest()
        {
            OnRedoRequested();
        }

        /// <summary>
        /// Handles the hyperlink format change from JavaScript and triggers the hyperlink format change in Maui.
        /// </summary>
        void HandleHyperlinkFormatChanged(string data)
        {
            OnHyperlinkFormatChanged(data);
        }

        /// <summary>
        /// Handles the list format change from JavaScript and parses the list data.
        /// </summary>
        /// <param name="listData">List formatting data from JavaScript.</param>
        void HandleListFormatChanged(string listData)
        {
            ListFormattingStatus listStatus = ParseListFormattingStatus(listData);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ListFormatChanged?.Invoke(this, listStatus);
            });
        }

        /// <summary>
        /// Parses list formatting data from the JavaScript result.
        /// Expected format: "listType:listStyle:nestingLevel:canIncreaseNesting:canDecreaseNesting:hasMixedLists"
        /// </summary>
        /// <param name="result">List formatting data from JavaScript.</param>
        /// <returns>ListFormattingStatus object with parsed data.</returns>
        static ListFormattingStatus ParseListFormattingStatus(string result)
        {
            ListFormattingStatus status = new ListFormattingStatus();
            if (string.IsNullOrWhiteSpace(result))
            {
                return status;
            }

            string[] parts = result.Split(':');
            if (parts.Length >= 6)
            {
                status.ListType = parts[0];
                status.ListStyle = parts[1];
                status.NestingLevel = int.TryParse(parts[2], out int level) ? Math.Max(0, Math.Min(10, level)) : 0;
                status.CanIncreaseNesting = bool.TryParse(parts[3], out bool increase) && increase;
                status.CanDecreaseNesting = bool.TryParse(parts[4], out bool decrease) && decrease;
                status.HasMixedLists = bool.TryParse(parts[5], out bool mixed) && mixed;
            }

            //Set convenience properties
            status.IsOrderedList = status.ListType.Equals("ol", StringComparison.OrdinalIgnoreCase);
            status.IsUnorderedList = status.ListType.Equals("ul", StringComparison.OrdinalIgnoreCase);
            status.IsInList = status.IsOrderedList || status.IsUnorderedList;

            return status;
        }

        /// <summary>
        /// Raises the <see cref="MessageReceived"/> event.
        /// </summary>
        /// <param name="args">The event data for the <see cref="MessageReceived"/> event.</param>
        protected virtual void OnMessageReceived(JavaScriptMessageEventArgs args)
        {
            MessageReceived?.Invoke(this, args);
        }

        /// <summary>
        /// Raises the <see cref="HistoryActionRequested"/> event.
        /// </summary>
        /// <param name="args">The event data for the <see cref="HistoryActionRequested"/> event.</param>
        protected virtual void OnHistoryActionRequested(HistoryActionEventArgs args)
        {
            HistoryActionRequested?.Invoke(this, args);
        }

        /// <summary>
        /// Raises the <see cref="UndoRequested"/> event.
        /// </summary>
        protected virtual void OnUndoRequested()
        {
            UndoRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="RedoRequested"/> event.
        /// </summary>
        protected virtual void OnRedoRequested()
        {
            RedoRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="HyperlinkFormatChanged"/> event.
        /// </summary>
        /// <param name="data">The raw data received from the JavaScript environment.</param>
        protected virtual void OnHyperlinkFormatChanged(string data)
        {
            HyperlinkFormatChanged?.Invoke(this, data);
        }
        #endregion

        #region JavaScript Execution Methods
        /// <summary>
        /// Executes JavaScript and returns the raw platform-specific response so it can be normalized by higher-level helpers.
        /// </summary>
        /// <param name="script">Script to execute on the current platform.</param>
        /// <returns>The platform response string or <see langword="null"/> when execution fails.</returns>
        internal async Task<string?> ExecuteScriptAsync(string script)
        {
            if (string.IsNullOrEmpty(script) || _webViewRef == null)
                return null;

            if (!_webViewRef.TryGetTarget(out View? webView))
                return null;

            string? result = null;
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
#if __IOS__|| __MACCATALYST__
                if (webView is WebView maciOSWebView)
                {
                    result = await maciOSWebView.EvaluateJavaScriptAsync(script);
                }
                else if (webView is HybridWebView maciOSHybridWebView)
                {
                    result = await maciOSHybridWebView.EvaluateJavaScriptAsync(script);
                }
#else
                if (webView is HybridWebView formsWebView)
                {
                    result = await formsWebView.EvaluateJavaScriptAsync(script);
                }
                else if (webView is WebView handlerWebView)
                {
                    result = await handlerWebView.EvaluateJavaScriptAsync(script);
                }
#endif
            });

            return result;
        }
        #endregion

        #region Editor Content Methods

        /// <summary>
        /// Loads HTML into the editor, wrapping span-based content in a font tag sized from the given font size.
        /// </summary>
        /// <param name="html">HTML to insert.</param>
        /// <param name="isHtmlText">Indicates whether the payload is raw HTML text.</param>
        /// <param name="fontSize">Font size applied before inserting content.</param>
        /// <param name="isHybrid">Indicates whether the host is a <see cref="HybridWebView"/>.</param>
        internal async Task SetHtmlContentAsync(string html, bool isHtmlText, double fontSize,bool isHybrid)
        {
            string javaScriptsafehtml = JsonSerializer.Serialize(html ?? string.Empty);
            if (javaScriptsafehtml.Contains("\\u003Cspan"))
            {
                if (_webViewRef != null && _webViewRef.TryGetTarget(out View? webView))
                {
                    double htmlFontSize = getHtmlFontSize(fontSize);
                    string fontWrappedHtmlPattern = @"^\s*<div\b[^>]*>\s*<font\b[^>]*>[\s\S]*?</div>\s*$";
                    string wrappedHtml = html != null && Regex.IsMatch(html, fontWrappedHtmlPattern, RegexOptions.IgnoreCase) ? html : $"<div><font size=\"{htmlFontSize}\">{html}</font></div>";
                    string safeUpdate = JsonSerializer.Serialize(wrappedHtml);
                    if (!isHybrid)
                    {
                        (webView as Microsoft.Maui.Controls.WebView)?.Eval($"editor.innerHTML = {safeUpdate};");
                    }
                    else if (isHybrid)
                    {
                        (webView as Microsoft.Maui.Controls.HybridWebView)?.EvaluateJavaScriptAsync($"editor.innerHTML = {safeUpdate};");
                    }
                }
                await ExecuteScriptAsync("updateCurrentContentForUndoRedo();");
                await ExecuteScriptAsync("updatePlaceholder();");
            }
            else
            {
                await ExecuteScriptAsync($"setHtmlContent({javaScriptsafehtml}, {isHtmlText.ToString().ToLower()});");
            }
        }

        /// <summary>
        /// Converts a pixel-based font size to the nearest HTML font size value (1-7).
        /// Used when wrapping content in font tags.
        /// </summary>
        /// <param name="pixelSize">The font size in pixels.</param>
        /// <returns>The HTML font size value (1-7).</returns>
        double getHtmlFontSize(double pixelSize)
        {
            if (pixelSize <= 8)
                return 1;
            else if (pixelSize <= 10)
                return 2;
            else if (pixelSize <= 12)
                return 3;
            else if (pixelSize <= 14)
                return 4;
            else if (pixelSize <= 18)
                return 5;
            else if (pixelSize <= 24)
                return 6;
            else
                return 7;
        }
        /// <summary>
        /// Gets the current HTML content from the editor.
        /// </summary>
        /// <returns>HTML content as string.</returns>
        internal async Task<string> GetHtmlContentAsync()
        {
            var result = await ExecuteScriptAsync("getHtmlContent();");
            if (string.IsNullOrEmpty(result))
                return string.Empty;

            //Replaces unicode characters with its corresponding character (for example, \\u003C with <).
            return Regex.Replace(result, @"\\u([0-9A-Fa-f]{4})", match =>
            {
                return ((char)Convert.ToInt32(match.Groups[1].Value, 16)).ToString();
            });
        }

        /// <summary>
        /// Gets the plain text content from the editor.
        /// </summary>
        /// <returns>Plain text as string.</returns>
        internal async Task<string> GetPlainTextAsync()
        {
            string? result = await ExecuteScriptAsync("getPlainText();");
            return result ?? string.Empty;
        }

        /// <summary>
        /// Sets the read-only state of the editor.
        /// </summary>
        /// <param name="isReadOnly">True to set read-only, false to enable editing.</param>
        internal async Task SetReadOnlyAsync(bool isReadOnly)
        {
            await ExecuteScriptAsync($"setReadOnly({isReadOnly.ToString().ToLowerInvariant()});");
        }


        /// <summary>
        /// Restores the editor state after a dispose.
        /// </summary>
        /// <param name="content">The content to restore.</param>
        /// <param name="cursorPosition">The cursor position to restore.</param>
        /// <returns>Returns a boolean flag of value indicating whether the restore was successful.</returns>
        internal async Task<bool> RestoreEditorStateAsync(string content, int cursorPosition)
        {
            // Encode content as a JavaScript string literal
            string escapedContent = JsonSerializer.Serialize(content ?? string.Empty);
            
            string script = $"window.restoreEditorState({escapedContent}, {cursorPosition})";
            
            string? result = await ExecuteScriptAsync(script);
            return ParseBooleanResult(result);
        }
        #endregion

        #region Formatting Methods

        /// <summary>
        /// Sets the font family for the selected text.
        /// </summary>
        /// <param name="fontFamily">Font family name.</param>
        internal async Task<string?> SetFontFamilyAsync(string fontFamily)
        {
            string safeFontFamily = JsonSerializer.Serialize(fontFamily ?? string.Empty);
            return await ExecuteScriptAsync($"window.setFontFamily({safeFontFamily});");
        }

        /// <summary>
        /// Sets the font size for the selected text.
        /// </summary>
        /// <param name="fontSize">Font size (for example, "14px").</param>
        internal async Task<string?> SetFontSizeAsync(string fontSize)
        {
            string safeFontSize = JsonSerializer.Serialize(fontSize ?? string.Empty);
            return await ExecuteScriptAsync($"window.setFontSize({safeFontSize});");
        }

        /// <summary>
        /// Sets the default font family for new text insertion.
        /// This ensures new text uses the correct font family without affecting existing content.
        /// </summary>
        /// <param name="fontFamily">Font family name to set as default.</param>
        internal async Task SetDefaultFontFamilyAsync(string fontFamily)
        {
            string safeFontFamily = JsonSerializer.Serialize(fontFamily ?? string.Empty);
            await ExecuteScriptAsync($"window.setDefaultFontFamily({safeFontFamily});");
        }

        /// <summary>
        /// Sets the default font size for new text insertion.
        /// This ensures new text uses the correct font size without affecting existing content.
        /// </summary>
        /// <param name="fontSize">Font size to set as default (e.g., "14px").</param>
        internal async Task SetDefaultFontSizeAsync(string fontSize)
        {
            string safeFontSize = JsonSerializer.Serialize(fontSize ?? string.Empty);
            await ExecuteScriptAsync($"window.setDefaultFontSize({safeFontSize});");
        }

        /// <summary>
        /// Updates the enter-key insert format.
        /// </summary>
        /// <param name="mode">Mode name (for example, "div", "br", "p").</param>
        internal async Task<string?> SetEnterKeyModeAsync(string mode)
        {
            string safeMode = JsonSerializer.Serialize(mode ?? "p");
            return await ExecuteScriptAsync($"window.setEnterKeyMode({safeMode});");
        }
        #endregion

        #region Disposal

        /// <summary>
        /// Disposes the JavaScript bridge and cleans up resources.
        /// </summary>
        /// <remarks>Clears event subscriptions and removes the script message handlers associated with
        /// the JavaScript bridge. After calling this method, the instance should not be used.</remarks>
        internal void Dispose()
        {
#if __ANDROID__ || __IOS__ || __MACCATALYST__
            if (_webViewRef != null && _webViewRef.TryGetTarget(out View? webView))
            {
                //remove message handlers
#if __IOS__ || __MACCATALYST__
                if (webView.Handler?.PlatformView is WKWebView platformWebView)
                {
                    platformWebView.Configuration.UserContentController.RemoveAllScriptMessageHandlers();
                }
#endif
            }
#endif
            FormatChanged = null;
            SelectionChanged = null;
            UndoRequested = null;
            RedoRequested = null;
            HyperlinkFormatChanged = null;
            ContentChanged = null;
            ContentHeightChanged = null;
            HyperlinkClicked = null;
            HyperLinkToolbarOpening = null;
            KeyPressed = null;
            TableContextMenuRequested = null;
            MessageReceived = null;
            HistoryActionRequested = null;
            ListFormatChanged = null;
        }
        #endregion
    }

}
