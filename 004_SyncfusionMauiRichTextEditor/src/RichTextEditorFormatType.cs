namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// The formatting found at the selection or cursor of the <see cref="SfRichTextEditor"/>.
    /// </summary>
    public class RichTextEditorFormatType
    {
        /// <summary>Gets or sets a value indicating whether the text is bold.</summary>
        public bool IsBold { get; set; }

        /// <summary>Gets or sets a value indicating whether the text is italic.</summary>
        public bool IsItalic { get; set; }

        /// <summary>Gets or sets a value indicating whether the text is underlined.</summary>
        public bool IsUnderline { get; set; }

        /// <summary>Gets or sets a value indicating whether the text is struck through.</summary>
        public bool IsStrikethrough { get; set; }

        /// <summary>Gets or sets a value indicating whether the text is subscript.</summary>
        public bool IsSubscript { get; set; }

        /// <summary>Gets or sets a value indicating whether the text is superscript.</summary>
        public bool IsSuperscript { get; set; }

        /// <summary>Gets or sets the text color.</summary>
        public Color TextColor { get; set; }

        /// <summary>Gets or sets the highlight (background) color of the text.</summary>
        public Color HighlightedColor { get; set; }

        /// <summary>Gets or sets the font family name.</summary>
        public string FontFamily { get; set; }

        /// <summary>Gets or sets the font size as the page reports it (for example "14px").</summary>
        public string FontSize { get; set; }

        /// <summary>Gets or sets a value indicating whether the selection is inside a hyperlink.</summary>
        public bool IsHyperlink { get; set; }

        /// <summary>Gets or sets the cursor position in the plain text.</summary>
        internal int CursorPosition { get; set; }

        /// <summary>Gets or sets a value indicating whether a range of text is selected.</summary>
        internal bool HasSelection { get; set; }

        /// <summary>Gets or sets the hyperlink at the selection.</summary>
        internal HyperlinkInfo HyperlinkInfo { get; set; }

        /// <summary>Gets or sets the paragraph formatting (alignment, indent).</summary>
        public ParagraphFormattingStatus ParagraphFormatting { get; set; }

        /// <summary>Gets or sets the block formatting (heading, quotation, code block).</summary>
        public BlockFormattingStatus BlockFormatting { get; set; }

        /// <summary>Gets or sets the list formatting.</summary>
        public ListFormattingStatus ListFormatting { get; set; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is RichTextEditorFormatType other
                && IsBold == other.IsBold
                && IsItalic == other.IsItalic
                && IsUnderline == other.IsUnderline
                && IsStrikethrough == other.IsStrikethrough
                && IsSubscript == other.IsSubscript
                && IsSuperscript == other.IsSuperscript
                && IsHyperlink == other.IsHyperlink
                && Equals(TextColor, other.TextColor)
                && Equals(HighlightedColor, other.HighlightedColor)
                && FontFamily == other.FontFamily
                && FontSize == other.FontSize
                && Equals(ParagraphFormatting, other.ParagraphFormatting)
                && Equals(BlockFormatting, other.BlockFormatting)
                && Equals(ListFormatting, other.ListFormatting);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return System.HashCode.Combine(IsBold, IsItalic, IsUnderline, IsStrikethrough, IsSubscript, IsSuperscript, FontFamily, FontSize);
        }
    }

    /// <summary>
    /// The paragraph formatting at the selection.
    /// </summary>
    public class ParagraphFormattingStatus
    {
        /// <summary>Gets or sets the paragraph alignment.</summary>
        public SfTextAlignment Alignment { get; set; }

        /// <summary>Gets or sets the indent level of the paragraph.</summary>
        public int IndentLevel { get; set; }

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is ParagraphFormattingStatus other && Alignment == other.Alignment && IndentLevel == other.IndentLevel;

        /// <inheritdoc/>
        public override int GetHashCode() => System.HashCode.Combine(Alignment, IndentLevel);
    }

    /// <summary>
    /// The block formatting at the selection.
    /// </summary>
    public class BlockFormattingStatus
    {
        /// <summary>Gets or sets the block type ("paragraph", "heading", "blockquote", "pre" or "mixed").</summary>
        public string BlockType { get; set; } = "paragraph";

        /// <summary>Gets or sets the heading level (0 when the block is no heading).</summary>
        public int HeadingLevel { get; set; }

        /// <summary>Gets or sets a value indicating whether the block is a quotation.</summary>
        public bool IsQuotation { get; set; }

        /// <summary>Gets or sets a value indicating whether the block is a code block.</summary>
        public bool IsCodeBlock { get; set; }

        /// <summary>Gets or sets a value indicating whether the selection spans blocks of different types.</summary>
        public bool HasMixedBlocks { get; set; }

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is BlockFormattingStatus other && BlockType == other.BlockType && HeadingLevel == other.HeadingLevel
            && IsQuotation == other.IsQuotation && IsCodeBlock == other.IsCodeBlock && HasMixedBlocks == other.HasMixedBlocks;

        /// <inheritdoc/>
        public override int GetHashCode() => System.HashCode.Combine(BlockType, HeadingLevel, IsQuotation, IsCodeBlock, HasMixedBlocks);
    }

    /// <summary>
    /// The list formatting at the selection.
    /// </summary>
    public class ListFormattingStatus
    {
        /// <summary>Gets or sets the list type ("ol", "ul" or "none").</summary>
        public string ListType { get; set; } = "none";

        /// <summary>Gets or sets the list style (for example "decimal" or "disc").</summary>
        public string ListStyle { get; set; } = "default";

        /// <summary>Gets or sets the nesting level of the list item.</summary>
        public int NestingLevel { get; set; }

        /// <summary>Gets or sets a value indicating whether the item can be nested deeper.</summary>
        public bool CanIncreaseNesting { get; set; }

        /// <summary>Gets or sets a value indicating whether the item can be moved out a level.</summary>
        public bool CanDecreaseNesting { get; set; }

        /// <summary>Gets or sets a value indicating whether the selection spans lists of different types.</summary>
        public bool HasMixedLists { get; set; }

        /// <summary>Gets or sets a value indicating whether the selection is in an ordered list.</summary>
        public bool IsOrderedList { get; set; }

        /// <summary>Gets or sets a value indicating whether the selection is in an unordered list.</summary>
        public bool IsUnorderedList { get; set; }

        /// <summary>Gets or sets a value indicating whether the selection is in a list.</summary>
        public bool IsInList { get; set; }

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is ListFormattingStatus other && ListType == other.ListType && ListStyle == other.ListStyle
            && NestingLevel == other.NestingLevel && HasMixedLists == other.HasMixedLists;

        /// <inheritdoc/>
        public override int GetHashCode() => System.HashCode.Combine(ListType, ListStyle, NestingLevel, HasMixedLists);
    }
}
