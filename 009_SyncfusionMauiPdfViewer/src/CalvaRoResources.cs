/*
 * Supplies the text the PDF viewer shows for each string key. A lookup first asks the shared
 * localization resource manager, using the current UI culture. Only when that yields nothing does
 * a built-in English table answer. GetLocalizedString is the single entry point, and
 * GetDefaultString is its private fallback, reached for every key the resources lack or when no
 * resource manager is set at all. The culture, the resource manager and the lookup are static
 * members of the base accessor, so this type holds no state of its own and all callers share them.
 */
using System.Globalization;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the resources for the CalvaRo.
    /// </summary>
    public sealed class CalvaRoResources: LocalizationResourceAccessor
    {
        /// <summary>
        /// Returns the resource text for key, falling back to the English default. With no
        /// ResourceManager assigned, "Ok" skips the resource lookup and comes back as "OK" from the
        /// fallback. With a manager whose culture resources hold an entry for "Ok", that entry
        /// wins. A key known to neither source returns empty.
        /// </summary>
        internal static string GetLocalizedString(String key)
        {
            // Starts empty so that the fallback below runs whenever the resource step is skipped.
            string returnValue = string.Empty;
            // Without a resource manager there is nothing to look up, so the key goes straight to
            // the defaults.
            if (LocalizationResourceAccessor.ResourceManager != null)
            {
                // The culture is reassigned on every call, so a change to the UI culture between
                // calls takes effect on the next lookup. Culture is a static of the base class, so
                // this also sets it for every other reader of that accessor.
                LocalizationResourceAccessor.Culture = CultureInfo.CurrentUICulture;
                returnValue = LocalizationResourceAccessor.GetString(key);
            }

            // A null result and an empty result both count as missing, so an empty translation
            // entry is replaced by the English text rather than shown blank.
            if (string.IsNullOrEmpty(returnValue))
            {
                returnValue = GetDefaultString(key);
            }

            return returnValue;
        }

        /// <summary>
        /// Maps each known key to its English text through a chain of ordinal, case-sensitive
        /// comparisons; the first equal key wins and the rest are not tested. A key that differs
        /// only in case, such as "ok", a null key, or any key not listed falls through every
        /// branch. Such a key returns the empty string the method started with. Keys late in the
        /// chain, such as "BorderStyle", are reached only after every comparison before them has
        /// run.
        /// </summary>
        private static string GetDefaultString(string key)
        {
            string returnValue = string.Empty;
            // Password prompt texts: the dialog title, the request sentence and the confirm
            // button.
            if (key == "EnterPassword")
            {
                returnValue = "Enter Password";
            }
            else if (key == "RequestPassword")
            {
                returnValue = "This PDF file is protected. Please enter the password to open it.";
            }
            else if (key == "Ok")
            {
                // The text is upper case although its key is "Ok", so callers get "OK" whatever
                // the key's casing suggests.
                returnValue = "OK";
            }
            else if (key == "PasswordErrorHint")
            {
                // Keys and texts often differ: "PasswordErrorHint" and "PageNumberHint" give short
                // hint phrases, not their key names.
                returnValue = "Check your password";
            }
            else if (key == "PageNumberHint")
            {
                returnValue = "Enter page number here";
            }
            else if (key == "Cancel")
            {
                returnValue = "Cancel";
            }
            else if (key == "Error")
            {
                returnValue = "Error";
            }
            else if (key == "DocumentLoadFailed")
            {
                returnValue = "Failed to load the PDF document";
            }
            else if (key == "Close")
            {
                // Upper case like "OK" above, while "Cancel" keeps mixed case.
                returnValue = "CLOSE";
            }
            else if (key == "OpenWebPage")
            {
                returnValue = "Open Web Page";
            }
            else if (key == "CanOpenWebPage")
            {
                // The text ends after "open" with no target and no question mark.
                returnValue = "Do you want to open";
            }
            else if (key == "Open")
            {
                returnValue = "Open";
            }
            else if (key == "Outline")
            {
                returnValue = "Outline";
            }
            else if (key == "NoOutline")
            {
                returnValue = "No Outline";
            }
            else if (key == "NoBookmarks")
            {
                returnValue = "No Bookmarks";
            }
            else if (key == "Comments")
            {
                returnValue = "Comments";
            }
            else if (key == "Comment")
            {
                returnValue = "Comment";
            }
            else if (key == "NoComments")
            {
                returnValue = "No Comments available";
            }
            else if (key == "Page")
            {
                returnValue = "Page";
            }
            else if (key == "AddReply")
            {
                returnValue = "Add Reply";
            }
            else if (key == "Replies")
            {
                returnValue = "Replies";
            }
            else if (key == "Reply")
            {
                returnValue = "Reply";
            }
            else if (key == "Copy")
            {
                returnValue = "Copy";
            }
            else if (key == "Underline")
            {
                returnValue = "Underline";
            }
            else if (key == "Highlight")
            {
                returnValue = "Highlight";
            }
            else if (key == "Squiggly")
            {
                returnValue = "Squiggly";
            }
            else if (key == "Strikeout")
            {
                returnValue = "Strikeout";
            }
            else if (key == "Save")
            {
                returnValue = "Save";
            }
            else if (key == "StickyNoteEditorPlaceholder")
            {
                returnValue = "Write Your Note...";
            }
            else if (key == "Draw your signature")
            {
                returnValue = "Draw your signature";
            }
            else if (key == "Color")
            {
                returnValue = "Color";
            }
            else if (key == "FreeTextEditorPlaceHolder")
            {
                returnValue = "Text...";
            }
            else if (key == "AddFreeTextToastMessage")
            {
                returnValue = "Tap to add a free text";
            }
            else if (key == "AddHighlightToastMessage")
            {
                returnValue = "Drag over a text to highlight it";
            }
            else if (key == "AddUnderlineToastMessage")
            {
                returnValue = "Drag over a text to underline it";
            }
            else if (key == "AddStrikeoutToastMessage")
            {
                returnValue = "Drag over a text to strike it through";
            }
            else if (key == "AddSquigglyToastMessage")
            {
                returnValue = "Drag over a text to add a squiggly underline";
            }
            else if (key == "DrawSquareToastMessage")
            {
                returnValue = "Drag to draw a square";
            }
            else if (key == "DrawCircleToastMessage")
            {
                returnValue = "Drag to draw a circle";
            }
            else if (key == "DrawLineToastMessage")
            {
                returnValue = "Drag to drawn a line";
            }
            else if (key == "DrawArrowToastMessage")
            {
                returnValue = "Drag to draw an arrow";
            }
            else if (key == "DrawPolygonToastMessage")
            {
                returnValue = "Tap to begin drawing a polygon";
            }
            else if (key == "DrawPolylineToastMessage")
            {
                returnValue = "Tap to begin drawing a polyline";
            }
            else if (key == "DrawCloudToastMessage")
            {
                returnValue = "Tap to begin drawing a cloud";
            }
            else if (key == "DrawInkToastMessage")
            {
                returnValue = "Drag to draw an ink";
            }
            else if (key == "EraseInkToastMessage")
            {
                returnValue = "Drag over an ink to erase it";
            }
            else if (key == "AddStickyNoteToastMessage")
            {
                returnValue = "Tap to add a sticky note";
            }
            else if (key == "AddStampToastMessage")
            {
                returnValue = "Tap to add the stamp";
            }
            else if (key == "AddSignatureToastMessage")
            {
                returnValue = "Tap to add the signature";
            }
            else if (key == "Rename")
            {
                returnValue = "Rename";
            }
            else if (key == "Delete")
            {
                returnValue = "Delete";
            }
            else if (key == "AddSignature")
            {
                returnValue = "Add Signature";
            }
            else if (key == "SaveSignature")
            {
                returnValue = "Save Signature";
            }
            else if (key == "Clear")
            {
                returnValue = "Clear";
            }
            else if (key == "Draw")
            {
                returnValue = "Draw";
            }
            else if (key == "Type")
            {
                returnValue = "Type";
            }
            else if (key == "Upload")
            {
                returnValue = "Upload";
            }
            else if (key == "TypeSignaturePlaceHolder")
            {
                returnValue = "Type your signature";
            }
            else if (key == "Signature")
            {
                returnValue = "Signature";
            }
            else if (key == "Create")
            {
                returnValue = "Create";
            }
            else if (key == "Insert")
            {
                returnValue = "Insert";
            }
            else if (key == "UploadImage")
            {
                returnValue = "Upload an image";
            }
            else if (key == "DragAndDropImage")
            {
                returnValue = "Drag and drop an image here.";
            }
            else if (key == "GoToPage")
            {
                returnValue = "Go to Page";
            }
            else if (key == "CreateStamps")
            {
                returnValue = "Create Stamps";
            }
            else if (key == "Apply")
            {
                returnValue = "Apply";
            }
            else if (key == "Bookmarks")
            {
                returnValue = "Bookmarks";
            }
            else if (key == "StandardStamps")
            {
                returnValue = "Standard Stamps";
            }
            else if (key == "CustomStamps")
            {
                returnValue = "Custom Stamps";
            }
            else if (key == "Enter")
            {
                returnValue = "Enter";
            }
            else if (key == "SearchPlaceholder")
            {
                returnValue = "Find in the document";
            }
            else if (key == "NoMatchesWereFoundToastMessage")
            {
                returnValue = "No matches were found.";
            }
            else if (key == "MatchCase")
            {
                returnValue = "Match Case";
            }
            else if (key == "Stroke")
            {
                returnValue = "Stroke";
            }
            else if (key == "Print")
            {
                returnValue = "Print";
            }
            else if (key == "ContinuousPage")
            {
                returnValue = "Continuous page";
            }
            else if (key == "PageByPage")
            {
                returnValue = "Page by page";
            }
            else if (key == "Line")
            {
                returnValue = "Line";
            }
            else if (key == "Arrow")
            {
                returnValue = "Arrow";
            }
            else if (key == "Square")
            {
                returnValue = "Square";
            }
            else if (key == "Circle")
            {
                returnValue = "Circle";
            }
            else if (key == "Polyline")
            {
                returnValue = "Polyline";
            }
            else if (key == "Polygon")
            {
                returnValue = "Polygon";
            }
            else if (key == "FitToPage")
            {
                returnValue = "Fit to Page";
            }
            else if (key == "FitToWidth")
            {
                returnValue = "Fit to Width";
            }
            else if (key == "Cloud")
            {
                returnValue = "Cloud";
            }
            else if (key == "InvalidPageNumber")
            {
                returnValue = "Invalid page number";
            }
            else if (key == "CreateSignature")
            {
                returnValue = "Create Signature";
            }
            else if (key == "Thickness")
            {
                returnValue = "Thickness";
            }
            else if (key == "Opacity")
            {
                returnValue = "Opacity";
            }
            else if (key == "NoColor")
            {
                returnValue = "No Color";
            }
            else if (key == "Text")
            {
                returnValue = "Text";
            }
            else if (key == "Border")
            {
                returnValue = "Border";
            }
            else if (key == "Fill")
            {
                returnValue = "Fill";
            }
            else if (key == "Note")
            {
                returnValue = "Note";
            }
            else if (key == "Key")
            {
                returnValue = "Key";
            }
            else if (key == "Help")
            {
                returnValue = "Help";
            }
            else if (key == "Paragraph")
            {
                returnValue = "Paragraph";
            }
            else if (key == "NewParagraph")
            {
                returnValue = "New Paragraph";
            }
            else if (key == "NoMoreMatchesWereFoundToastMessage")
            {
                returnValue = "No more matches were found";
            }
            else if (key == "PreviousPage")
            {
                returnValue = "Previous page";
            }
            else if (key == "NextPage")
            {
                returnValue = "Next page";
            }
            else if (key == "Annotations")
            {
                returnValue = "Annotations";
            }
            else if (key == "Search")
            {
                returnValue = "Search";
            }
            else if (key == "PageLayoutMode")
            {
                returnValue = "Page layout mode";
            }
            else if (key == "TextMarkups")
            {
                returnValue = "Text markups";
            }
            else if (key == "FreeText")
            {
                returnValue = "Free text";
            }
            else if (key == "Ink")
            {
                returnValue = "Ink";
            }
            else if (key == "InkEraser")
            {
                returnValue = "Ink eraser";
            }
            else if (key == "Shapes")
            {
                returnValue = "Shapes";
            }
            else if (key == "Stamps")
            {
                returnValue = "Stamps";
            }
            else if (key == "StickyNote")
            {
                returnValue = "Sticky note";
            }
            else if (key == "ColorPicker")
            {
                returnValue = "Color picker";
            }
            else if (key == "Undo")
            {
                returnValue = "Undo";
            }
            else if (key == "Redo")
            {
                returnValue = "Redo";
            }
            else if (key == "StickyNoteIcons")
            {
                returnValue = "Sticky note icons";
            }
            else if (key == "PageNumberEntry")
            {
                returnValue = "Page number entry";
            }
            else if (key == "ZoomMode")
            {
                returnValue = "Zoom mode";
            }
            else if (key == "PageCount")
            {
                returnValue = "Page count";
            }
            else if (key == "FontSize")
            {
                returnValue = "Font size";
            }
            else if (key == "MoreItems")
            {
                returnValue = "More items";
            }
            else if (key == "Back")
            {
                returnValue = "Back";
            }
            else if (key == "TextFillColor")
            {
                returnValue = "Text fill color";
            }
            else if (key == "TextColor")
            {
                returnValue = "Text color";
            }
            else if (key == "of")
            {
                returnValue = "of";
            }
            else if (key == "AddBookmark")
            {
                returnValue = "Add bookmark";
            }
            else if (key == "Edit")
            {
                returnValue = "Edit";
            }
            else if (key == "GuestUser")
            {
                returnValue = "Guest User";
            }
            else if (key == "EditYourComment")
            {
                returnValue = "Edit your comment...";
            }
            else if (key == "AddYourComment")
            {
                returnValue = "Add a comment...";
            }
            else if (key == "XFAFormNotSupportedMessage")
            {
                returnValue = "This PDF cannot be loaded because it contains an XFA form.";
            }
            else if (key == "InvalidPasswordError")
            {
                returnValue = "Can't open an encrypted document. The password is invalid.";
            }
            else if (key == "RedactText")
            {
                returnValue = "Redact text";
            }
            else if (key == "RedactArea")
            {
                returnValue = "Redact area";
            }
            else if (key == "RedactPages")
            {
                returnValue = "Redact pages";
            }
            else if (key == "Properties")
            {
                returnValue = "Properties";
            }
            else if (key == "RedactionProperties")
            {
                returnValue = "Redaction properties";
            }
            else if (key == "RedactedAreaFillColor")
            {
                returnValue = "Redacted area fill color";
            }
            else if (key == "UseOverlayText")
            {
                returnValue = "Use overlay text";
            }
            else if (key == "Font")
            {
                returnValue = "Font";
            }
            else if (key == "FontColor")
            {
                returnValue = "Font color";
            }
            else if (key == "RepeatOverlayText")
            {
                returnValue = "Repeat overlay text";
            }
            else if (key == "CustomText")
            {
                returnValue = "Custom text";
            }
            else if (key == "RedactionMarkAppearance")
            {
                returnValue = "Redaction mark appearance";
            }
            else if (key == "FillColor")
            {
                returnValue = "Fill color";
            }
            else if (key == "OutlineColor")
            {
                returnValue = "Outline color";
            }
            else if (key == "FillOpacity")
            {
                returnValue = "Fill opacity";
            }
            else if (key == "MarkPageRange")
            {
                returnValue = "Mark page range";
            }
            else if (key == "CurrentPage")
            {
                returnValue = "Current page";
            }
            else if (key == "OddPagesOnly")
            {
                returnValue = "Odd pages only";
            }
            else if (key == "EvenPagesOnly")
            {
                returnValue = "Even pages only";
            }
            else if (key == "SpecificPage")
            {
                returnValue = "Specific page";
            }
            else if (key == "PageRange")
            {
                returnValue = "Page range";
            }
            else if (key == "Warning")
            {
                returnValue = "Warning";
            }
            else if (key == "Redaction")
            {
                returnValue = "Redaction";
            }
            else if (key == "ApplyRedactionsConfirmation")
            {
                returnValue = "You are about to permanently remove all content that has been marked for redaction. Once the document is saved, this operation cannot be undone.\n\nAre you sure you want to continue?";
            }
            else if (key == "AcceptButtonText")
            {
                returnValue = "Accept";
            }
            else if (key == "DeclineButtonText")
            {
                returnValue = "Decline";
            }
			else if (key == "Title")
            {
                returnValue = "Title";
            }
            else if (key == "Message")
            {
                returnValue = "Message";
            }
            else if (key == "PageCountSeparator")
            {
                returnValue = "Page Count Separator";
            }
            else if (key == "ZoomIconSeparator")
            {
                returnValue = "Zoom Icon Separator";
            }
            else if (key == "AnnotationSeparator")
            {
                returnValue = "Annotation Separator";
            }
            else if (key == "RedactionSeparator")
            {
                returnValue = "Redaction Separator";
            }
            else if (key == "PrintSeparator")
            {
                returnValue = "Print Separator";
            }
            else if (key == "MoreOptionSeparator")
            {
                returnValue = "More Option Separator";
            }
            else if (key == "ColorPickerSeparator")
            {
                returnValue = "Color Picker Separator";
            }
            else if (key == "BackIconSeparator")
            {
                returnValue = "Back Icon Separator";
            }
            else if (key == "TextPropertySeparator")
            {
                returnValue = "Text Property Separator";
            }
            else if (key == "DeleteSeparator")
            {
                returnValue = "Delete Separator";
            }
            else if (key == "BorderStyle")
            {
                returnValue = "Border Style";
            }            
            // Every key ends here, matched or not. An unmatched key leaves the initial empty text,
            // which GetLocalizedString passes on unchanged because the resources were already
            // tried.
            return returnValue;
        }
    }
}
