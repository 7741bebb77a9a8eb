namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// Represents the event arguments that are to be called after editing the image.
    /// </summary>
    public sealed class ImageSavingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSavingEventArgs"/> class.
        /// </summary>
        public ImageSavingEventArgs()
        {
            // Empty strings and Stream.Null replace null so handlers can read every member without
            // null checks.
            FilePath = string.Empty;
            FileName = string.Empty;
            // PNG is the format used unless a handler changes FileType before saving.
            FileType = ImageFileType.Png;
            ImageStream = Stream.Null;
            // -1 means the default compression; other values are meant to lie from 0 to 100 but
            // are not checked here.
            CompressionQuality = -1;
        }

        /// <summary>
        /// Gets the edited image.
        /// </summary>
        public Stream ImageStream { get; internal set; }

        /// <summary>
        /// Gets or sets the path where the image to be saved.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets the name of the image to be saved.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the extention format of the image to be saved.
        /// </summary>
        public ImageFileType FileType { get; set; }

        /// <summary>
        /// Gets or sets the compression quality of the image between 0 to 100 to be saved. Value -1 takes default value for compression
        /// </summary>
        public float CompressionQuality { get; set; }
    }

    /// <summary>
    /// Represents the event arguments that are to be triggered after tapping the toolbar item.
    /// </summary>
    public sealed class ToolbarItemSelectedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Gets the toolbar item tapped by user.
        /// </summary>
        internal ImageEditorToolbarItem ToolbarItem { set; private get; } = default!;
    }

    /// <summary>
    /// Represents the event arguments that are to be called after saving the image.
    /// </summary>
    public sealed class ImageSavedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSavedEventArgs"/> class.
        /// </summary>
        public ImageSavedEventArgs()
        {
            // Stays empty until the editor sets the saved location.
            Location = string.Empty;
        }

        /// <summary>
        /// Gets or sets the saved location of the image.
        /// </summary>
        public string Location { get; internal set; }
    }
}
