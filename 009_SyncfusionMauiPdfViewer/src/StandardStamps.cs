using Microsoft.Maui.Storage;
using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the standard stamp view models.
    /// </summary>
    internal sealed partial class StandardStamps : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Represents border color field.
        /// </summary>
        private Color borderColor;

        /// <summary>
        /// Represents border background field.
        /// </summary>
        private Color borderBackground;

        /// <summary>
        /// Represents label text color field.
        /// </summary>
        private Color labelTextColor;

        /// <summary>
        /// Represents border height field.
        /// </summary>
        private double? borderHeight;

        /// <summary>
        /// Represents border width field.
        /// </summary>
        private double? borderWidth;

        /// <summary>
        /// Represents selection border color field.
        /// </summary>
        private Brush selectionBorderColor = Colors.Transparent;

        /// <summary>
        /// Represents selection stroke field.
        /// </summary>
        private double? selectionStrokeWidth = 0;

        /// <summary>
        /// Represents label text.
        /// </summary>
        private string labelText = string.Empty;

        /// <summary>
        /// Represents stamp image stream.
        /// </summary>
        private Stream stampImageStream;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardStamps"/> class.
        /// </summary>
        public StandardStamps()
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// The event used to notify on every when property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets stamp image stream.
        /// </summary>
        public Stream StampImageStream
        {
            get
            {
                return stampImageStream;
            }

            set
            {
                // For streams this compares references. Assigning the same instance raises
                // nothing. The replaced stream is not disposed here.
                if (stampImageStream != value)
                {
                    stampImageStream = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StampImageStream"));
                }
            }
        }

        /// <summary>
        /// Gets or sets stamp label text.
        /// </summary>
        public string LabelText
        {
            get
            {
                return labelText;
            }

            set
            {
                // String inequality compares by value and is case-sensitive, so changing only the
                // letter case still raises a notification.
                if (labelText != value)
                {
                    labelText = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LabelText"));
                }
            }
        }

        /// <summary>
        /// Gets or sets stamp border width.
        /// </summary>
        public double? BorderWidth
        {
            get
            {
                return borderWidth;
            }

            set
            {
                // Nullable comparison: null and a number count as different, and null to null
                // counts as equal. Setting null clears the width and notifies.
                if (borderWidth != value)
                {
                    borderWidth = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BorderWidth"));
                }
            }
        }

        /// <summary>
        /// Gets or sets stamp border height.
        /// </summary>
        public double? BorderHeight
        {
            get
            {
                return borderHeight;
            }

            set
            {
                if (borderHeight != value)
                {
                    borderHeight = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BorderHeight"));
                }
            }
        }

        /// <summary>
        /// Gets or sets stamp label text color.
        /// </summary>
        public Color LabelTextColor
        {
            get
            {
                return labelTextColor;
            }

            set
            {
                if (labelTextColor != value)
                {
                    labelTextColor = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LabelTextColor"));
                }
            }
        }

        /// <summary>
        /// Gets or sets stamp background color.
        /// </summary>
        public Color BorderBackground
        {
            get
            {
                return borderBackground;
            }

            set
            {
                if (borderBackground != value)
                {
                    borderBackground = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BorderBackground"));
                }
            }
        }

        /// <summary>
        /// Gets selection border color.
        /// </summary>
        public Brush SelectionBorderColor
        {
            // Read-only and always a transparent brush in this class. Together with
            // SelectionStrokeWidth of 0, no selection border is drawn from these values alone.
            get
            {
                return selectionBorderColor;
            }
        }

        /// <summary>
        /// Gets or sets stamp border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }

            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BorderColor"));
                }
            }
        }

        /// <summary>
        /// Gets selection stroke width.
        /// </summary>
        public double? SelectionStrokeWidth
        {
            // Starts at 0 and has no setter, so it never changes within this class.
            get
            {
                return selectionStrokeWidth;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the unique stamp type for each standard stamp type.
        /// </summary>
        /// <param name="labelText">Represents the stamp label text.</param>
        /// <returns>The label text type.</returns>
        internal StampType GetStampType(string labelText)
        {
            // The parameter shadows the labelText field, so the LabelText property is not
            // consulted. Callers must pass the text. Matching is exact and case-sensitive. For
            // example, "Draft" or "DRAFT " does not match and falls through to the default.
            if (labelText == "APPROVED")
            {
                return StampType.Approved;
            }

            if (labelText == "AS IS")
            {
                return StampType.AsIs;
            }

            if (labelText == "COMPLETED")
            {
                return StampType.Completed;
            }

            if (labelText == "CONFIDENTIAL")
            {
                return StampType.Confidential;
            }

            if (labelText == "DEPARTMENTAL")
            {
                return StampType.Departmental;
            }

            if (labelText == "DRAFT")
            {
                return StampType.Draft;
            }

            if (labelText == "EXPERIMENTAL")
            {
                return StampType.Experimental;
            }

            if (labelText == "EXPIRED")
            {
                return StampType.Expired;
            }

            if (labelText == "FINAL")
            {
                return StampType.Final;
            }

            if (labelText == "FOR COMMENT")
            {
                return StampType.ForComment;
            }

            if (labelText == "FOR PUBLIC RELEASE")
            {
                return StampType.ForPublicRelease;
            }

            if (labelText == "INFORMATION ONLY")
            {
                return StampType.InformationOnly;
            }

            if (labelText == "NOT APPROVED")
            {
                return StampType.NotApproved;
            }

            if (labelText == "NOT FOR PUBLIC RELEASE")
            {
                return StampType.NotForPublicRelease;
            }

            if (labelText == "VOID")
            {
                return StampType.Void;
            }

            if (labelText == "PRELIMINARY RESULTS")
            {
                return StampType.PreliminaryResults;
            }

            // Any text not listed above maps to Departmental, including null and the empty string.
            // That is the same result as "DEPARTMENTAL", so callers cannot tell an unknown label
            // from a real Departmental stamp.
            return StampType.Departmental;
        }

        #endregion
    }
}
